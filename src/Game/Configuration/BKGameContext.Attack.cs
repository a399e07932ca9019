/*
 * Registers the attack, steal and jail bindings in three kinds. Signals bound ToSingleton are
 * single shared instances, so a dispatch from one class reaches listeners added in another.
 * commandBinder pairs request and response signals with the command that runs when each is
 * dispatched. mediationBinder attaches a mediator to each view. Within this method, the steal flow
 * is the only binding that chains several commands.
 */
using BoardKings.Building.Signals;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.GUI.GetOutOfJailPanel;
using BoardKings.GUI.Steal;
using BoardKings.Jail;
using BoardKings.MiniGames.PiggyBank.Communication.Commands;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.Player.Commands;
using BoardKings.Player.Remote.Commands;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using BoardKings.Police.Commands;
using BoardKings.Police.Communication;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.Steal;
using BoardKings.Steal.Commands;
using BoardKings.Steal.Context;
using BoardKings.Steal.Signals;

namespace BoardKings.Game.Configuration
{
	// Attacks on other boards, stealing from the Carrot King, the piggy bank, jail and fines.
	public partial class BKGameContext
	{
		partial void BindAttack()
		{
			// Bound ToSingleton, so every class that injects StealContext shares one object.
			injectionBinder.Bind<StealContext>().ToSingleton();
			injectionBinder.Bind<IJailService>().To<JailService>().ToSingleton();
			injectionBinder.Bind<JailPlayerInstantSignal>().ToSingleton();
			injectionBinder.Bind<UnJailPlayerSignal>().ToSingleton();
			injectionBinder.Bind<ResponsePayJailFineCantAffordSignal>().ToSingleton();
			injectionBinder.Bind<JailFineCollectedSignal>().ToSingleton();
			injectionBinder.Bind<PiggyBankAttackedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingDamagedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingTakenOverDuringAttackSignal>().ToSingleton();
			injectionBinder.Bind<DestroyBuildingSignal>().ToSingleton();
			injectionBinder.Bind<PlayBuildingDestroyMiniGameSignal>().ToSingleton();
			injectionBinder.Bind<AttackDiceFlowEndedSignal>().ToSingleton();
			// This signal is also bound to AttackMovePlayerCommand below; because it is a
			// singleton, dispatching the injected instance runs that command.
			injectionBinder.Bind<AttackMovePlayerSignal>().ToSingleton();
			injectionBinder.Bind<StealFlowEndedSignal>().ToSingleton();
			commandBinder.Bind<RequestAttackDiceThrowSignal>().To<RequestAttackDiceThrowCommand>();
			commandBinder.Bind<ResponseAttackDiceThrowSuccessSignal>().To<ResponseAttackDiceThrowSuccessCommand>();
			commandBinder.Bind<StartAttackDiceFlowSignal>().To<AttackDiceFlowCommand>();
			commandBinder.Bind<AttackMovePlayerSignal>().To<AttackMovePlayerCommand>();
			commandBinder.Bind<AttackMovePlayerFinishedSignal>().To<AttackMovePlayerFinishedCommand>();
			commandBinder.Bind<GotBackToPlayerBoardSignal>().To<GotBackToPlayerBoardCommand>();
			commandBinder.Bind<RequestPiggyBankMiniGameResultSignal>().To<RequestPiggyBankSubmitResultCommand>();
			// The five commands run in the written order, each starting when the previous one
			// finishes, so a retained command holds back the next one. In a StrangeIoC sequence, a
			// command that fails cancels the rest.
			commandBinder.Bind<StartStealFlowSignal>()
				.To<PreStealCommand>()
				.To<ShowStealSelectionCommand>()
				.To<SendStealSelectionCommand>()
				.To<ShowStealResultCommand>()
				.To<PostStealCommand>()
				.InSequence();
			// Paying a jail fine is split into a request command and a success-response command;
			// the cannot-afford response is only a shared signal, bound above.
			commandBinder.Bind<RequestPayJailFineSignal>().To<RequestPayJailFineCommand>();
			commandBinder.Bind<ResponsePayJailFineSuccessSignal>().To<ResponsePayJailFineSuccessCommand>();
			commandBinder.Bind<CollectJailFineSignal>().To<CollectJailFineCommand>();
			// Changes to the resources and the score of the current board's owner each run as a
			// separate command.
			commandBinder.Bind<ModifyCurrentBoardOwnerResourcesSignal>().To<ModifyCurrentBoardOwnerResourcesCommand>();
			commandBinder.Bind<ModifyCurrentBoardOwnerScoreSignal>().To<ModifyCurrentBoardOwnerScoreCommand>();
			// For each instance of a bound view that registers with the context, mediationBinder
			// creates the paired mediator.
			mediationBinder.Bind<StealPanelView>().To<StealPanelMediator>();
			mediationBinder.Bind<StealBuildingView>().To<StealBuildingMediator>();
			mediationBinder.Bind<GetOutOfJailView>().To<GetOutOfJailMediator>();
			mediationBinder.Bind<JailFineQuestView>().To<JailFineQuestViewMediator>();
		}
	}
}
