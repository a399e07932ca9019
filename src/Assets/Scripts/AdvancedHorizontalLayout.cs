/*
 * Lays out a variable number of pooled items left to right, with optional connector objects
 * between neighbours, wrapping onto stacked rows when rows are enabled. A subclass calls Setup
 * with a count. HideAll deactivates every pooled row, item and connector. PopulateItems then
 * fetches or instantiates one item per index, and one connector before each item after the first,
 * calls the subclass's InitializeItem and parents everything to the first row. PlaceItems walks
 * the items in order, moves an item to a new row once the running width would reach _rowMaxWidth,
 * and sizes the rows and the container. Pools only grow, and surplus instances stay inactive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BoardKings.Utils.GUI
{
	/// <summary>
	/// T must be a MonoBehaviour implementing IAdvancedLayoutElement, because placement reads its
	/// CachedTransform size and its PreferredWidth.
	/// </summary>
	public abstract class AdvancedHorizontalLayout<T> : MonoBehaviour 
		where T : MonoBehaviour, IAdvancedLayoutElement
	{
		[SerializeField]
		private RectTransform _container;

		[SerializeField]
		protected float _rowMaxWidth;

		[SerializeField]
		protected float _rowHeight;

		[SerializeField]
		protected float _rowSpacing;

		[SerializeField]
		private bool _hasRows = true;

		[SerializeField]
		private float _spacing = 10f;

		[SerializeField]
		private RectTransform _row;

		[SerializeField]
		private T		_itemPrefab;
	
		[SerializeField]
		private RectTransform _itemConnectorPrefab;

		/// <summary>
		/// These pools are reused by index across Setup calls; new rows, items and connectors are
		/// instantiated under this object's transform and only ever appended.
		/// </summary>
		private List<RectTransform> _rows = new List<RectTransform>();
		private List<RectTransform> _connectors = new List<RectTransform>();

		private List<T> _items = new List<T>();

		protected AdvancedHorizontalLayout()
		{

		}

		/// <summary>
		/// Subclasses must call this to show anything; a count of zero or less leaves everything
		/// hidden.
		/// </summary>
		protected void Setup(int amountOfItems)
		{
			HideAll();
			CreateItems(amountOfItems);
		}

		private void CreateItems(int amountOfItems)
		{
			if(amountOfItems <= 0)
			{
				return;
			}

			RectTransform currentRow = _container;
			if(_hasRows)
			{
				currentRow = GetRow(0);
			}

			var connectors = new List<RectTransform>();
			var items = new List<T>();

			PopulateItems(amountOfItems, currentRow, connectors, items);
			PlaceItems(amountOfItems, currentRow, connectors, items);
		}

		private void PlaceItems(int amountOfItems, RectTransform currentRow, List<RectTransform> connectors, List<T> items)
		{
			int rowIndex = 0;
			float local_pos_x = 0f;
			float local_pos_y = 0f;
			currentRow.gameObject.SetActive(true);
			for(int i = 0; i < amountOfItems; ++i)
			{
				var item = items[i];

				var itemSize = item.CachedTransform.sizeDelta.x;
				if(i > 0 && i - 1 < connectors.Count)
				{
					itemSize += connectors[i - 1].sizeDelta.x;
				}

				// The wrap check adds the preceding connector's width to the item's width. With
				// _rowMaxWidth 500 and x at 420, an 80-wide item gives 500 >= 500, so it starts a
				// new row 120 lower when row height is 100 and spacing is 20. An item at least
				// _rowMaxWidth wide wraps even at the start of a row.
				if(_hasRows && (local_pos_x + itemSize) >= _rowMaxWidth)
				{
					local_pos_y -= (_rowHeight + _rowSpacing);
					rowIndex++;
					currentRow = GetRow(rowIndex);
					
					local_pos_x = 0f;
					currentRow.gameObject.SetActive(true);
				}

				if(i > 0 && i - 1 < connectors.Count)
				{
					RectTransform connector = connectors[i - 1];
					connector.anchoredPosition = new Vector2(local_pos_x, 0f);
					local_pos_x += _itemConnectorPrefab.sizeDelta.x + _spacing;

					connector.transform.SetParent(currentRow.transform, false);
				}

				item.CachedTransform.anchoredPosition = new Vector2(local_pos_x, 0f);
				local_pos_x += item.PreferredWidth + _spacing;
				
				item.transform.SetParent(currentRow.transform, false);

				// The row width drops the trailing spacing, and it is rewritten after each item so
				// the final value covers the last item on that row.
				currentRow.sizeDelta = new Vector2(local_pos_x - _spacing, currentRow.sizeDelta.y);
				currentRow.anchoredPosition = new Vector2(0f, local_pos_y);
			}

			if(_hasRows)
			{
				// The container height spans all rows: after two wraps with height 100 and spacing
				// 20, y is -240, which gives a height of 340.
				_container.sizeDelta = new Vector2(_rowMaxWidth, - local_pos_y + _rowHeight);
			}
		}

		private RectTransform GetRow(int currentRowIndex)
		{
			RectTransform targetRow;
			if(_rows.Count <= currentRowIndex)
			{
				targetRow = CreateRow();
			}
			else
			{
				targetRow = _rows[currentRowIndex];
			}
			return targetRow;
		}

		private void PopulateItems(int amountOfItems, RectTransform currentRow, List<RectTransform> connectors, List<T> items)
		{
			for(int i = 0; i < amountOfItems; ++i)
			{
				if(i > 0)
				{
					var aConnector = GetAConnector(currentRow, i);
					if(aConnector != null)
					{
						connectors.Add(aConnector);
					}
				}

				items.Add(GetAnItem(currentRow, i));
			}
		}

		private T GetAnItem(RectTransform currentRow, int index)
		{
			var item = _items.Count >= index + 1 
				? _items[index] 
				: CreateAnItem();

			InitializeItem(item, index);

			item.gameObject.SetActive(true);
			item.transform.SetParent(currentRow.transform, false);
			return item;
		}

		protected abstract void InitializeItem(T itemInstance, int index);

		/// <summary>
		/// The connector before item i is pooled at i - 1. A null prefab yields no connectors, and
		/// PlaceItems' i - 1 &lt; connectors.Count checks then skip them.
		/// </summary>
		private RectTransform GetAConnector(RectTransform currentRow, int index)
		{
			if(_itemConnectorPrefab == null)
			{
				return null;
			}

			RectTransform connector = _connectors.Count >= index
				? _connectors[index - 1]
				: CreateAConnector();

			connector.gameObject.SetActive(true);
			connector.transform.SetParent(currentRow.transform, false);
			return connector;
		}

		private void HideAll()
		{
			for(int i = 0; i < _rows.Count; ++i)
			{
				_rows[i].gameObject.SetActive(false);
			}
			for(int i = 0; i < _items.Count; ++i)
			{
				_items[i].gameObject.SetActive(false);
			}
			for(int i = 0; i < _connectors.Count; ++i)
			{
				_connectors[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Without a row prefab the container itself is returned and is not pooled, so every row
		/// index resolves to the container.
		/// </summary>
		private RectTransform CreateRow()
		{
			if(_row == null)
			{
				return _container;
			}

			RectTransform row = Instantiate(_row, transform, false);
			row.sizeDelta = new Vector2(_rowMaxWidth, _rowHeight);
			_rows.Add(row);
			return row;
		}

		private RectTransform CreateAConnector()
		{
			RectTransform aConnector = Instantiate(_itemConnectorPrefab, transform, false);
			_connectors.Add(aConnector);
			return aConnector;
		}

		private T CreateAnItem()
		{
			T anItem = Instantiate(_itemPrefab, transform, false);
			_items.Add(anItem);
			return anItem;
		}
	}
}
