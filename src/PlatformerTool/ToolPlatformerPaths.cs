/// <summary>
/// Static asset path strings. The template path is rebuilt from the two folder fields each time it
/// is read, so changes to those fields carry through.
/// </summary>
public static class ToolPlatformerPaths
{
    public static string PLATFORMERS_FOLDER = "Assets/Editor/Platformers";
    public static string TEMPLATE_FOLDER = "0_Template";

    public static string PathToTemplateFolder => $"{PLATFORMERS_FOLDER}/{TEMPLATE_FOLDER}";
    public static string SCRIPTABLE_BUNDLE_ASSEST_NAME = $"PlatformerBundle";
}
