/*
 * Thin view over the sticker book tutorial controller. Initialize hands the controller a
 * one-element array holding the acts prefab. The asset setters forward book visuals and trigger
 * data. Start and stop forward to the controller's act sequence.
 */
using UnityEngine;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.StickerBook.Tutorial
{
    public class StickerBookTutorialView : strange.extensions.mediation.impl.View
    {
        #region Unity Inspector Variables

        [SerializeField] private StickerBookTutorialController _stickersTutorialController;
        [SerializeField] private GameObject _actsPrefab;
        [SerializeField] private int _duplicatesTutorialPageIndex;

        #endregion

        #region Unity Events and Handlers

        public void Initialize()
        {
            _stickersTutorialController.Initialize(new GameObject[] { _actsPrefab });
        }

        public void SetBookAssets(StickerAlbumBookAssets bookAssets)
        {
            _stickersTutorialController.SetVisuals(bookAssets);
        }

        public void SetTutorialAssets(StickerAlbumTutorialAssets tutorialAssets, StickerTriggerData[] triggers)
        {
            _stickersTutorialController.SetTutorialTriggers(tutorialAssets, triggers);
        }

        public void StartTutorial(bool startOnTutorial)
        {
            // Starts at the inspector-set duplicates page when startOnTutorial is true, otherwise
            // at page 0.
            _stickersTutorialController.StartTutorialSequence(1, false, startOnTutorial ? _duplicatesTutorialPageIndex : 0);
        }

        public void StopTutorial()
        {
            _stickersTutorialController.StopCurrentAct();
        }

        #endregion
    }
}
