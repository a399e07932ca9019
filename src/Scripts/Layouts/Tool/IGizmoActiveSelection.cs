namespace BoardKings.Layouts.Tool
{
    // Marks what the layout tool can select and highlight in its gizmos (ToolBuildings.CurrSelection)
    public interface IGizmoActiveSelection
    {
    }
}
