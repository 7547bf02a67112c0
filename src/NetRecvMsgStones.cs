using UnityEngine;

public class NetRecvMsgStones
{

    public NetRecvMsgStones()
    {
    }

    /// <summary>
    /// Forwards the raw message to the Stones controller on "Canvas/Root"; dropped when that
    /// object or component is not in the loaded scene.
    /// </summary>
    public void RecvMsgInGame(string message)
    {
        Stones.StonesGame stonesGame = FindGame();
        if (stonesGame != null) {
            stonesGame.ReceiveMessage(message);
        }
    }

    /// <summary>
    /// Asks the Stones controller to redraw the online player list; does nothing outside the
    /// Stones scene.
    /// </summary>
    public void RecvFlushPlayersStatu()
    {
        Stones.StonesGame stonesGame = FindGame();
        if (stonesGame != null) {
            stonesGame.RefreshOnlineGamePlayers();
        }
    }

    static Stones.StonesGame FindGame()
    {
        GameObject gameRoot = GameObject.Find("Canvas/Root");
        return gameRoot == null ? null : gameRoot.GetComponent<Stones.StonesGame>();
    }
}
