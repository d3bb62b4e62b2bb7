/*
 * Revive prompt. Revive spends 10 diamonds to close the page and revive the player, or shows a red
 * shortage notice at the Yes button when diamonds are short. EndGame restores normal time scale
 * before ending the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageRevive : Page
{
    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.Village;
        }
    }

    public void Revive()
    {
        int reviveFee = 10;
        if (PlayerInfo.Me.Diamond >= reviveFee)
        {
            PlayerInfo.Me.Diamond -= reviveFee;
            CloseMe();
            StageMgr.Me.RevivePlayer();
            Debug.Log("I am revive.");
        }
        else
        {
            Debug.Log("钻石不足");
            UiMgr.Me.ShowInfo("钻石不足", GD.RedText, this.transform.Find("PausePopup_back/Yes_button").position, 2);
        }
    }

    public void EndGame()
    {
        CloseMe();
        Time.timeScale = 1;

        GameMgr.Me.GameOver(2);
    }
}
