namespace BoardKings.LoginSettings
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Premium exchange chart per server control
    /// </summary>
    [Serializable]
    public class PremiumExchangeChart
    {
        /// <summary>
        /// Gets or sets the nodes
        /// </summary>
        public PremiumExchangeNode[] Nodes { get; set; }

        /// <summary>
        /// Gets the missing gems ratio to fill the player deficit
        /// </summary>
        /// <returns>ratio 0 ~ 100</returns>
        public float GetMissingGemsRatio(long playerKeys, long priceKeys)
        {
            // Error
            if (priceKeys <= 0)
            {
                return 0;
            }

            var resourcesPercentage = (float)playerKeys * 100 / priceKeys;
            resourcesPercentage = Mathf.Clamp(resourcesPercentage, 0, 100);
            var gemRatio = 0f;

            for (var i = 0; i < this.Nodes.Length; ++i)
            {
                var startNode = this.Nodes[i];
                var endNode = this.Nodes[i + 1];

                // Check if this is the range
                if (endNode.Percentage >= resourcesPercentage || i >= Nodes.Length - 2)
                {
                    var ratio = (resourcesPercentage - startNode.Percentage) / (endNode.Percentage - startNode.Percentage);
                    
                    gemRatio = ((endNode.GemRatio - startNode.GemRatio) * ratio) + startNode.GemRatio;
                                   
                    break;
                }      
            }

            return gemRatio;
        }

        /// <summary>
        /// Gets the missing gems to fill the player deficit
        /// </summary>
        /// <param name="playerKeys">The player amount of keys</param>
        /// <param name="priceKeys">The missing keys</param>
        /// <param name="totalGemPrice">The total gem price we need to charge</param>
        /// <returns>The amount of gems we need to charge to complete the payment</returns>
        public int GetMissingGems(long playerKeys, long priceKeys, long totalGemPrice)
        {
            var ratio = this.GetMissingGemsRatio(playerKeys, priceKeys);

            return (int)Math.Ceiling((ratio * totalGemPrice) / 100f);
        }

        /// <summary>
        /// Gets or sets the premium exchange node.
        /// </summary>
        [Serializable]
        public class PremiumExchangeNode
        {
            /// <summary>
            /// The relative remote percentage of the resouces
            /// </summary>
            public float Percentage;

            /// <summary>
            /// The relative gem ratio 
            /// </summary>
            public float GemRatio;
        }
    }
}
