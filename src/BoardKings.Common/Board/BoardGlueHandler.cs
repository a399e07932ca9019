/*
 * Loads the inner and outer glue pieces that frame the board for a given tile count and skin, and
 * flattens and restores them around a board expansion. ApplyGlue starts two loads through the
 * theme asset loader. HandleGlue parents each loaded piece under the board transform. Once both
 * loads are done, the combined promise looks up the InnerGlueView. The cached tile count and skin
 * id let loads from a superseded request be destroyed instead of kept. Initialize must run before
 * ApplyGlue, and PreExpansionRoutine needs both pieces already loaded, while PostExpansionRoutine
 * can wait for a pending load.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Themes;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
    public class BoardGlueHandler : MonoBehaviour
    {
        private const string INNER_GLUE_NOT_FOUND_ERROR = "Unable to find inner glue component on size {0} with theme {1}";
        private const string GLUE_CANT_EXPAND = "Couldnt expand glue or Then() to its promise";

        [SerializeField] private AnimationCurve _expansionGlueCurveIn = AnimationCurve.EaseInOut(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _expansionGlueCurveOut = AnimationCurve.EaseInOut(0, 0, 1, 1);

        [SerializeField] private float _expansionGlueOutAnimationSpeed = 0.7f;
        [SerializeField] private float _expansionGlueInAnimationSpeed = 0.7f;

        [SerializeField] private Vector3 _outerGlueOffset;


        private GameObject _currentInnerGlueRoot;
        private InnerGlueView _currentInnerGlue;
        private GameObject _currentOuterGlue;
        private IThemeAssetsLoader _themeAssetsLoader;
        private Transform _boardTransform;
        private IJellyLogger _logger;

        private int _cachedTileCount;
        private int _cachedSkinId;
        /// <summary>
        /// Set by ApplyGlue and set back to null once the combined load finishes for the
        /// still-current request; PostExpansionRoutine waits on it while the inner glue view is
        /// unknown.
        /// </summary>
        private IPromise<IEnumerable<GameObject>> currentGluePromise;


        public void Initialize(IThemeAssetsLoader themeAssetsLoader, Transform boardTransform, IJellyLogger logger)
        {
            _themeAssetsLoader = themeAssetsLoader;
            _boardTransform = boardTransform;
            _logger = logger;
        }


        public void ApplyGlue(int tileCount, int skinId)
        {
            // A repeat call with the same values returns at once; because both cached fields start
            // at 0, a first call with tile count 0 and skin 0 also returns without loading.
            if ((tileCount == _cachedTileCount) && (skinId == _cachedSkinId))
            {
                return;
            }

            _cachedTileCount = tileCount;
            _cachedSkinId = skinId;

            // Unity's Destroy is deferred to the end of the frame, so the old objects may still be
            // present for the rest of this frame even though the fields are cleared just below.
            DestroyGlue();

            _currentInnerGlue = null;
            _currentInnerGlueRoot = null;
            _currentOuterGlue = null;

            var innerGluePromise = HandleGlue(tileCount, skinId, true).Then(innerGlue =>
            {
                // The captured arguments are compared with the cache, so if ApplyGlue ran again
                // with other values during the load, this stale object is destroyed instead of
                // replacing newer glue.
                if ((tileCount != _cachedTileCount) || (skinId != _cachedSkinId))
                {
                    Destroy(innerGlue);
                }
                else
                {
                    _currentInnerGlueRoot = innerGlue;
                }
            });

            var outerGluePromise = HandleGlue(tileCount, skinId, false).Then(outerGlue =>
                {
                    if ((tileCount != _cachedTileCount) || (skinId != _cachedSkinId))
                    {
                        Destroy(outerGlue);
                    }
                    else
                    {
                        _currentOuterGlue = outerGlue;
                    }
                });


            // Runs after both pieces have loaded and been placed; a missing InnerGlueView is only
            // logged, so ChangePopulationVisibility then does nothing.
            currentGluePromise = Promise<GameObject>.All(innerGluePromise, outerGluePromise).Then((obj) =>
            {
                if ((tileCount != _cachedTileCount) || (skinId != _cachedSkinId))
                {
                    return;
                }

                _currentInnerGlue = _currentInnerGlueRoot.GetComponent<InnerGlueView>();
                if (_currentInnerGlue == null)
                {
                    _logger.Log(string.Format(INNER_GLUE_NOT_FOUND_ERROR, tileCount, skinId), LogLevelType.Log);
                }

                currentGluePromise = null;
            });
        }

        public void ChangePopulationVisibility(bool isVisible)
        {
            // A visibility request made before the inner glue view is found is dropped, not
            // queued.
            if (_currentInnerGlue == null)
            {
                return;
            }

            _currentInnerGlue.ChangePopulationVisiblity(isVisible);
        }

        public void RemoveGlue()
        {
            if (_currentInnerGlueRoot)
            {
                // DestroyImmediate removes the objects at once; the cached tile count and skin id
                // are kept, so a later ApplyGlue with the same values returns early without
                // reloading.
                DestroyImmediate(_currentInnerGlueRoot);
                _currentInnerGlueRoot = null;
            }

            if (_currentOuterGlue)
            {
                DestroyImmediate(_currentOuterGlue);
                _currentOuterGlue = null;
            }
        }

        public IEnumerator PostExpansionRoutine()
        {
            // The error is logged only when there is neither a loaded inner glue view nor a
            // pending load.
            if ((currentGluePromise == null) && (_currentInnerGlue == null))
            {
                _logger.Log(GLUE_CANT_EXPAND, LogLevelType.Error);
                yield break;
            }

            bool done = false;
            if (_currentInnerGlue == null)
            {
                // Polls once per frame; both the resolve and the reject handlers set done, so the
                // loop ends either way.
                currentGluePromise.Then((p) =>
                {
                    done = true;
                    return true;
                }).Catch((e) => { done = true; });

                while (!done)
                {
                    yield return null;
                }
            }


            var innerGlueTransform = _currentInnerGlue.transform;
            var outerGlueTransform = _currentOuterGlue.transform;

            var innerGlueCoro = GlueScaleOut(innerGlueTransform);
            var outerGlueCoro = GlueScaleOut(outerGlueTransform);

            // Both tweens are started before either is yielded, so they run together and the
            // routine ends when both have finished.
            yield return innerGlueCoro;
            yield return outerGlueCoro;
        }

        public IEnumerator PreExpansionRoutine()
        {
            var innerGlueTransform = _currentInnerGlue.transform;
            var outerGlueTransform = _currentOuterGlue.transform;

            var innerGlueCoro = GlueScaleIn(innerGlueTransform);
            var outerGlueCoro = GlueScaleIn(outerGlueTransform);

            yield return innerGlueCoro;
            yield return outerGlueCoro;

            // Restores full scale after the flatten tweens; PostExpansionRoutine later starts its
            // own tween from the flat scale (1,0,1).
            innerGlueTransform.localScale = Vector3.one;
            outerGlueTransform.localScale = Vector3.one;
        }

        private void DestroyGlue()
        {
            Destroy(_currentInnerGlueRoot);

            Destroy(_currentOuterGlue);
        }

        private IPromise<GameObject> HandleGlue(int tileCount, int skinId, bool isInnerGlue)
        {
            var gluePromise = isInnerGlue
                ? _themeAssetsLoader.LoadInnerGlue(skinId, tileCount)
                : _themeAssetsLoader.LoadOuterGlue(skinId, tileCount);

            // Parents the loaded piece under the board and sets its local position: zero for inner
            // glue, _outerGlueOffset for outer. The same load promise is returned so ApplyGlue can
            // add its own handlers.
            gluePromise.Then(glue =>
            {
                glue.transform.parent = _boardTransform;
                glue.transform.localPosition = isInnerGlue ? Vector3.zero : _outerGlueOffset;
            });

            return gluePromise;
        }

        #region Expansion Logic

        private Coroutine GlueScaleIn(Transform glueTransform)
        {
            // Tweens the scale from (1,1,1) to (1,0,1), flattening only Y; the caller yields the
            // returned Coroutine to wait for it.
            return StartCoroutine(BoardUtils.ScaleTween(glueTransform, Vector3.one, new Vector3(1, 0, 1), _expansionGlueCurveIn, _expansionGlueInAnimationSpeed));
        }

        private Coroutine GlueScaleOut(Transform glueTransform)
        {
            // The reverse tween, from (1,0,1) back to (1,1,1), using the out curve and speed.
            return StartCoroutine(BoardUtils.ScaleTween(glueTransform, new Vector3(1, 0, 1), Vector3.one, _expansionGlueCurveOut, _expansionGlueOutAnimationSpeed));
        }

        #endregion
    }
}
