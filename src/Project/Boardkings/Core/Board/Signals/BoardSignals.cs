/*
 * Declares the board's Strange IoC signals as empty Signal subclasses, whose type arguments fix
 * each dispatch's payload. For example, BoardDataLoadedSignal carries board data, a flag and an
 * initialization type.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
	public class BoardDataLoadedSignal : Signal< Data.BoardData, bool, BoardInitializationType > { }
	public class BoardDataUpdatedSignal : Signal { }
	public class BoardExpandAnimationsFinishedSignal : Signal { }
	public class BoardInitializedSignal : Signal< BoardInitializationType > { }
	public class BoardCreationFinishedSignal : Signal { }
	public class CreateBoardSignal : Signal< BoardView, bool > { }
	public class PlayPostExpandAnimationSignal : Signal< System.Action > { }
	public class PlayPreExpandAnimationSignal : Signal< int, System.Action > { }
}
