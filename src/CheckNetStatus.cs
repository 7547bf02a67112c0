/*
 * Polls reachability of a hard-coded address until one ping succeeds, then calls the caller's
 * callback once. Check resets the shared state, stores the callback and restarts LoopCheckPing.
 * While the state is not PingOK, LoopCheckPing starts a new CheckPingConnect every 2.5 seconds.
 * Each CheckPingConnect waits 2 seconds, then writes its ping's outcome into that same state,
 * which ends the loop on success.
 */
using System.Net.Sockets;
using System.Collections;
using UnityEngine;

public class CheckNetStatus : MonoBehaviour
{
    public delegate void NetConnectedCallback();
    enum PingState 
    {
        PingIng,                //巡回检查中
        CanNotConnectServer,        //Ping不通
        PingOK,                     //已经联通
        PingNone,                   //空起始状态
    };

    private NetConnectedCallback _netConnectedCallback;		//网络联通回调

    PingState m_PingResServerState = PingState.PingNone;

    private Coroutine loopCheckCoroutine;

    public void Check(NetConnectedCallback func)
    {
        m_PingResServerState = PingState.PingNone;

        _netConnectedCallback = func;

        if (loopCheckCoroutine != null)
        {
            // Only the loop coroutine is stopped. Any CheckPingConnect it already started keeps
            // running and may still write the state.
            StopCoroutine(loopCheckCoroutine);
        }
        loopCheckCoroutine = StartCoroutine(LoopCheckPing());
    }

    IEnumerator LoopCheckPing()
    {
        while (m_PingResServerState != PingState.PingOK)
        {
            StartCoroutine(CheckPingConnect());
            yield return new WaitForSeconds(2.5f);
        }
    }

    IEnumerator CheckPingConnect()
    {
        m_PingResServerState = PingState.PingIng;


        string ResServerIP = "220.181.57.216";
        Ping pingResServer = new Ping(ResServerIP);


        yield return new WaitForSeconds(2.0f);
        if (pingResServer != null)
        {
            // A ping that has not finished within the 2-second wait, or that reports no positive
            // round-trip time, counts as a failure.
            if (pingResServer.isDone && pingResServer.time > 0)
            {
                // Only the first success calls back: a later ping still in flight (Check called again within 2 seconds)
                // finds PingOK already set.
                bool first = m_PingResServerState != PingState.PingOK;
                m_PingResServerState = PingState.PingOK;


                if (first && _netConnectedCallback != null)
                {
                    _netConnectedCallback();
                }
            }
            else
            {
                m_PingResServerState = PingState.CanNotConnectServer;
            }
            // The native ping is released whether it succeeded or failed.
            pingResServer.DestroyPing();
        }
    }
}
