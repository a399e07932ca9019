namespace BoardKings.LogEvents {
    /// <summary>
    /// A log event that is an error when running in the editor.
    /// </summary>
    public interface IUnityEditorError : ILogEvent {
    }
}
