/*
 * Loads the mood icon sprite from Resources at BunnyMoodIcons/ followed by the enum value's name,
 * returning null when no such sprite exists.
 */
using BoardKings.PopulationMoral;
using UnityEngine;

public static class BunnyMoodIconsExtension
{
    private const string ICONS_PATH = "BunnyMoodIcons/";

    public static Sprite GetIcon(this PopulationMoralType type)
    {
        string path = ICONS_PATH + type;
        Sprite result = Resources.Load<Sprite>(path);

        return result;
    }
}
