/*
 * Animates a player gaining a science. The player's owned sciences are laid out on a panel, the
 * new one fades in beside them, and then all icons fly to the player's avatar, shrinking as they
 * go, before they are destroyed. AnimStart runs as a coroutine on the borrowed MonoBehaviour and
 * paces every step with timed waits, keeping the icons in imageScienceObjects between steps. Slots
 * come from content_self when the player is the local player and from content_oppo otherwise.
 * OnAnimFinish runs at the very end and raises eventAnimFinish only when there is a subscriber.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class Duel_AnimGainScience
{
    // ---------------------------------------------------------
    // Public member variable
    public delegate void EventAnimFinish();
    // Subscribe this event to know 'OnAnimFinish' function is over.
    public EventAnimFinish eventAnimFinish;
    // ---------------------------------------------------------
    // Private member variable
    private MonoBehaviour monoBehaviour;
    private Duel_PlayerInfo playerInfo;
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int newScienceID;
    private GameObject panelGainScienceObject;
    private GameObject[] imageScienceObjects;

    // ---------------------------------------------------------
    // Constructor
    public Duel_AnimGainScience(MonoBehaviour monoBehaviour, int newScienceID, Duel_PanelPlayerInfo panelPlayerInfo, Duel_PlayerInfo playerInfo)
    {
        this.monoBehaviour = monoBehaviour;
        this.newScienceID = newScienceID;
        this.panelPlayerInfo = panelPlayerInfo;
        this.playerInfo = playerInfo;
    }
    // ---------------------------------------------------------
    // Public member function

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    IEnumerator AnimStart()
    {
        // ---------------------------------------------------------

        float move_time = 1f;
        // Replay mode halves the move time. A normal run waits 1 + 1.5 + 1 = 3.5 seconds in total,
        // while a PLAY_VEDIO run waits 0.5 + 1.5 + 0.5 = 2.5 seconds.
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
        {
            move_time = 0.5f;
        }
        GameObject canvas = GameObject.Find("/Canvas");
        panelGainScienceObject = canvas.transform.Find("AnimPanelGainScience").gameObject;
        panelGainScienceObject.SetActive(true);
        int imageScienceTotal = 0;
        // The array is sized by every science with a positive count, including the new one,
        // because the new icon goes into the last slot after this loop.
        foreach (int scienceID in playerInfo.ownScience.Keys)
        {
            if (playerInfo.ownScience[scienceID] > 0)
            {
                imageScienceTotal++;
            }
        }
        imageScienceObjects = new GameObject[imageScienceTotal];
        Transform transStart = panelPlayerInfo.transform.Find("BtnMenu/PlayerInfo/ImageAvatar");

        int index = 0;
        // Example: ownScience {3:1, 5:2, 8:0} with newScienceID 5 gives an array of two. Science 3
        // goes to Pos_1 at index 0, while 5 and 8 are skipped, so index ends at 1 and the new
        // science takes Pos_2 and slot 1.
        foreach (int scienceID in playerInfo.ownScience.Keys)
        {
            if (playerInfo.ownScience[scienceID] == 0)
                continue;
            if (scienceID == newScienceID)
                continue;

            Transform transPos;
            if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
            {
                transPos = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1));
            }
            else
            {
                transPos = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1));
            }

            imageScienceObjects[index] = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Duel/ImageScience"));
            imageScienceObjects[index].GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(scienceID);
            // Icons are parented to the Canvas rather than the panel, so they stay visible when
            // the panel is hidden before the fly-out.
            imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
            imageScienceObjects[index].transform.localScale = new Vector3(1, 1, move_time);
            imageScienceObjects[index].transform.position = transPos.position;

            index++;
        }
        yield return new WaitForSeconds(move_time);

        Transform transNewPos;
        if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
        {
            // index now equals the number of older icons, so the new icon takes the next position
            // after them.
            transNewPos = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1));
        }
        else
        {
            transNewPos = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1));
        }
        imageScienceObjects[index] = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Duel/ImageScience"));
        imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
        imageScienceObjects[index].transform.localScale = new Vector3(1, 1, 1);
        Image imageScience = imageScienceObjects[index].GetComponent<Image>();
        imageScience.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(newScienceID);
        imageScience.transform.position = transNewPos.position;
        // Alpha starts at zero so that DOFade brings the icon in over 1.5 seconds, which matches
        // the wait that follows.
        imageScience.color = new Color(255, 255, 255, 0);
        imageScience.DOFade(1f, 1.5f);
        yield return new WaitForSeconds(1.5f);

        panelGainScienceObject.SetActive(false);
        foreach (GameObject imageScienceObject in imageScienceObjects)
        {
            // Every icon moves in parallel to the avatar in the player's panel while shrinking to
            // 0.4, and all of them are destroyed after the same move time.
            imageScienceObject.transform.DOMove(transStart.position, move_time);
            imageScienceObject.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), move_time);
        }
        yield return new WaitForSeconds(move_time);

        foreach (GameObject imageScienceObject in imageScienceObjects)
        {
            MonoBehaviour.Destroy(imageScienceObject);
        }
        OnAnimFinish();
    }
    public void OnAnimFinish()
    {
        if(eventAnimFinish != null)
        {
            eventAnimFinish();
        }
    }
}
