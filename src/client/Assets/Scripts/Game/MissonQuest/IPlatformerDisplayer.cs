/*
 * Platformer world displayer. Initialize takes a view model, a PlatformerBundle and an SFX
 * manager. StartWalking and StartAttack play a MissionQuestProgressData step as promises, and the
 * world is shown through the exposed RenderTexture.
 */
using BoardKings.Audio.SFX;
using BoardKings.Game.DisplayManager;
using BoardKings.Platformer;
using RSG;
using UnityEngine;

namespace BoardKings.MissonQuest
{
    public interface IPlatformerDisplayer : IDisplayer
    {
        RenderTexture RenderTexture { get; }
        
        void Initialize(IPlatformerViewModel viewModel, PlatformerBundle platformerBundle, ISFXManager sfxManager);

        void UnloadWorld();


        IPromise StartWalking(MissionQuestProgressData data);
        IPromise StartAttack(MissionQuestProgressData data);
    }
}
