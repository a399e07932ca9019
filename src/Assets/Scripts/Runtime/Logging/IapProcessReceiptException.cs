/*
 * Receipt-processing IAP exceptions whose message extends the product description with the
 * developer payload, the receipt signature and the receipt data, in that order. The payload
 * variant adds nothing but its own type, so the reported type name tells the two apart.
 */
using System;
using UnityEngine.Purchasing;

namespace BoardKings.LogEvents
{
    public class IapProcessReceiptException : IapException
    {
        public IapProcessReceiptException(
            string receiptSignature,
            string receiptData,
            string developerPayload,
            Product product,
            Exception ex) : base(ProductToString(receiptSignature, receiptData, developerPayload, product), ex)
        {
        }

        /// <summary>
        /// Overloads the base ProductToString. The one-argument call inside it resolves to the base
        /// product description, which handles a null product.
        /// </summary>
        private static string ProductToString(
            string receiptSignature,
            string receiptData,
            string developerPayload,
            Product product)
        {
            var text = ProductToString(product);
            text += ",developerPayload=" + developerPayload +
                    ",receiptSignature=" + receiptSignature +
                    ",receiptData=" + receiptData;
            return text;
        }
    }

    public sealed class IapProcessReceiptPayloadException : IapProcessReceiptException
    {
        public IapProcessReceiptPayloadException(
            string receiptSignature,
            string receiptData,
            string developerPayload,
            Product product,
            Exception ex) : base(receiptSignature, receiptData, developerPayload, product, ex)
        {
        }
    }
}
