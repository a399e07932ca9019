/*
 * Finds base objects by component type or by exact name. For each object it runs every
 * ExtraDataRequest, reading a field from a component on the object or on a child path, and stores
 * the string under the request's title. A request without a component type or member reads a UI
 * Text's text. Results and the per-object dictionary live in instance fields that each call
 * resets, so an instance serves one query at a time; QueryEngine creates a new one per query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MideRel.Extensions;
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

using UnityEngine.UI;

public class TargetedQuery : TargetedQueryHandler
{
    private const BindingFlags BINDING_FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private const string UNITYTEXT_TEXT_MEMBER = "m_Text";
    private const string EXSPRITEFONT_TEXT_MEMBER = "text_";
    private const string TEXTMESHPROUGUI_TEXT_MEMBER = "m_text";

    private Dictionary<string, string> _extraData;
    private readonly List<ExtendedQueryResult> _results;

    public TargetedQuery()
    {
        _results = new List<ExtendedQueryResult>();
    }

    /// <summary>
    /// A type name that resolves in no loaded assembly gives an empty array.
    /// </summary>
    public override ExtendedQueryResult[] GetResultsForMultipleObjectsByType(string baseGameObjectsType, List<ExtraDataRequest> extraDataRequestsd)
    {
        GameObject[] baseObjects = GetBaseObjectsByType(baseGameObjectsType);
        if (baseObjects == null)
        {
            return new ExtendedQueryResult[0];
        }

        return GetExtraDataFromMultipleSources(baseObjects, extraDataRequestsd);
    }

    /// <summary>
    /// The name must match exactly, including case, and inactive objects are not searched.
    /// </summary>
    public override ExtendedQueryResult[] GetResultsForMultipleObjectsByName(string baseGameObjectsName, List<ExtraDataRequest> extraDataRequestsd)
    {
        GameObject[] baseObjects = GetBaseObjectsByName(baseGameObjectsName);
        if (baseObjects == null ||baseObjects.Length==0)
        {
            return new ExtendedQueryResult[0];
        }

        return GetExtraDataFromMultipleSources(baseObjects, extraDataRequestsd);
    }

    private ExtendedQueryResult[] GetExtraDataFromMultipleSources(GameObject[] baseGameObjects, List<ExtraDataRequest> extraDataRequests)
    {
        _results.Clear();
        foreach (GameObject baseGameObject in baseGameObjects)
        {
            GetExtraData(baseGameObject, extraDataRequests);
        }

        return _results.ToArray();
    }

    private void GetExtraData(GameObject baseGameObject, List<ExtraDataRequest> extraDataRequests)
    {
        // Fresh dictionary per object, since each ExtendedQueryResult keeps the reference it
        // receives.
        _extraData = new Dictionary<string, string>();
        foreach (ExtraDataRequest request in extraDataRequests)
        {
            this.HandleRequest(baseGameObject, request);
        }

        _results.Add(new ExtendedQueryResult(baseGameObject.gameObject, _extraData));
    }

    #region General requests handling

    private void HandleRequest(GameObject baseGameObject, ExtraDataRequest request)
    {
        // Either field being null sends the request down the text path. So a two-string request
        // such as ["Score","Panel/Label"] reads the Text at Panel/Label.
        if (request.ComponentTypeFullName == null || request.Member == null)
        {
            HandleRequestForText(baseGameObject, request);
            return;
        }

        this.HandleGeneralRequest(baseGameObject, request);
    }

    private void HandleGeneralRequest(GameObject baseGameObject, ExtraDataRequest request)
    {
        // A path that does not resolve gives a null object. The title is then still added, with a
        // null value.
        GameObject targetGameObject = FindInHierarchy(baseGameObject, request.GameObjectPath);
        Type targetComponentType = this.GettargetComponentType(request);
        string targetMember = request.Member;

        string memberValue = GetMemberValue(targetGameObject, targetComponentType, targetMember);

        this.AddExtraData(request.Title, memberValue);
    }

    #endregion

    #region specific request handling

    private void HandleRequestForText(GameObject baseGameObject, ExtraDataRequest request)
    {
        GameObject targetGameObject = FindInHierarchy(baseGameObject, request.GameObjectPath);

        // Reads the non-public "m_Text" field of UI Text rather than its text property.
        string text = GetMemberValue(targetGameObject, typeof(UnityEngine.UI.Text), UNITYTEXT_TEXT_MEMBER);

        this.AddExtraData(request.Title, text);
    }

    #endregion

    #region Helper Methods

    private Type GettargetComponentType(ExtraDataRequest request)
    {
        // ComponentTypeFullName is non-null here, because HandleRequest routes null types to the
        // text path. "UnityEngine.UI.Text" is mapped directly because that type lives in its own
        // assembly, which a plain full name passed to Type.GetType does not search. Other
        // component types need an assembly-qualified name unless they are in this assembly.
        Type targetComponentType = Type.GetType(request.ComponentTypeFullName);
        if (request.ComponentTypeFullName.Equals("UnityEngine.UI.Text"))
        {
            targetComponentType = typeof(UnityEngine.UI.Text);
        }

        return targetComponentType;
    }

    private GameObject FindInHierarchy(GameObject baseGameObject, string path)
    {
        if (path.IsNullOrEmpty())
        {
            return baseGameObject;
        }

        // Transform.Find takes a "/"-separated path relative to this object, for example
        // "Panel/Label", and can return inactive children. GetMemberValue then turns an inactive
        // child into null.
        Transform child = baseGameObject.transform.Find(path);
        return (child == null) ? null : child.gameObject;
    }

    private string GetMemberValue(GameObject gameObject, Type componentType, string member)
    {
        // Inactive objects (own flag only), unresolved types and missing components all give null.
        // Only fields are read, so a property name also gives null. The lookup uses componentType
        // rather than the component's runtime type, so a field declared only in a subclass is not
        // found.
        if (gameObject == null || !gameObject.activeSelf || componentType == null)
        {
            return null;
        }

        Component component = gameObject.GetComponent(componentType);
        if (component == null)
        {
            return null;
        }

        FieldInfo field = componentType.GetField(member, BINDING_FLAGS);
        object value = (field == null) ? null : field.GetValue(component);

        return (value != null) ? value.ToString() : null;
    }

    private void AddExtraData(string title, string value)
    {
        // Null values are stored as they are, and a later request with the same title overwrites
        // the earlier one.
        _extraData[title] = value;
    }

    #endregion

    private GameObject[] GetBaseObjectsByType(string name)
    {
        List<GameObject> gameObjects = new List<GameObject>();
        // Falls back to every loaded assembly, searched by full name, so types such as
        // "UnityEngine.UI.Text" resolve without assembly qualification; the first assembly
        // containing the type wins.
        Type type = Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        if (type == null)
        {
            return gameObjects.ToArray();
        }

        // Components map to their GameObject. Two matching components on one object therefore add
        // that object twice.
        UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(type);
        foreach (UnityEngine.Object obj in objects)
        {
            Component component = obj as Component;
            if (component != null)
            {
                gameObjects.Add(component.gameObject);
            }
            else if (obj is GameObject)
            {
                gameObjects.Add((GameObject)obj);
            }
        }

        return gameObjects.ToArray();
    }

    private GameObject[] GetBaseObjectsByName(string name)
    {
        // Scans every active GameObject in the scene, so the cost grows with scene size.
        GameObject[] allObjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
        List<GameObject> gameObjects = new List<GameObject>();
        foreach (GameObject gameObject in allObjects)
        {
            if (gameObject.gameObject.name == name)
            {
                gameObjects.Add(gameObject);
            }
        }
        return gameObjects.ToArray();
    }

    /// <summary>
    /// The same name is reported whether the query ran by name or by type.
    /// </summary>
    public override string Name
    {
        get
        {
            return "TargetedByName";
        }
    }
}
