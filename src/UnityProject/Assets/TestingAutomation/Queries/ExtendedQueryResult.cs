/*
 * Pairs a found GameObject with string key/value extra data that QueryEngine merges into the
 * result's members.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries.Extended
{
    public class ExtendedQueryResult
    {
        public readonly GameObject GameObject;
        public readonly Dictionary<string, string> AdditionalData;

        public ExtendedQueryResult(GameObject gameObject, Dictionary<string, string> data)
        {
            GameObject = gameObject;
            AdditionalData = data;
        }

        /// <summary>
        /// Starts with an empty dictionary, so callers can iterate AdditionalData without a null
        /// check.
        /// </summary>
        public ExtendedQueryResult(GameObject gameObject)
            : this(gameObject, new Dictionary<string, string>())
        {
        }
    }
}
