/*
 * Base for the preset tutorial answers, typed by the server response it shapes. PreProcess runs
 * the subclass hook and then the PreAction delegate. PostProcess does the same with OnPostProcess
 * and PostAction, but only for responses of type T. SkipStep lets each subclass move the mock
 * server past its step with a matching request.
 */
using BoardKings.Commands.Interfaces;
using System;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Server
{
	public abstract class BaseBakedResponse<T> : IBakedResponse where T : BaseServerResponse
    {
        public Action<MockServerPlayerData, TutorialServerContext, T> PostAction;
        public Action<MockServerPlayerData, TutorialServerContext> PreAction;
        
        public abstract void SkipStep(IMockServer targetServer, MockServerPlayerData playerData);

        public void PreProcess(MockServerPlayerData playerData, TutorialServerContext serverContext)
        {
            OnPreProcess(playerData, serverContext);
            PreAction.SafeInvoke(playerData, serverContext);
        }

        public void PostProcess(MockServerPlayerData playerData, TutorialServerContext serverContext, BaseServerResponse response)
        {
            // Any other response type is ignored without error here, so neither the hook nor
            // PostAction sees it.
            T responseAsT = response as T;
            if (responseAsT == null)
                return;
            
            OnPostProcess(playerData, serverContext, responseAsT);
            PostAction.SafeInvoke(playerData, serverContext, responseAsT);
        }

        protected virtual void OnPreProcess(MockServerPlayerData playerData, TutorialServerContext serverContext){}
        protected virtual void OnPostProcess(MockServerPlayerData playerData, TutorialServerContext serverContext, T response){}
    }
}
