namespace BoardKings.Preloader
{
    /// <summary>
    /// Holds one tip's text; having no Equals override, items compare by reference.
    /// </summary>
    public class LoadingTipItem
    {
        public string Tip { get; set; }

        public LoadingTipItem(string tip)
        {
            Tip = tip;
        }
    }
}
