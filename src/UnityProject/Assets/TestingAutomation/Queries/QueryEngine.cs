/*
 * Turns a QueryRequest into a QueryResponse. It picks objects by name, type, tag, ID, a registered
 * handler or a targeted query, then builds one QueryResult per object holding its hierarchy path,
 * tag, visibility, screen position and chosen member values. Extended, targeted and ID queries
 * also carry extra data, which is copied over the member values and wins on a clashing key. The
 * Logs query skips object lookup and returns a single result holding the log text. Handlers must
 * be registered before a query that names them arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JaldeLia.TestingAutomation.Queries.Extended;
using PirateKings.Assets.UnityTestingAutomation.Queries;
using UnityEngine;
using UnityEngine.UI;

namespace JaldeLia.TestingAutomation.Queries
{
    public class QueryEngine
    {
        /// <summary>
        /// Owns the log source that the Logs query reads.
        /// </summary>
        private AutomationLog _log;

        /// <summary>
        /// Shared reflection reader that ReadMembers calls once for every requested member of every
        /// object.
        /// </summary>
        public readonly ComponentPropertyGetter _propertyGetter = new ComponentPropertyGetter();

        /// <summary>
        /// Keyed by handler Name. An Extended query's QueryString must match a key exactly, since
        /// the default string comparer is case-sensitive.
        /// </summary>
        private readonly Dictionary<string, ExtendedQueryHandler> _extendedQueryHandlers = new Dictionary<string, ExtendedQueryHandler>();

        public QueryEngine()
        {
            _log = new AutomationLog();
        }

        /// <summary>
        /// Registering a second handler under the same Name replaces the first rather than
        /// throwing.
        /// </summary>
        public void RegisterExtendedQueryHandler(ExtendedQueryHandler handler)
        {
            _extendedQueryHandlers[handler.Name] = handler;
        }

        /// <summary>
        /// QueryString means a name or path for ByShorName, a type name for ByType and
        /// TargetedByType, a tag for ByTag, a handler name for Extended, an object name for
        /// TargetedByName and an ID for ByGuid. An unknown QueryType yields an empty Results array
        /// rather than an error.
        /// </summary>
        public QueryResponse Query(QueryRequest queryRequest)
        {
            GameObject[] queryResult;
            QueryResult[] results;
            switch (queryRequest.QueryType)
            {
                case QueryType.ByShorName:
                    queryResult = QueryObjectsByName(queryRequest.QueryString);
                    // MemberComponentName names the component whose members, listed in
                    // ReadMembers, are read on every found object.
                    results = BuildQueryResults(queryResult, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;

                case QueryType.ByType:
                    queryResult = QueryObjectsByType(queryRequest.QueryString);
                    results = BuildQueryResults(queryResult, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;

                case QueryType.ByTag:
                    queryResult = QueryObjectsByTag(queryRequest.QueryString);
                    results = BuildQueryResults(queryResult, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;

                case QueryType.Extended:
                    ExtendedQueryResult[] extendedResults = QueryExtended(queryRequest.QueryString);
                    results = BuildQueryResults(extendedResults, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;
                case QueryType.TargetedByType:
                    // ExtraDataRequests must not be null here, as StringArrayToExtraDataRequest
                    // iterates it directly.
                    ExtendedQueryResult[] targetedResultsByType = QueryTargetedByType(queryRequest.QueryString, queryRequest.ExtraDataRequests);
                    results = BuildQueryResults(targetedResultsByType, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;

                case QueryType.TargetedByName:
                    ExtendedQueryResult[] targetedResultsByName = QueryTargetedByName(queryRequest.QueryString, queryRequest.ExtraDataRequests);
                    results = BuildQueryResults(targetedResultsByName, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;

                case QueryType.Logs:
                    // Ignores QueryString and all member settings.
                    results = GetQueryLogResults();
                    break;
                
                case QueryType.ByGuid:
                    ExtendedQueryResult[] targetedResultsByGuid = QueryTargetedGUID(queryRequest.QueryString);
                    results = BuildQueryResults(targetedResultsByGuid, queryRequest.MemberComponentName, queryRequest.ReadMembers);
                    break;


                default:
                    results = new QueryResult[0];
                    break;
            }

            return new QueryResponse(results);
        }

        private QueryResult[] BuildQueryResults(GameObject[] gameObjectResults, string memberComponentName, string[] readMembers)
        {
            QueryResult[] results = new QueryResult[gameObjectResults.Length];
            // The screen rectangle is built once per query and reused for every object's
            // visibility test. It is in pixels with the origin at bottom-left, matching
            // WorldToScreenPoint.
            Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
            for (int index = 0; index < gameObjectResults.Length; ++index)
            {
                GameObject gameObject = gameObjectResults[index];
                results[index] = BuildQueryResult(gameObject, memberComponentName, readMembers, screenRect);
            }

            return results;
        }

        private QueryResult[] BuildQueryResults(ExtendedQueryResult[] extendedResults, string memberComponentName, string[] readMembers)
        {
            QueryResult[] results = new QueryResult[extendedResults.Length];
            Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
            for (int index = 0; index < extendedResults.Length; ++index)
            {
                GameObject gameObject = extendedResults[index].GameObject;
                results[index] = BuildQueryResult(gameObject, memberComponentName, readMembers, screenRect);
                // Extra data is written after members are read, so a key such as "Text" overrides
                // a reflected member of the same name.
                foreach (KeyValuePair<string, string> pair in extendedResults[index].AdditionalData)
                {
                    results[index].Members[pair.Key] = pair.Value;
                }
            }

            return results;
        }

        /// <summary>
        /// ScreenPosition may be null when ScreenPositioningUtil finds no position for the object.
        /// </summary>
        private QueryResult BuildQueryResult(GameObject gameObject, string memberComponentName, string[] readMembers, Rect screenRect)
        {
            bool visibile = this.CheckIfVisible(gameObject, screenRect);
            string fullHierarchy = gameObject.GetHierarchyString();
            string shortName = gameObject.name;
            Dictionary<string, string> members = this.ReadMembers(readMembers, gameObject, memberComponentName);
            return new QueryResult()
                {
                    ShortName = shortName,
                    ScreenPosition = this.GetScreenPosition(gameObject),
                    FullName = fullHierarchy,
                    Tag = gameObject.tag,
                    Visibile = visibile,
                    Members = members
                };
        }

        /// <summary>
        /// Takes the first test that applies. An object whose own active flag is off counts as
        /// hidden. A Renderer defers to Unity's camera visibility. A RectTransform has its corners
        /// checked against the screen. Otherwise the Transform's position is projected through the
        /// parent Canvas camera. activeSelf looks only at this object's own flag, so a child of an
        /// inactive parent is not rejected by that first check.
        /// </summary>
        private bool CheckIfVisible(GameObject gameObject, Rect screenRect)
        {
            if (!gameObject.activeSelf)
            {
                return false;
            }

            var renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null)
            {
                return this.CheckIf3DObjectIsVisible(renderer);
            }

            var rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                return this.CheckIfUIElementIsVisible(rectTransform, screenRect);
            }

            var transform = gameObject.GetComponent<Transform>();
            if (transform != null)
            {
                return this.CheckIfElementIsVisible(transform, screenRect);
            }

            return false;
        }

        /// <summary>
        /// Objects with no Canvas above them count as not visible; projection uses the canvas's
        /// worldCamera.
        /// </summary>
        private bool CheckIfElementIsVisible(Transform transform, Rect screenRect)
        {
            var canvas = transform.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return false;
            }

            Camera cameraToUse = canvas.worldCamera;

            Vector3 screenCoordinate = cameraToUse.WorldToScreenPoint(transform.position);
            
            // Contains tests only x and y, so the z value (distance from the camera) plays no
            // part.
            return screenRect.Contains(screenCoordinate);
        }

        private bool CheckIf3DObjectIsVisible(Renderer renderer)
        {
            // isVisible is true when any camera renders the object, which in the editor includes
            // the scene view.
            return renderer.isVisible;
        }

        /// <summary>
        /// The element is visible when at least one of its four corners lands inside the screen, so
        /// a partly off-screen element still counts. An element larger than the screen, with every
        /// corner outside, counts as not visible.
        /// </summary>
        private bool CheckIfUIElementIsVisible(RectTransform rectTransform, Rect screenRect)
        {
            var worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);

            // A parent Canvas must exist, because canvas.worldCamera is read without a null check.
            Canvas canvas = rectTransform.GetComponentInParent<Canvas>();
            Camera cameraToUse = canvas.worldCamera;

            foreach (Vector3 worldCorner in worldCorners)
            {
                // In ScreenSpaceOverlay mode the world corners are already screen pixels, so no
                // camera projection is applied.
                Vector3 screenCoordinate = canvas.renderMode != RenderMode.ScreenSpaceOverlay ? cameraToUse.WorldToScreenPoint(worldCorner) : worldCorner;

                if (screenRect.Contains(screenCoordinate))
                {
                    return true;
                }
            }

            return false;
        }

        private int[] GetScreenPosition(GameObject gameObject)
        {
            Vector2? screenPosition = ScreenPositioningUtil.FindScreenPosition(gameObject);
            if (!screenPosition.HasValue)
            {
                return null;
            }

            // The casts truncate toward zero, so 120.9 becomes 120.
            int x = (int) screenPosition.Value.x;
            int y = (int) screenPosition.Value.y;
            return new int[] {x, y};
        }

        /// <summary>
        /// With no member names the result is an empty dictionary. Members whose value is null, or
        /// that are not found, are left out, and the component is looked up again for each name.
        /// </summary>
        private Dictionary<string, string> ReadMembers(string[] memberNames, GameObject gameObject, string componentName)
        {
            if (memberNames == null)
            {
                return new Dictionary<string, string>();
            }

            var parameters = new Dictionary<string, string>();
            foreach (string memberName in memberNames)
            {
                object value = _propertyGetter.GetComponentMemberValue(gameObject, componentName, memberName);
                if (value == null)
                {
                    continue;
                }

                // A member holding a UI Text reference is reported by its displayed string instead
                // of the component's ToString. Only the exact Text type matches, so subclasses
                // fall through to the later branches.
                if (value.GetType() == typeof(Text))
                {
                    parameters[memberName] = ((Text) value).text;
                    continue;
                }

                // Collections such as arrays and lists are flattened by ReadCollectionParam; every
                // other value uses ToString.
                if (value is ICollection)
                {
                    parameters[memberName] = ReadCollectionParam(value);
                }
                else
                {
                    parameters[memberName] = value.ToString();
                }
            }

            return parameters;
        }

        /// <summary>
        /// Joins items with commas and no spaces, so {1, 2, 3} becomes "1,2,3". A null item adds
        /// nothing between its commas, and an empty collection gives an empty string.
        /// </summary>
        private string ReadCollectionParam(object param)
        {
            string output = string.Empty;
            var collection = (ICollection)param;
            int count = 0;
            foreach (object item in collection)
            {
                output += item;

                if (++count < collection.Count)
                {
                    output += ",";
                }
            }

            return output;
        }

        #region Queries

        /// <summary>
        /// An unregistered handler name returns no results rather than an error.
        /// </summary>
        private ExtendedQueryResult[] QueryExtended(string query)
        {
            if (!_extendedQueryHandlers.ContainsKey(query))
            {
                return new ExtendedQueryResult[0];
            }
            else
            {
                ExtendedQueryHandler handler = _extendedQueryHandlers[query];
                return handler.GetResults();
            }

        }

        /// <summary>
        /// Each call creates a fresh TargetedQuery, so no result state carries over between
        /// queries.
        /// </summary>
        private ExtendedQueryResult[] QueryTargetedByType(string type, string[][] extraDataRequests)
        {
            TargetedQuery query = new TargetedQuery();

            List<ExtraDataRequest> requests = this.StringArrayToExtraDataRequest(extraDataRequests);

            return query.GetResultsForMultipleObjectsByType(type, requests);
        }

        private ExtendedQueryResult[] QueryTargetedByName(string name, string[][] extraDataRequests)
        {
            TargetedQuery query = new TargetedQuery();

            return query.GetResultsForMultipleObjectsByName(name, this.StringArrayToExtraDataRequest(extraDataRequests));
        }
        /// <summary>
        /// A new ByGuidQuery per call keeps each ID query's results separate.
        /// </summary>
        private ExtendedQueryResult[] QueryTargetedGUID(string name)
        {
            ByGuidQuery query = new ByGuidQuery();

            return query.GetResultsForMultipleObjectsByGuid(name);
        }

        /// <summary>
        /// Converts each inner array by its length. Four items become title, path, component type
        /// and member. Two items become title and path, which TargetedQuery treats as a text
        /// request. Arrays of any other length are skipped. For example, ["Score","Panel/Label"]
        /// reads the Text under child Panel/Label into the key "Score".
        /// </summary>
        private List<ExtraDataRequest> StringArrayToExtraDataRequest(string[][] extraDataRequests)
        {
            List<ExtraDataRequest> requests = new List<ExtraDataRequest>();
            foreach (string[] request in extraDataRequests)
            {
                if (request.Length == 4)
                {
                    requests.Add(new ExtraDataRequest(request[0], request[1], request[2], request[3]));
                }
                else if (request.Length == 2)
                {
                    requests.Add(new ExtraDataRequest(request[0], request[1]));
                }
            }

            return requests;
        }

        /// <summary>
        /// Type.GetType needs an assembly-qualified name for types outside the calling assembly and
        /// mscorlib. Any exception from the search or the array cast is caught and reported as a
        /// logged error with an empty result.
        /// </summary>
        private GameObject[] QueryObjectsByType(string query)
        {
            Type type = Type.GetType(query);
            if (type == null)
            {
                Debug.LogError("Error when quering for objects of type: " + query + " type class could not be found");
                return new GameObject[0];
            }

            MonoBehaviour[] results = null;
            try
            {
                results = (MonoBehaviour[])UnityEngine.Object.FindObjectsOfType(type);
            }
            catch
            {
                results = null;
            }

            if (results == null)
            {
                Debug.LogError("Error when quering for objects of type: " + query + " null result array");
                return new GameObject[0];
            }

            var goResults = new GameObject[results.Length];
            for (int i = 0; i < goResults.Length; i++)
            {
                goResults[i] = results[i].gameObject;
            }

            return goResults;
        }

        /// <summary>
        /// Returns only active objects; Unity throws for a tag that is not defined in the project.
        /// </summary>
        private GameObject[] QueryObjectsByTag(string query)
        {
            return GameObject.FindGameObjectsWithTag(query);
        }

        /// <summary>
        /// GameObject.Find returns at most one active object, so this query gives zero or one
        /// result even when several objects share the name. A "/" in the query is read as a
        /// hierarchy path.
        /// </summary>
        private GameObject[] QueryObjectsByName(string query)
        {
            GameObject found = GameObject.Find(query);
            return found == null ? new GameObject[0] : new GameObject[] { found };
        }

        /// <summary>
        /// The single result has only Logs set; every other field keeps its default, so Members is
        /// null.
        /// </summary>
        private QueryResult[] GetQueryLogResults()
        {
            string logs = _log.GetLogs();
            QueryResult result = new QueryResult()
            {
                Logs = logs
            };

            var results = new[] { result };
            return results;
        }
        #endregion
    }
}
