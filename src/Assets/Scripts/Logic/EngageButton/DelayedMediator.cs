using System.Collections;
using strange.extensions.mediation.impl;

namespace BoardKings.EngageButton
{
    // A mediator that goes on registering in a coroutine started when it registers.
    public abstract class DelayedMediator : Mediator
    {
        public override void OnRegister()
        {
            base.OnRegister();
            StartCoroutine(OnDelayedRegister());
        }

        public abstract IEnumerator OnDelayedRegister();
    }
}
