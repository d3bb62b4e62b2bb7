/*
 * Reward page for a sweep. On init it looks up the experience and money reward for the player's
 * current node level and animates both with delays of 0.4 and 0.6. It then credits them and saves
 * the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageMopResult : Page
{
    public Button ConfirmBtn;
    public ResultShower stageExp;
    public ResultShower stageMoney;

    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.MopResult;
        }
    }

    protected override void InitMe()
    {
        base.InitMe();
        int expReward, moneyReward;
        DataTransfer.ODB.GetStageReward(PlayerInfo.Me.PosNode.LevelID, out expReward, out moneyReward);

        StartCoroutine(stageExp.ShowMe(expReward, 0.4f));
        StartCoroutine(stageMoney.ShowMe(moneyReward, 0.6f));
        PlayerInfo.Me.NowCharaGainExp(expReward);
        PlayerInfo.Me.Money += moneyReward;
        PlayerInfo.Me.livenessList[5]++;
        // Only the first completion raises livenessList[0] by 20, because the counter equals 1
        // just once.
        if (PlayerInfo.Me.livenessList[5] == 1)
        {
            PlayerInfo.Me.livenessList[0] += 20;
        }
        PlayerInfo.Me.SavePlayer();
    }
}
