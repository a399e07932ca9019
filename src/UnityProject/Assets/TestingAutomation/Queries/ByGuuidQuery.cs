/*
 * Finds every scene object whose AutomationTestObject ID matches a given string, ignoring case,
 * and wraps each in an ExtendedQueryResult carrying text details.
 * GetResultsForMultipleObjectsByGuid drives the flow: the ID lookup first, then one GetExtraData
 * pass per object. _results and _extraData are instance state reused across calls. Each query
 * clears the list and starts a fresh dictionary per object, so concurrent calls on one instance
 * would mix their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MideRel.Extensions;

using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;
using UnityEngine.UI;

public class ByGuidQuery : ByGuidQueryHandler
{
    private const BindingFlags BINDING_FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private const string UNITYTEXT_TEXT_MEMBER = "m_Text";
    private const string EXSPRITEFONT_TEXT_MEMBER = "text_";
    private const string TEXTMESHPROUGUI_TEXT_MEMBER = "m_text";

    private Dictionary<string, string> _extraData;
    private readonly List<ExtendedQueryResult> _results;

    public ByGuidQuery()
    {
        _results = new List<ExtendedQueryResult>();
    }

    /// <summary>
    /// With no matching object the result is an empty array.
    /// </summary>
    public override ExtendedQueryResult[] GetResultsForMultipleObjectsByGuid(string guid)
    {
        GameObject[] baseObjects = GetGameObjectsByGUID(guid);
        if (baseObjects == null)
        {
            return new ExtendedQueryResult[0];
        }

        ExtendedQueryResult[] extraDataForMultipleSources = GetExtraDataFromMultipleSources(baseObjects);
        return extraDataForMultipleSources;
    }

    public override string Name
    {
        get
        {
            return "ByGuid";
        }
    }

    private GameObject[] GetGameObjectsByGUID(string guid)
    {
        // FindObjectsOfType returns only active objects by default, so inactive ones are never
        // matched. Each obj.ID must be non-null, or the Equals call throws.
        AutomationTestObject[] objects = FindObjectsOfType<AutomationTestObject>();

        List<GameObject> foundGameobjects = new List<GameObject>();

        foreach(AutomationTestObject obj in objects)
        {
            if (obj.ID.Equals(guid, StringComparison.OrdinalIgnoreCase))
            {
                foundGameobjects.Add(obj.gameObject);
            }
        }
        
        GameObject[] results = foundGameobjects.ToArray();

        return results;
    }

    private ExtendedQueryResult[] GetExtraDataFromMultipleSources(GameObject[] targetedGameObjects)
    {
        // Clearing first keeps results from an earlier call out of this one.
        _results.Clear();
        foreach (GameObject baseGameObject in targetedGameObjects)
        {
            GetExtraData(baseGameObject);
        }

        return _results.ToArray();
    }

    private void GetExtraData(GameObject targetedGameObject)
    {
        // A new dictionary per object is needed because each ExtendedQueryResult keeps a reference
        // to the dictionary it is given; reusing one would make all results share the same
        // entries.
        _extraData = new Dictionary<string, string>();

        this.HandleText(targetedGameObject);

        _results.Add(new ExtendedQueryResult(targetedGameObject, _extraData));
    }

    #region " GENERAL HELPER METHODS "

    private void HandleText(GameObject targetedGameObject)
    {
        this.HandleUnityText(targetedGameObject);
        this.HandleExSpriteFontText(targetedGameObject);
        this.HandleTextMeshPro(targetedGameObject);
    }

    /// <summary>
    /// Reads a UI Text on the object itself and adds "Text", "TextIsActive" ("True" or "False") and
    /// "TextAlpha" (for example "0.5", formatted in the current culture). Without a Text component
    /// nothing is added.
    /// </summary>
    private void HandleUnityText(GameObject targetedGameObject)
    {
        Text unityText = targetedGameObject.gameObject.GetComponent<Text>();
        if (unityText == null)
        {
            return;
        }

        string text = unityText.text;

        this.AddExtraData("Text", text);

        bool activeStatus = unityText.isActiveAndEnabled;
        this.AddExtraData("TextIsActive", activeStatus.ToString());

        float textAlpha = unityText.color.a;
        this.AddExtraData("TextAlpha", textAlpha.ToString());
    }

    private void HandleExSpriteFontText(GameObject targetedGameObject)
    {
    }

    private void HandleTextMeshPro(GameObject targetedGameObject)
    {

    }

    private void AddExtraData(string title, string value)
    {
        // Pairs rejected by the IsNullOrEmpty check are dropped; a repeated title overwrites the
        // earlier value.
        if (title.IsNullOrEmpty() || value.IsNullOrEmpty())
        {
            return;
        }

        _extraData[title] = value;
    }

    #endregion
}
