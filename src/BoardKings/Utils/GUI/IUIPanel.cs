namespace BoardKings.Utils.GUI
{
	public interface IUIPanel
	{
		// Panels that need nothing on creation leave it out (some of the game's panels do not declare it)
		void Initialize(object context) { }
		void Open(object context);
		void Close(object context);
	}
}
