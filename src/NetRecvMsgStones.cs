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
        GameObject gameRoot = GameObject.Find("Canvas/Root");
        if (gameRoot == null) {
            return;
        }
        Stones.StonesGame stonesGame = gameRoot.GetComponent<Stones.StonesGame>();
        if (stonesGame == null) {
            return;
        }
        stonesGame.ReceiveMessage(message);
    }

    /// <summary>
    /// Asks the Stones controller to redraw the online player list; does nothing outside the
    /// Stones scene.
    /// </summary>
    public void RecvFlushPlayersStatu()
    {
        GameObject gameRoot = GameObject.Find("Canvas/Root");
        if (gameRoot == null) {
            return;
        }
        Stones.StonesGame stonesGame = gameRoot.GetComponent<Stones.StonesGame>();
        if (stonesGame == null) {
            return;
        }
        stonesGame.RefreshOnlineGamePlayers();
    }
}
