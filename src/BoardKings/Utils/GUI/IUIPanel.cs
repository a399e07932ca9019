namespace BoardKings.Utils.GUI
{
	public interface IUIPanel
	{
		void Initialize(object context);
		void Open(object context);
		void Close(object context);
	}
}
