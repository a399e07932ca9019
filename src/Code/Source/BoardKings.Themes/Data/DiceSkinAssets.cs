using UnityEngine;

namespace BoardKings.Themes.Data
{
    /// <summary>
    /// Holds the single dice skin map material, exposed through IDiceSkinAssets.
    /// </summary>
    public class DiceSkinAssets : IDiceSkinAssets
    {
        public Material DiceSkinMap { get; set; }
    }
}
