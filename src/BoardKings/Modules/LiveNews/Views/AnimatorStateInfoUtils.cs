/*
 * Returns the first given name that matches an animator state, or else a text holding the state's
 * short name hash.
 */
using UnityEngine;

namespace BoardKings.GUI.LiveNewsPanel {
	public static class AnimatorStateInfoUtils {
		public static string FindStateName(AnimatorStateInfo state, string[] stateNames) {
			foreach(string stateName in stateNames) {
				if(state.IsName(stateName)) {
					return stateName;
				}
			}
			return "<unknown state " + state.shortNameHash + ">";
		}
	}
}
