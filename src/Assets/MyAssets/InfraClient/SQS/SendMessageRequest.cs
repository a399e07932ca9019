/*
 * Plain data holders: a typed message body to send, and an empty serializable response.
 */
using System;

namespace MideRel.InfraClient.SQS
{
    public class SendMessageRequest
    {
        public string MessageType { get; set; }
        public object MessageBody { get; set; }
    }

    [Serializable]
    public class SendMessageResponse
    {

    }
}
