/*
 * Wraps a native RTMP audio library for publishing and playing streams keyed by URL. publish and
 * play record the caller's delegates in static dictionaries under the stream URL, then start the
 * native call with static relay methods in place of the caller's delegates. When the library
 * reports a state or peak-power change, the relay looks up the URL, forwards the event, and drops
 * the entry once the state reaches Stoped. Starting the same URL again replaces its entry, so only
 * the latest delegates receive events. The extern query and stop methods are exposed directly and
 * do not touch the dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using AOT;

namespace Rtmp
{
    public class RtmpClient
    {
        /// <summary>
        /// Native library name that DllImport resolves for every extern below.
        /// </summary>
        const string LIBRARY_NAME = "rtmp_audio";

        /// <summary>
        /// Native start of a publish; it receives the static relay methods, not the caller's
        /// delegates.
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern void rtmpPublish(string publishurl, RtmpPublisherStateChanged publisherStateChanged, RtmpPublisherPeakPowerChanged publisherPeakPowerChanged);

        /// <summary>
        /// Native start of a play; only a state-change relay is passed, since playing has no
        /// peak-power event.
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern void rtmpPlay(string playurl, RtmpPlayerStateChanged playerStateChanged);

        /// <summary>
        /// 是否有rtmp 流正在推流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool hasURLStringPublishing();
        /// <summary>
        /// 指定rtmp 流是否正在推流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool isURLStringPublishing(string publishurl);
        /// <summary>
        /// 停止指定的推流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stopPublishWithURLString(string publishurl);
        /// <summary>
        /// 停掉所有推流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stopAllPublish();

        /// <summary>
        /// 是否有rtmp 流正在拉流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool hasURLStringPlaying();
        /// <summary>
        /// 指定rtmp 流是否正在拉流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool isURLStringPlaying(string playurl);
        /// <summary>
        /// 停止指定的拉流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stopPlayWithURLString(string playurl);
        /// <summary>
        /// 停掉所有拉流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stopAllPlay();

        /// <summary>
        /// 停掉所有推拉流
        /// </summary>
        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stopAll();

        /// <summary>
        /// Publishers by URL; an entry lives from publish until its state relay reports Stoped.
        /// </summary>
        static Dictionary<string, Publisher> publishers = new Dictionary<string, Publisher>();

        /// <summary>
        /// Players by URL, kept the same way as publishers until a Stoped state arrives.
        /// </summary>
        static Dictionary<string, Player> players = new Dictionary<string, Player>();

        /// <summary>
        /// One delegate shape serves both the caller's handler and the native relay for publish
        /// state.
        /// </summary>
        public delegate void RtmpPublisherStateChanged(string publishurl, RtmpPublisherState state);
        /// <summary>
        /// Reports the publish stream's peak power as a float for the given URL.
        /// </summary>
        public delegate void RtmpPublisherPeakPowerChanged(string publishurl, float peakPower);
        public delegate void RtmpPlayerStateChanged(string playurl, RtmpPlayerState state);

        /// <summary>
        /// Declared order fixes the underlying values, Stoped = 0 through StopedPermissionDenied =
        /// 4; only Stoped removes the publisher's entry.
        /// </summary>
        public enum RtmpPublisherState
        {
            /// <summary>
            /// 停止推流
            /// </summary>
            Stoped,
            /// <summary>
            /// 准备推流
            /// </summary>
            PreparePublish,
            /// <summary>
            /// 正在推流中
            /// </summary>
            Publishing,
            /// <summary>
            /// 正在停止推流
            /// </summary>
            StopPublishing,
            /// <summary>
            /// 停止推流（权限不允许）
            /// </summary>
            StopedPermissionDenied
        }
        /// <summary>
        /// Declared order gives Stoped = 0 through StopPlaying = 3; only Stoped removes the
        /// player's entry.
        /// </summary>
        public enum RtmpPlayerState
        {
            /// <summary>
            /// 停止拉流
            /// </summary>
            Stoped,
            /// <summary>
            /// 准备拉流
            /// </summary>
            PreparePlay,
            /// <summary>
            /// 正在拉流中
            /// </summary>
            Playing,
            /// <summary>
            /// 正在停止拉流
            /// </summary>
            StopPlaying,
        }

        /// <summary>
        /// 开始推流
        /// </summary>
        /// <param name="publishurl">推流rtmp地址</param>
        /// <param name="publisherStateChanged">推流回调</param>
        public static void publish(string publishurl, RtmpPublisherStateChanged publisherStateChanged, RtmpPublisherPeakPowerChanged publisherPeakPowerChanged)
        {
            // Builds the record the relays use to find this caller's delegates.
            var publisher = new Publisher();
            publisher.publishUrl = publishurl;
            publisher.publisherStateChanged = publisherStateChanged;
            publisher.publisherPeakPowerChanged = publisherPeakPowerChanged;
            // Indexer assignment, so publishing a URL twice overwrites the older record instead of
            // throwing.
            publishers[publishurl] = publisher;
            // The record is stored first so a callback for this URL finds it; callbacks for
            // unregistered URLs are ignored.
            rtmpPublish(publishurl, staticPublisherStateChanged, staticPublisherPeakPowerChanged);
        }

        /// <summary>
        /// 开始拉流
        /// </summary>
        public static void play(string playurl, RtmpPlayerStateChanged playerStateChanged)
        {
            var player = new Player();
            player.playUrl = playurl;
            player.playerStateChanged = playerStateChanged;
            // Same overwrite rule as publish: a repeated URL keeps only the newest delegate.
            players[playurl] = player;
            rtmpPlay(playurl, staticPlayerStateChanged);
        }

        /// <summary>
        /// Relay the native library calls on every publish state change; the attribute lets a
        /// static method serve as a native callback under AOT.
        /// </summary>
        [MonoPInvokeCallback(typeof(RtmpPublisherStateChanged))]
        static void staticPublisherStateChanged(string publishurl, RtmpPublisherState state)
        {
            // Events for URLs not in the dictionary, such as ones already stopped, are dropped.
            if (publishers.ContainsKey(publishurl))
            {
                var publisher = publishers[publishurl];
                if (publisher.publisherStateChanged != null)
                {
                    publisher.publisherStateChanged(publishurl,state);
                }
                // Stoped is final: the caller is told first, then the record is removed, so later
                // events for this URL are ignored; StopedPermissionDenied leaves the record in
                // place.
                if (state == RtmpPublisherState.Stoped)
                {
                    publishers.Remove(publishurl);
                }
            }
        }

        /// <summary>
        /// Relays peak-power readings; unlike the state relay it never removes the record.
        /// </summary>
        [MonoPInvokeCallback(typeof(RtmpPublisherPeakPowerChanged))]
        static void staticPublisherPeakPowerChanged(string publishurl, float peakPower)
        {
            if (publishers.ContainsKey(publishurl))
            {
                var publisher = publishers[publishurl];
                if (publisher.publisherPeakPowerChanged != null)
                {
                    publisher.publisherPeakPowerChanged(publishurl, peakPower);
                }
            }
        }

        /// <summary>
        /// Relay for play state changes, following the same lookup, forward and remove steps as the
        /// publish relay.
        /// </summary>
        [MonoPInvokeCallback(typeof(RtmpPlayerStateChanged))]
        static void staticPlayerStateChanged(string playurl, RtmpPlayerState state)
        {
            if (players.ContainsKey(playurl))
            {
                var player = players[playurl];
                if (player.playerStateChanged != null)
                {
                    player.playerStateChanged(playurl, state);
                }
                if (state == RtmpPlayerState.Stoped)
                {
                    players.Remove(playurl);
                }
            }
        }

        /// <summary>
        /// Per-URL holder for a publish call's delegates; publishUrl repeats the dictionary key.
        /// </summary>
        class Publisher
        {
            internal string publishUrl;
            internal RtmpPublisherStateChanged publisherStateChanged;
            internal RtmpPublisherPeakPowerChanged publisherPeakPowerChanged;
        }

        /// <summary>
        /// Per-URL holder for a play call's state delegate.
        /// </summary>
        class Player
        {
            internal string playUrl;
            internal RtmpPlayerStateChanged playerStateChanged;
        }
    }
}
