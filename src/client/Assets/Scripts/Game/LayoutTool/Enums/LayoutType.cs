/*
 * Layout kinds Regular, Old and Transition, numbered 0 to 2 by declaration order.
 */
namespace BoardKings.Layouts.Tool
{
   public enum LayoutType
   {
      Regular,
      Old,
      Transition,
   }
}
