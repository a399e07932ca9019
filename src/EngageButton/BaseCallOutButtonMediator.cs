/*
 * Generic base mediator that tracks whether a call-out button's parent element is visible. It sets
 * _parentElementVisible from the view's parent-appeared and parent-disappearing signals and drops
 * those listeners on removal. Subclasses override the two handlers to react and need to call the
 * base versions to keep the flag current.
 */
#region Using Directives

using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;

#endregion

namespace BoardKings.EngageButton
{
    public abstract class BaseCallOutButtonMediator<T> : BaseMediator<T> where T : BaseCallOutButtonView
    {
        protected bool _parentElementVisible = false;

        public override void OnRegister()
        {
            this.MediatedView.OnParentAppeared.AddListener(this.OnParentEnter);
            this.MediatedView.OnParentDisappearing.AddListener(this.OnParentExit);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            this.MediatedView.OnParentAppeared.RemoveListener(this.OnParentEnter);
            this.MediatedView.OnParentDisappearing.RemoveListener(this.OnParentExit);
        }

        protected virtual void OnParentEnter()
        {
            this._parentElementVisible = true;
        }

        protected virtual void OnParentExit()
        {
            this._parentElementVisible = false;
        }
    }
}
