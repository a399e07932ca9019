/*
 * Adds destroy effects to the drop mini-game mediator. When the view passes its highlight point,
 * it borrows three pooled effects, plays them at the mediator's position and plays the destroy
 * sound. Each effect goes back to the manager when it reports its end.
 */
using BoardKings.Audio.SFX;
using BoardKings.Effects;
using BoardKings.GameCamera;
using BoardKings.GUI.UICanvas;
using BoardKings.MiniGames.Destroy.Effects;
using BoardKings.MiniGames.BaseDropMiniGame;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy
{
	public class MiniGameDestroyMediator : BaseDropMiniGameMediator
	{
		[Inject]
		public IEffectManager EffectManager { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }
		
		[Inject]
		public MiniGameDestroyView MediatedMiniGameDestroyView { get; private set; }
		
		protected override BaseDropMiniGameView MediatedMiniGameView => MediatedMiniGameDestroyView;
		
		public override void OnRegister()
		{
			base.OnRegister();
			MediatedMiniGameDestroyView.MiniGameHighlight.AddListener(PlayDestroyFx);
		}

		public override void OnRemove()
		{
			// Removed before base.OnRemove, undoing registration in reverse order.
			MediatedMiniGameDestroyView.MiniGameHighlight.RemoveListener(PlayDestroyFx);
			base.OnRemove();
		}

		private void PlayDestroyFx()
		{
			PlayImpactRingFx();
			PlaySpeedLinesExplosionFx();
			PlayExplosionSmokeFx();

			SFXManager.Play("DestroyBuilding", false);
		}

		private void PlayImpactRingFx()
		{
			// This handler is the only place the effect is returned, so it must stay attached
			// until the effect ends.
			ImpactRingEffect effect = EffectManager.BorrowEffect<ImpactRingEffect>("ImpactDustRing");
			effect.Play(transform.position, Quaternion.identity);
			// The ring clears OnAnimationEnd after firing, so this return runs once per play.
			effect.OnAnimationEnd += () => EffectManager.ReturnBorrowedEffect(effect);
		}

		private void PlaySpeedLinesExplosionFx()
		{
			BasicParticleSystemEffect effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("SpeedLinesExplosion");
			effect.Play(transform.position, Quaternion.identity);
			effect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(effect);
		}
		
		private void PlayExplosionSmokeFx()
		{
			BasicParticleSystemEffect effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("ExplosionSmoke");
			effect.Play(transform.position, Quaternion.identity);
			effect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(effect);
		}
	}
}
