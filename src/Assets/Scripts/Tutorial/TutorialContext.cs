/*
 * Holds values that tutorial steps share: the engage button states to apply, the current board
 * data, and the starting and current sequence IDs.
 */
using BoardKings.EngageButton;
using BoardKings.Board.Data;

/**
 * @description
 * Variables that persist between steps.   
 **/
namespace BoardKings.Tutorial
{
	public class TutorialContext
	{
		public IEngageButtonState HideEngageButtonState { get; set; }
		public BoardData BoardData { get; set; }
		public IEngageButtonState DisableButtonState { get; set; }
		
		public int StartSequenceId { get; set; }
		public int CurrentSequenceId { get; set; }
	}
}
