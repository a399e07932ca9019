/*
 * Shows every client log reported by the injected logging service in the mediated view, with the
 * error name on one line and the raw data on the next. OnRegister attaches the handler after the
 * base registration and OnRemove detaches it, so a removed mediator no longer writes to its view.
 */
using MideRel.InfraClient.Logging;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using MideRel.InfraClient.Logging.Data;

namespace Assets.Tests.Simon.Scripts
{
    public class TestInfraMediator : Mediator
    {
        [Inject]
        public TestInfraView MediatedTestInfraView { get; private set; }

        [Inject]
        public IInfraLoggingService InfraLoggingService { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            InfraLoggingService.ClientLogSent += OnClientLogSent;
        }

        private void OnClientLogSent(ClientLogData clientLogData)
        {
            MediatedTestInfraView.DisplayText(clientLogData.ErrorName + "\n" + clientLogData.RawData);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            InfraLoggingService.ClientLogSent -= OnClientLogSent;
        }
    }
}
