/*
 * Pairs a friend record with its invite selection flag.
 */
using GangSDKUnity;
using UnityEngine;

public class XPGangFriendBean
{
    public GangFriendBean bean;
    public bool isSelected;
}
