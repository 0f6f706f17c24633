/*
 * Shows daily-bonus stickers on the board building, one per day. It waits for the game-ready
 * event, then refreshes on bonus receipt and on soft reset as well as once immediately. While the
 * "Board" building is still in its default state every sticker is hidden; otherwise the first N
 * stickers show the received state, where N is the number of bonuses received. OnDestroy removes
 * all three subscriptions.
 */
using System;
using UnityEngine;

public class DailyBonusBoardBuilding : MonoBehaviour
{
    private const string BUILDING_NAME = "Board";
    
    [Serializable]
    public struct Sticker
    {
        public GameObject state0;
        public GameObject state1;

        
        /// <summary>
        /// Exactly one of the two objects is active: state1 when received, state0 otherwise.
        /// </summary>
        public void SetState(bool recived)
        {
            state0.SetActive(!recived);
            state1.SetActive(recived);
        }

        public void Disable()
        {
            state0.SetActive(false);
            state1.SetActive(false);
        }
    }
    
    [Tooltip("Days")]
    public Sticker[] stickers;

    private void Start()
    {
        // Refreshing waits until the game controller reports it is ready.
        GameController.OnGameReady += OnStart;
    }

    /// <summary>
    /// Subscriptions happen here, after game-ready, since both controllers are used.
    /// </summary>
    private void OnStart()
    {
        MonoSingleton<DailyBonusController>.Instance.onBonusReceived += Refresh;
        MonoSingleton<GameController>.Instance.OnSoftReset += Refresh;
        Refresh();
    }

    public void Refresh()
    {
        var dailyBonusCont = MonoSingleton<DailyBonusController>.Instance;

        // With no recorded bonuses the stickers are left as they are.
        if (dailyBonusCont.index == null || dailyBonusCont.index.Count == 0)
        {
            return;
        }
        
        // With 7 stickers and 3 received days, stickers 0-2 show received and 3-6 show not
        // received.
        int max = stickers.Length, recivedDays = dailyBonusCont.index.Count;

        // Stickers only appear once the board building has left its default state.
        if (!MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BUILDING_NAME).IsDefaultState())
        {
            for (var i = 0; i < max; i++)
            {
                stickers[i].SetState(i < recivedDays);
            }
        }
        else
        {
            for (int i = 0; i < max; i++)
            {
                stickers[i].Disable();
            }
        }
    }

    /// <summary>
    /// HasInstance checks avoid touching singletons that may already be gone during shutdown.
    /// </summary>
    private void OnDestroy()
    {
        GameController.OnGameReady -= OnStart;
        if (MonoSingleton<DailyBonusController>.HasInstance)
        {
            MonoSingleton<DailyBonusController>.Instance.onBonusReceived -= Refresh;
        }

        if (MonoSingleton<GameController>.HasInstance)
        {
            MonoSingleton<GameController>.Instance.OnSoftReset -= Refresh;   
        }
    }
}
