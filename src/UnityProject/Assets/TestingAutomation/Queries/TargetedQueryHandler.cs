/*
 * Abstract contract for targeted queries by type or by name, plus ExtraDataRequest, which
 * describes one value to read: a result key, an optional child path and, when given, a component
 * type and field name.
 */
using System.Collections.Generic;

namespace JaldeLia.TestingAutomation.Queries.Extended
{
    public abstract class TargetedQueryHandler
    {
        public abstract string Name { get; }
        public abstract ExtendedQueryResult[] GetResultsForMultipleObjectsByType(string baseGameObjectsType, List<ExtraDataRequest> extraDataRequestsd);
        public abstract ExtendedQueryResult[] GetResultsForMultipleObjectsByName(string baseGameObjectsName, List<ExtraDataRequest> extraDataRequestsd);
    }
}

public struct ExtraDataRequest
{
    public string Title;
    public string GameObjectPath;
    public string ComponentTypeFullName;
    public string Member;

    /// <summary>
    /// With only title and path the request reads UI Text; supply both component type and member to
    /// read a specific field.
    /// </summary>
    public ExtraDataRequest(string title, string gameObjectPath, string componentTypeFullName = null, string member = null)
    {
        Title = title;
        GameObjectPath = gameObjectPath;
        ComponentTypeFullName = componentTypeFullName;
        Member = member;
    }
}
