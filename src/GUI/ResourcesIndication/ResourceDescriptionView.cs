/*
 * Labels one resource amount. The resource type is set in the inspector and read by callers, and
 * SetAmount writes text that is already formatted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ResourcesIndication
{
    public class ResourceDescriptionView : MonoBehaviour
    {
        [SerializeField] ResourceChangeIndicator.ResourceType _resourceType;
        [SerializeField] Text _resourceAmountField;

        public ResourceChangeIndicator.ResourceType ResourceType
        {
            get { return _resourceType; }
        }

        public void SetAmount(string amountString)
        {
            _resourceAmountField.text = amountString;
        }
    }
}
