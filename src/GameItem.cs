/*
 * Fills one statistics row from a UserGameData: name, level, score, win rate, power and icon.
 * Refresh keeps the data and index on the component and looks up each text child by name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人页对局统计列表项：游戏名、等级、积分、胜率、战力
/// </summary>
public class GameItem : MonoBehaviour
{
    public int index;
    public UserGameData data;

    public void Refresh(UserGameData data, int index)
    {
        this.data = data;
        this.index = index;
        transform.Find("TextName").GetComponent<Text>().text = data.gamename;
        transform.Find("TextLevel").GetComponent<Text>().text = "Lv." + data.level;
        transform.Find("TextScore").GetComponent<Text>().text = data.score.ToString();
        // Integer percentage that truncates, e.g. 7 wins of 9 bouts gives 77; zero bouts gives 0
        // and avoids dividing by zero.
        int rate = data.totalbout > 0 ? data.winbout * 100 / data.totalbout : 0;
        transform.Find("TextWinRate").GetComponent<Text>().text = string.Format("{0}胜/{1}局 {2}%", data.winbout, data.totalbout, rate);
        transform.Find("TextPower").GetComponent<Text>().text = "战力:" + data.standings;
        Transform icon = transform.Find("ImageIcon");
        AsyncImageDownload download = GetComponent<AsyncImageDownload>();
        // The icon loads only when both the child image and the downloader exist.
        if (icon != null && download != null)
        {
            download.SetAsyncImage(data.gameiconurl, icon.GetComponent<Image>());
        }
    }
}
