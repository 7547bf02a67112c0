/*
 * Bridges Unity to the running Android activity through JNI. Each static method fetches
 * UnityPlayer.currentActivity, then queries either the activity or its PackageManager, and
 * releases every Java reference through nested using blocks. GetChannel calls a getAppMetaData
 * method on the activity with the key BoardGame_channel. The two app methods use the launch intent
 * for the package as the installed test, and OpenApp also starts that intent.
 */
using System;  
using UnityEngine;  
  
public class AndroidTool: MonoBehaviour
{
    public AndroidTool() {}

	//获取平台标识
	public static String GetChannel()
	{
		using(AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return joActivity.Call<String>("getAppMetaData", "BoardGame_channel");
			}
		}
	}

    /*
     * Unity调用Android方法判断额app是否安装，如果安装了则返回true，否则返回false。
     */
    public static bool Unity_Android_IsInstallApp(String pkgName) {  
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using(AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager"))
				{
					using(AndroidJavaObject intent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
					{
						// A null intent means the package manager found no launchable activity for
						// that package name, so an installed app with no launcher entry also
						// reports false.
						if(intent!=null)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
    }  
	/*
     * Unity调用Android方法启动app，如果app已安装并成功启动则返回true，否则返回false。
     */
    public static bool Unity_Android_OpenApp(String pkgName) {  
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using(AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager"))
				{
					using(AndroidJavaObject intent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
					{
						if(intent!=null){
							// The intent is passed to startActivity inside its using block, before
							// its Java reference is disposed.
							activity.Call("startActivity", intent);
							return true;
						}
					}
				}
			}
		}
		return false;
    }			
}
