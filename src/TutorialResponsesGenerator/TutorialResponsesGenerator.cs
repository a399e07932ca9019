/*
 * Builds the two tutorial response sequences by running an ordered list of step pack generators,
 * each appending its baked responses to one shared sequence, so list order is tutorial order. Both
 * lists open with start and avatar-choice packs and close with the tutorial-completed pack.
 */
using BoardKings.Tutorial.Server.StepPackGenerators;
using BoardKings.Tutorial.Commands;
using System.Collections.Generic;

namespace BoardKings.Tutorial.Server
{
	public static class TutorialResponsesGenerator
	{
		public static BakedResponsesSequence GenerateCashTutorialSequence()
		{
			// Cash flow: a first roll with gains, town hall and piggy bank steps, and a gem card
			// at the end.
			List<IStepPackGenerator> stepPackGenerators = new List<IStepPackGenerator>
			{
				new EmptyStepPackGenerator<StartTutorialCommand>(),
				new EmptyStepPackGenerator<TutorialChooseAvatarCommand>(),
				new FirstRollStepPackGenerator(),
				new ShowFirstQuestStepPackGenerator(),
				new BuyFirstQuestStepPackGenerator(),
				new WaitForPoliceQuestStepPackGenerator(),
				new WaitForTrainQuestStepPackGenerator(),
				new FirstVisitorStepPackGenerator(),
				new TakeBackFromVisitorStepPackGenerator(),
				new GenerateCopStepPackGenerator(),
				new FirstRemoteVisitStepPackGenerator(),
				new BuildTownHallStepPackGenerator(),
				new GetPiggyBankStepPackGenerator(),
				new SecondVisitorStepPackGenerator(),
				new CollectJailFineStepPackGenerator(),
				new ExpandBoardStepPackGenerator(),
				new SecondRemoteVisitStepPackGenerator(),
				new StealStepPackGenerator(),
				new GetGemCardStepPackGenerator(),
				new EmptyStepPackGenerator<TutorialCompletedCommand>()
			};
			return CreateBakedSequence(stepPackGenerators);
		}

		public static BakedResponsesSequence GenerateNoCashTutorialSequence()
		{
			// The no-cash flow differs from cash in four places. It uses a no-gain first roll and
			// adds a piggy-from-tile step right after it. It drops the town hall and piggy bank
			// steps and ends with a rolls card instead of a gem card.
			List<IStepPackGenerator> stepPackGenerators = new List<IStepPackGenerator>
			{
				new EmptyStepPackGenerator<StartTutorialCommand>(),
				new EmptyStepPackGenerator<TutorialChooseAvatarCommand>(),
				new NoGainFirstRollStepPackGenerator(),
				new GetPiggyFromTileStepPackGenerator(),
				new ShowFirstQuestStepPackGenerator(),
				new BuyFirstQuestStepPackGenerator(),
				new WaitForPoliceQuestStepPackGenerator(),
				new WaitForTrainQuestStepPackGenerator(),
				new FirstVisitorStepPackGenerator(),
				new TakeBackFromVisitorStepPackGenerator(),
				new GenerateCopStepPackGenerator(),
				new FirstRemoteVisitStepPackGenerator(),
				new SecondVisitorStepPackGenerator(),
				new CollectJailFineStepPackGenerator(),
				new ExpandBoardStepPackGenerator(),
				new SecondRemoteVisitStepPackGenerator(),
				new StealStepPackGenerator(),
				new GetRollsCardStepPackGenerator(),
				new EmptyStepPackGenerator<TutorialCompletedCommand>()
			};
			return CreateBakedSequence(stepPackGenerators);
		}

		/// <summary>
		/// Generators run in list order against a single sequence instance.
		/// </summary>
		private static BakedResponsesSequence CreateBakedSequence(IList<IStepPackGenerator> stepPackGenerators)
		{
			BakedResponsesSequence bakedResponsesSequence = new BakedResponsesSequence();
			foreach (IStepPackGenerator stepPackGenerator in stepPackGenerators)
			{
				stepPackGenerator.AddBakedResponses(bakedResponsesSequence);
			}
			return bakedResponsesSequence;
		}
	}
}
