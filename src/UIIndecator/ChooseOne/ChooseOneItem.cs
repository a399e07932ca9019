/*
 * Selectable box for the choose-one mini-game. Each item builds its visual body from a
 * ChooseOneBoxData prefab and tags the copy with a ChooseOneItemBody that points at the copy's
 * data. Pointer clicks go to the selection callback unless input is locked. The result flag
 * switches the body's inner object between its high and low forms, and animation triggers play
 * through the body's Animator.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MiniGames
{
    /// <summary>
    /// Added at runtime to each instantiated body so the item can reach that body's box data.
    /// </summary>
    public class ChooseOneItemBody : MonoBehaviour
    {
        public ChooseOneBoxData Data;
    }

    /// <summary>
    /// Prefab-side references for a box body: its animator, the switchable inner object and the
    /// transform holding it.
    /// </summary>
    public class ChooseOneBoxData : MonoBehaviour
    {
        public Animator Anim;
        public MiniGameSwitchableObjectData SwitchableObject;
        public Transform ObjectHolder;
    }

    
    public class ChooseOneItem : MonoBehaviour, IPointerClickHandler, BoardKings.LayoutGame.ILayoutGameInputHandler
    {
        public Transform BodyHolder;
        public bool ResultValue;
        
        /// <summary>
        /// Null until Init receives a body prefab; the methods that touch the body do nothing while
        /// it is null.
        /// </summary>
        public ChooseOneItemBody _bodyCtrl;
        
        private Action<ChooseOneItem> _onSelect;
        private int _index;

        private bool _isInputLocked;

        public int Index { get { return _index; } }

        /// <summary>
        /// A null bodyFab keeps whatever body and controller the item already had. Otherwise
        /// BodyHolder is cleared and a fresh copy is placed at its pose with unit local scale.
        /// </summary>
        public void Init(int index, Action<ChooseOneItem> onSelect, ChooseOneBoxData bodyFab)
        {
            _onSelect = onSelect;
            _index = index;

            if (bodyFab != null)
            {
                MiniGameHelper.ClearChilds(BodyHolder);
                GameObject body = Instantiate(bodyFab.gameObject, BodyHolder.position, BodyHolder.rotation, BodyHolder);
                body.transform.localScale = Vector3.one;

                ChooseOneBoxData data = body.GetComponent<ChooseOneBoxData>();
                _bodyCtrl = body.AddComponent<ChooseOneItemBody>();
                _bodyCtrl.Data = data;

                TrySetupCollider(body.transform);
            }
        }

        public void SetResult(bool isHigh)
        {
            ResultValue = isHigh;
            ActivateInnerObjectByResult(isHigh);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_isInputLocked)
            {
                if (_onSelect != null)
                {
                    _onSelect(this);
                }
            }
        }

        /// <summary>
        /// Sets the result first so the selection callback sees it. A locked item still records the
        /// result, but the click is ignored.
        /// </summary>
        public void FakeInputWithResult(bool isHigh)
        {
            SetResult(isHigh);
            OnPointerClick(null);
        }

        public void SetInputLock(bool isLocked)
        {
            _isInputLocked = isLocked;
        }

        /// <summary>
        /// Finishes at once when there is no body.
        /// </summary>
        public IEnumerator ActivateTrigger(string name, bool playParalel = false, float value = 0f)
        {
            if(_bodyCtrl != null)
            {
                yield return StartCoroutine(
                    MiniGameHelper.ActivateTrigger(_bodyCtrl.Data.Anim, name, playParalel, value)
                );
            }
        }

        public void ActivateInnerObjectByResult(bool isResultIsHeigh)
        {
            if(_bodyCtrl != null)
            {
                _bodyCtrl.Data.SwitchableObject.Switch(isResultIsHeigh);
            }
        }

        public GameObject TryGetInnerObject()
        {
            if(_bodyCtrl != null)
            {
                return _bodyCtrl.Data.ObjectHolder.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Copies the body's sphere shape onto the item's own collider and destroys the body's,
        /// leaving one collider for clicks. If either collider is missing, nothing changes.
        /// </summary>
        private void TrySetupCollider(Transform body)
        {
            var parentCol = GetComponent<SphereCollider>();
            var bodyCol   = body.GetComponent<SphereCollider>();

            if (bodyCol == null || parentCol == null)
            {
                return;
            }
            
            parentCol.radius = bodyCol.radius;
            parentCol.center = bodyCol.center;
            Destroy(bodyCol);
        }
    }
}
