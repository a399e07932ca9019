/*
 * Serializable data that pairs a resource prize with a byte avatar type, plus a wrapper that holds
 * an array of such prizes.
 */
using BoardKings.Economy;
using BoardKings.Gatcha.Signals;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace BoardKings.Gatcha
{
    [System.Serializable]
    public class VendingMachineCompletionPrize
    {
        public BKResource Prize
        {
            get;
            set;
        }

        public Byte AvatarType
        {
            get;
            set;
        }

    }

    [System.Serializable]
    public class VendingMachineCompletionPrizes
    {
        public VendingMachineCompletionPrize[] Prizes { get; set; }
    }
}
