/*
 * Runs an offline tutorial by calling Duel_Game's OnRecv methods directly with fixed wonders,
 * achievement cards and era 1 cards. step tracks progress: StartGuide sets 0, and confirming the
 * wonder choice moves it to 1 and deals the remaining wonders. Picking an era card moves it to 2,
 * and the next OnStepFinish ends the guide and returns to the Login scene after two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 新手引导：不连接服务器，在本地按步骤演示选择奇观、拿取时代卡牌和建造奇观
/// </summary>
public class Duel_Guide
{
    private static Duel_Guide instance = null;

    private static readonly int[] GUIDE_WONDERS = { 9, 3, 6, 12, 5, 1, 11, 7 };
    private static readonly int[] GUIDE_DEVELOPS = { 401, 404, 406, 408, 410 };
    /// <summary>
    /// Twenty cards, one for each position of the era 1 layout.
    /// </summary>
    private static readonly int[] GUIDE_ERA_CARDS = { 101, 103, 105, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, 123 };

    /// <summary>
    /// -1 when no guide is running; Finish resets it to this.
    /// </summary>
    private int step = -1;

    public static Duel_Guide Instance()
    {
        if (instance == null)
        {
            instance = new Duel_Guide();
        }
        return instance;
    }

    public int GetStep()
    {
        return step;
    }

    public void StartGuide()
    {
        Duel_Game game = Duel_Game.Instance();
        if (game == null)
            return;
        step = 0;
        UserData userData = NetManager.Instance().userData;
        Duel_PlayerInfo self = game.GetSelfPlayerInfo();
        self.playerId = userData.userid;
        self.nickname = userData.nickname;
        self.InitData();
        Duel_PlayerInfo oppo = game.GetOppoPlayerInfo();
        // Gives the robot an id different from the local player's: 0 normally, or -1 when the
        // user's id is 0.
        oppo.playerId = userData.userid == 0 ? -1 : 0;
        oppo.nickname = "机器人";
        oppo.InitData();
        game.panelPlayerSelfInfo.InitPanelInfo();
        game.panelPlayerOpponentInfo.InitPanelInfo();

        Duel_Game.gameScenceFine = true;
        // Starts the wonder selection with the local player's id and all eight guide wonders.
        game.OnRecvInitGameData(self.playerId, GUIDE_WONDERS, GUIDE_DEVELOPS, 0);
        game.panelGameActionHint.Show("新手引导：点击第一张奇观卡查看它的说明，然后点击确认选择它。");
    }

    public void OnStepFinish()
    {
        Duel_Game game = Duel_Game.Instance();
        if (game == null)
            return;
        // Step 1 is not handled here; it advances only through OnSelectEraCard.
        switch (step)
        {
            case 0:
                // 选好奇观：其余的奇观直接分给双方，开始第一时代
                step = 1;
                // Dealt by index: the player gets entries 0, 3, 4 and 7 of GUIDE_WONDERS, and the
                // robot gets the other four.
                int[] selfWonders = { GUIDE_WONDERS[0], GUIDE_WONDERS[3], GUIDE_WONDERS[4], GUIDE_WONDERS[7] };
                int[] oppoWonders = { GUIDE_WONDERS[1], GUIDE_WONDERS[2], GUIDE_WONDERS[5], GUIDE_WONDERS[6] };
                game.GetSelfPlayerInfo().AddWonderCardsInfo(selfWonders);
                game.panelPlayerSelfInfo.AddWondersCard(selfWonders);
                game.GetOppoPlayerInfo().AddWonderCardsInfo(oppoWonders);
                game.panelPlayerOpponentInfo.AddWondersCard(oppoWonders);
                game.panelSelectWonderCard.Dismiss();
                game.OnRecvGameStart(game.GetSelfPlayerInfo().playerId, 1, 0, GUIDE_ERA_CARDS);
                game.StartCoroutine(ShowHint(1.5f, "新手引导：点击最下面一行的一张卡牌，可以花费金币和资源建造它，也可以弃掉它换取金币。"));
                break;
            case 2:
                // 建造奇观后引导结束
                step = 3;
                CommonFunc.ShowMessage("新手引导完成，开始真正的对决吧！");
                game.StartCoroutine(Finish());
                break;
        }
    }

    // 引导中在建造面板选择了建造或弃牌：在本地完成这一步
    public void OnSelectEraCard(int eraCard, int actionType)
    {
        Duel_Game game = Duel_Game.Instance();
        // Acts only at step 1, so selections after the move to 2 are ignored.
        if (step != 1 || game == null)
            return;
        step = 2;
        Duel_AnimationManager.Instance.StartToDelayMessage();
        game.OnRecvSelectedCardComplete(game.GetSelfPlayerInfo().playerId, eraCard, 0, actionType);
        game.StartCoroutine(ShowHint(3f, "新手引导：点击你的奇观卡，可以用一张桌面卡牌作为基石建造奇观。"));
        game.StartSelectedEraCard(game.GetSelfPlayerInfo().playerId);
    }

    private IEnumerator ShowHint(float delay, string text)
    {
        yield return new WaitForSeconds(delay);
        Duel_Game.Instance().panelGameActionHint.Show(text);
    }

    private IEnumerator Finish()
    {
        yield return new WaitForSeconds(2f);
        step = -1;
        // Restores online mode before leaving the scene.
        Duel_Game.runMode = Duel_RunMode.ONLINE;
        SceneManager.LoadScene("Login");
    }
}
