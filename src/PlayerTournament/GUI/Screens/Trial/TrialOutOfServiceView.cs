/*
 * Forwards any pointer click on this UI object to OnSignClick, which the out-of-service mediator
 * listens to.
 */
using MideRel.Extensions;
using System;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;
namespace BoardKings.GUI.Trial {
	
	public class TrialOutOfServiceView : View, IPointerClickHandler {

		public event Action OnSignClick;

		public void OnPointerClick(PointerEventData eventData) {
			OnSignClick.SafeInvoke();
		}
	
	}
}
