/*
 * Forwards in-game network events to the Bricks game scene. Each method finds the object named
 * Root, takes its GameControl component and hands the event on. It does nothing when either is
 * missing, for example when that scene is not loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using Bricks;

public class NetRecvMsgBricks
{

    public NetRecvMsgBricks()
    {
    }

    public void RecvMessageInGame(string message)
    {
        GameObject gameRoot = GameObject.Find("Root");
        if (gameRoot == null) {
            return;
        }
        Bricks.GameControl gameControl = gameRoot.GetComponent<Bricks.GameControl>();
        if (gameControl == null) {
            return;
        }
        gameControl.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject gameRoot = GameObject.Find("Root");
        if (gameRoot == null) {
            return;
        }
        Bricks.GameControl gameControl = gameRoot.GetComponent<Bricks.GameControl>();
        if (gameControl == null) {
            return;
        }
        gameControl.RefreshOnlineGamePlayers();

    }
}
