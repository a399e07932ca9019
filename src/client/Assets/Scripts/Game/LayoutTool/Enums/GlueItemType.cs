/*
 * Glue item categories numbered from Smal at 0 to Card at 8, with Special pinned to 10, so no
 * member has the value 9.
 */
namespace BoardKings.Layouts.Tool
{
   public enum GlueItemType
   {
      Smal,
      Tall,
      Medium,
      Large,
      Huge,
      Fence,
      Float,
      Big,
      Card,
      Special = 10
   }
}
