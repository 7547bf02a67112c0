/*
 * Pairs a recent online user with a selection flag, and defines that user's profile fields on top
 * of UserGameData.
 */
using GangSDKUnity;
using System;
using UnityEngine;

public class XPRecentOnlineUserBean
{
    public RecentOnlineUserBean bean;
    public bool isSelected;

}

public class RecentOnlineUserBean : UserGameData
{
    public int gold;//金币
    public int stone;//宝石
    public int meili;//魅力
    public String phonenum;//手机号
    public String iconurl;//头像
    public String nickname;//昵称
}
