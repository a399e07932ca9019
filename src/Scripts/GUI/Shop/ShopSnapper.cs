/*
 * Tags a shop object with a section type set in the inspector.
 */
using UnityEngine;

namespace BoardKings.GUI.Shop
{
    public class ShopSnapper : MonoBehaviour
    {
        public ShopSectionType SnapType;
    }
}
