namespace MideRel.UI.DynamicScrollList
{
	/// <summary>
	/// Provides a BaseDynamicScrollList with the size and count of its items, and creates and disposes them by data index.
	/// </summary>
	public interface IDynamicListProvider<T>
	{
		float ItemWidth { get; }

		float ItemHeight { get; }

		int Count { get; }

		T CreateItem(int dataIndex);

		void DisposeItem(T item);
	}
}
