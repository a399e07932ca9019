/*
 * Wraps a Unity WWW request as an IRequestResponseBus. The request starts when the object is
 * constructed, with postData as its body, and Text, Error and IsDone read the WWW state directly
 * until Dispose releases it.
 */
using System.Collections.Generic;
using MideRel.ServerComms.Interfaces;
using UnityEngine;

namespace MideRel.InfraClient.SQS
{
    public class SqsRequestResponseBus : IRequestResponseBus
    {
        private readonly WWW _www;

        public SqsRequestResponseBus(string url, byte[] postData, Dictionary<string,string> headers)
        {
            _www = headers == null ? new WWW(url, postData) : new WWW(url, postData, headers);
        }

        public string Text { get { return _www.text; } }

        public string Error { get { return _www.error; } }

        public bool IsDone { get { return _www.isDone; } }

        public void Dispose()
        {
            _www.Dispose();
        }
    }
}
