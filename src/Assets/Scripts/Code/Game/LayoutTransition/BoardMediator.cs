using BoardKings.Board;
using RSG;
using UnityEngine;

namespace BoardKings.UI.MainView
{
	/// <summary>
	/// Mediates the main board: the board the layout transition leaves and lands on.
	/// </summary>
	public class BoardMediator : BasicBoardMediator
	{
		[Inject]
		public BoardView MediatedBoardView { get; private set; }

		public override BasicBoardView MediatedView => MediatedBoardView;

		public void EnableDisableBoard(bool enable)
		{
			MediatedBoardView.gameObject.SetActive(enable);
		}

		public IPromise<SO_LayoutConnections> SetBoardLayout(string layoutId, bool initDefaultTheme)
		{
			if (initDefaultTheme)
			{
				InitDefaultTheme();
			}
			return ChangeLayout(layoutId);
		}

		//the offset from the board's centre to its border in the given direction
		public Vector3 GetBoardBorder(Vector3 direction)
		{
			return new Vector3(direction.x * BoardSize.x / 2f, 0f, direction.z * BoardSize.z / 2f);
		}
	}
}
