/*
 * Exercises Json.NET polymorphic round-tripping of news items: a list of BaseNewsItem subclasses
 * is serialized with type names, logged, and read back through a binder that resolves types by
 * their bare name. Update separately looks up one news item type by name when T is pressed.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Player;
using DataObjects.Player.Data.News;
using BoardKings.Mingleboard.Data;
using Newtonsoft.Json;
using UnityEngine;

public class JsonTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Type.GetType with a name lacking namespace and assembly only resolves a type
            // declared without a namespace in the calling assembly or mscorlib; otherwise it
            // yields null.
            var obj = Type.GetType("PiggyBankStealNewsItem");
        }
    }

    private void CreateSerializerTest()
    {
        //create mock object:
        var player = new BasePlayer { Name = "Alex", FacebookId = "ljkhcsbhdcvjhuabvjhkbasdv", Score = 156 };
        var player1 = new BasePlayer { Name = "ADude", FacebookId = "3278ghf8u5234hgfvp80fv75", Score = 756 };
        var player2 = new BasePlayer { Name = "BDude", FacebookId = "hf47832n b7ync4 2hc79824ybntr", Score = 13758 };
        var items = new List<BaseNewsItem>
        {
            new DamageDestroyNewsItem(player, 15, BuildingDamageType.Damage),
            new OccupyBuildingNewsItem(player1, 13),
            new PiggyBankStealNewsItem(player2, new BKResource { Keys = 12 }), 
        };


        //Serialize
        var settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };
        // TypeNameHandling.Auto writes a $type property for each element whose runtime type
        // differs from the declared BaseNewsItem, which is what lets deserialization rebuild the
        // subclasses.
        var serialized = JsonConvert.SerializeObject(items, Formatting.Indented, settings);

        Debug.Log(serialized);

        //Deserialize
        var newItems = JsonConvert.DeserializeObject<List<BaseNewsItem>>(serialized,
                               new JsonSerializerSettings
                               {
                                   TypeNameHandling = TypeNameHandling.Auto,
                                   Binder = new binder(true)
                               });



    }

    private class binder : System.Runtime.Serialization.SerializationBinder
    {
        private readonly bool _ignoreNamespace;

        public binder(bool ignoreNamespace)
        {
            _ignoreNamespace = ignoreNamespace;
        }

        /// <summary>
        /// When asked, strips everything up to the last dot, e.g. "A.B.PiggyBankStealNewsItem"
        /// becomes "PiggyBankStealNewsItem", then resolves it with Type.GetType; assemblyName is
        /// ignored, and an unresolved name returns null.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (_ignoreNamespace)
            {
                int lastIndex = typeName.LastIndexOf(".");
                if (lastIndex != -1)
                {
                    typeName = typeName.Substring(lastIndex + 1);
                }
            }
            return Type.GetType(typeName);
        }
    }
}
