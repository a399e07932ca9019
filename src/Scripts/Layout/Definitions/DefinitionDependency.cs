namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// A district's dependency building (town hall, police, train, piggy bank) and which of its three parts are built
    /// </summary>
    public class DefinitionDependency : DefinitionBuilding
    {
        public bool Part_1 = true;
        public bool Part_2 = true;
        public bool Part_3 = true;
    }
}
