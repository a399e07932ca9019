namespace BoardKings.Utils.ThemeStrategies
{
    /// <summary>
    /// Tells which renderers of a model take the theme's skin of type T.
    /// </summary>
    public interface IThemeStrategy<T>
    {
        /// <param name="rendererName">The renderer's name in lower case</param>
        bool IsNameValid(string rendererName);
    }
}
