/*
 * Turns a Unity IAP Product into a TransactionProduct by parsing the store receipt JSON, with one
 * engine per store overriding the same conversion hook of BaseIAPBillingEngine. Both engines read
 * the receipt's "Payload" entry as a second JSON document, and the Google engine then parses a
 * third, nested "json" document to find the developer payload. Parse failures are logged and
 * swallowed, so a product is always returned with whatever fields were extracted before the
 * failure.
 */
using System;
using System.Collections.Generic;
using MideRel.Billing.ProductObject;
using MideRel.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MideRel.Billing.Engines.UnityIAP {
  public class IosIAPBillingEngine : BaseIAPBillingEngine {
    private const string PAYLOAD_KEY = "Payload";
    private const string DEVELOPER_PAYLOAD_KEY = "developerPayload";
    private const string RECEIPT_DATA_KEY = "receiptData";
    protected override TransactionProduct UnityProductToTransactionProduct(Product product) {
      string devPayload = string.Empty;
      string receiptData = string.Empty;
      try {
        // A missing key makes the dictionary indexer throw KeyNotFoundException, and values read
        // before it keep what they got: if only "receiptData" is absent, devPayload is set but
        // receiptData stays empty.
        Dictionary<string, string> jsonDict = 
          JsonUtil.Deserialize<Dictionary<string, string>>(product.receipt);
        string payloadJson = jsonDict[PAYLOAD_KEY];
        Dictionary<string, string> payloadDict = 
          JsonUtil.Deserialize<Dictionary<string, string>>(payloadJson);
        devPayload = payloadDict[DEVELOPER_PAYLOAD_KEY];
        receiptData = payloadDict[RECEIPT_DATA_KEY];
      } catch (Exception e) {
        Debug.LogError("failed extracting receipt data");
        Debug.LogException(e);
      }

      // The transaction ID fills both the second and third arguments here, whereas the Google
      // engine passes the signature as the third.
      return new TransactionProduct(
          product.definition.storeSpecificId,
          product.transactionID,
          product.transactionID,
          receiptData,
          devPayload);
    }
  }

  public class GoogleIAPBillingEngine : BaseIAPBillingEngine {
    private const string PAYLOAD_KEY = "Payload";
    private const string JSON_KEY = "json";
    private const string SIGNATURE_KEY = "signature";
    private const string DEVELOPER_PAYLOAD_KEY = "developerPayload";
    protected override TransactionProduct UnityProductToTransactionProduct(Product product) {
      string devPayload = null;
      string jsonStr = null;
      string signature = null;
      try {
        Dictionary<string, string> receiptDict = 
          JsonUtil.Deserialize<Dictionary<string, string>>(product.receipt);
        string payloadJson = receiptDict[PAYLOAD_KEY];
        Dictionary<string, string> payloadDict = 
          JsonUtil.Deserialize<Dictionary<string, string>>(payloadJson);
        jsonStr = payloadDict[JSON_KEY];
        signature = payloadDict[SIGNATURE_KEY];
        Dictionary<string, string> innerJsonDict = 
          JsonUtil.Deserialize<Dictionary<string, string>>(jsonStr);
        // The developer payload is optional: without the key it stays null with no error, unlike
        // the other keys, which are required.
        if(innerJsonDict.ContainsKey(DEVELOPER_PAYLOAD_KEY)) {
          devPayload = innerJsonDict[DEVELOPER_PAYLOAD_KEY];
        }
      } catch (Exception e) {
        Debug.LogError("failed extracting receipt data");
        Debug.LogException(e);
      }



      return new TransactionProduct(
          product.definition.storeSpecificId,
          product.transactionID,
          signature,
          jsonStr,
          devPayload);
    }
  }
}
