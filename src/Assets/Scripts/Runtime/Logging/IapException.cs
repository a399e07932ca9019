/*
 * Log event that wraps an exception raised during in-app purchasing, with a message built from a
 * product or supplied by a subclass. Only subclasses can construct it. Through explicit interface
 * members it reports its runtime type name as the Fabric name and the original exception message,
 * a newline and the built message as the reason. It also reports the built message as the
 * condition and the original exception's stack trace.
 */
using System;
using UnityEngine.Purchasing;

namespace BoardKings.LogEvents
{
    public class IapException : IFabricException, IUnityEditorException
    {
        private readonly string _stackTrace;
        private readonly Exception _original;
        private readonly string _message;

        protected IapException(Product product, Exception ex)
        {
            _message = ProductToString(product);
            _stackTrace = ex.StackTrace;
            _original = ex;
        }

        protected IapException(string message, Exception ex)
        {
            _message = message;
            _stackTrace = ex.StackTrace;
            _original = ex;
        }

        protected static string ProductToString(Product product)
        {
            // A null product is described by a fixed text instead of reading its fields.
            if (product == null)
            {
                return "Product: [NULL]";
            }

            var text = "ID:" + product.definition.storeSpecificId +
                       ",availableToPurchase=" + product.availableToPurchase +
                       ",hasReceipt=" + product.hasReceipt;
            return text;
        }

        string IFabricException.Name
        {
            get { return GetType().Name; }
        }

        string IFabricException.Reason
        {
            get { return _original.Message + "\n" + _message; }
        }

        string ILogEvent.Condition
        {
            get { return _message; }
        }

        string ILogEvent.StackTrace
        {
            get { return _stackTrace; }
        }

        Exception IUnityEditorException.Exception
        {
            get { return _original; }
        }
    }
}
