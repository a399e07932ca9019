/*
 * A GameServerRequest whose CreateRequestBus override sends the serialized payload over an
 * SqsRequestResponseBus; the constructor passes all its arguments to the base unchanged.
 */
using System.Collections.Generic;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;

namespace MideRel.InfraClient.SQS
{
	public class SqsServerRequest : GameServerRequest
	{

        public SqsServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters) :
			base(url, headers, serializedRequest, parameters)
		{
		}
       
		protected override IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
		{
			return new SqsRequestResponseBus(url, serializedRequest, headers);
		}
    }
}
