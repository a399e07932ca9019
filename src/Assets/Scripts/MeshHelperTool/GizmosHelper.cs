/*
 * Holds string constants naming markers such as card, coin, train, mayor and dice. Nothing in this
 * class reads them, so each value only matters where other code compares against it.
 */
using UnityEngine;

public class GizmosHelper
{
    public const string Card = "Card";
    public const string Coin = "Coin";
    public const string Landmark = "Landmark";
    public const string Police = "Police";
    public const string Steal = "Steal";
    public const string Townhall = "Townhall";
    public const string Train = "Train";
    /// <summary>
    /// The identifier is singular but its value is the plural "NoConnections".
    /// </summary>
    public const string NoConnection = "NoConnections";
    public const string CardPile = "CardPile";
    public const string TrainLocation = "TrainLocation";
    public const string MayorAnchor = "Mayor";
    public const string TownhallDoorsLocation = "TownhallDoor";
    public const string DiceLandAnchor = "Dice";
    public const string BigBerthaAnchor = "BigBertha";
    public const string PoliceChief = "PoliceChief";
    public const string PiggybankBunny = "PiggybankBunny";
    public const string TrainConductor = "TrainConductor";
    public const string EnemyProgress = "EnemyProgress";
}
