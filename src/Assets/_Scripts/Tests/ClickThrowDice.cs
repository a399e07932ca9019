/*
 * After the base View start, broadcasts the inspector-assigned dice prefab once through the dice
 * prefab changed signal.
 */
using BoardKings.Dice.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

public class ClickThrowDice : View
{
   [SerializeField]
    private GameObject _dicePrefab;

    [Inject]
    public DicePrefabChangedSignal DicePrefabChangedSignal { get; set; }

    protected override void Start()
    {
        base.Start();

        DicePrefabChangedSignal.Dispatch(_dicePrefab);
    }
}
