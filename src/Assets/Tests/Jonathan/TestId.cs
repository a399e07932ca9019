using MideRel;
using UnityEngine;
using UnityEngine.UI;

public class TestId : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var text = GetComponent<Text>();
        text.text = JellyUniqueIdentifierUtil.GetUniqueIdentifier();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
