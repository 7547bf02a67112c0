/*
 * Supplies network constants; GetClientType always returns client type 3.
 */
using UnityEngine;  
using LitJson;

/*
 * 网络通讯需要的常量和定义
 */ 
public class NetDefine {
	public NetDefine(){}

	/*
	 * 获取当前客户端类别
	 */
	public static int GetClientType() {
		return 3;
	}
}
