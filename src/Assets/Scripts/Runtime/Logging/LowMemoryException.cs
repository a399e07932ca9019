/*
 * Low-memory log event whose condition doubles as its Fabric reason and whose Fabric name is its
 * type name. Both properties stay publicly settable.
 */
namespace BoardKings.LogEvents
{
    public class LowMemoryException : IUnityEditorError, IFabricException
    {
        public LowMemoryException(string condition)
        {
            Condition = condition;
        }
        public string Condition { get; set; }
        public string StackTrace { get; set; }

        string IFabricException.Name
        {
            get { return GetType().Name; }
        }

        string IFabricException.Reason
        {
            get { return Condition; }
        }
    }
}
