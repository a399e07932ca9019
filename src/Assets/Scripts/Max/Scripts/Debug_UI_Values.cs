/*
 * A debug settings panel for the pool. Open reloads the coin, gem, roll and timer rows from
 * Connections.Pool before showing the holder, and Close_N_Save writes every row back before hiding
 * it.
 */
using UnityEngine;
using BoardKings.Population.MaxScripts;
public class Debug_UI_Values : Connected
{
    public Debug_UI_Item_Range Coins, Gems, Rolls;
    public Debug_UI_Item_Timers timers;
    public GameObject holder;

    void Start()
    {
        // The panel starts hidden and is only filled when it is opened.
        Hide();
    }

    public void Open_Close() {
        if (holder.activeSelf) { Hide(); }
        else { Open(); }
    }

    public void Close_N_Save() {
        Read_Values();
        Hide();
    }

    /// <summary>
    /// Clearing the pool goes through the facade and does not touch the rows, which refresh on the
    /// next Open.
    /// </summary>
    public void Clear_Pool() {
		Connections.PopulationApi.Clear_Pool();
    }

    #region internal

    void Open()
    {
        Init();
        Show();
    }

    void Init() {
        Coins.Init(Connections.Pool.ResourcesRanges.Coins);
        Gems.Init(Connections.Pool.ResourcesRanges.Gems);
        Rolls.Init(Connections.Pool.ResourcesRanges.Rolls);
        timers.Init(Connections.Pool.TimerData);
    }

    void Read_Values() {
        Coins.Read_Values();
        Gems.Read_Values();
        Rolls.Read_Values();
        timers.Read_Values();
    }

    void Show()
    {
        holder.SetActive(true);
    }

    void Hide()
    {
        holder.SetActive(false);
    }

    #endregion
}
