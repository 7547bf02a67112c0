using UnityEngine;

/// <summary>
/// iPhone X 刘海屏相关的适配
/// </summary>
public class LoginFitScreen
{

    public static void FitiPhoneX(Transform transform)
    {
        //上面严布局
        Transform tempTransfrom = transform.Find("UIRoot/MainPanel/UpPanel");
        tempTransfrom.GetComponent<RectTransform>().offsetMin = new Vector2(0,138);
        //下面栏布局
        Transform tempTransfrom1= transform.Find("UIRoot/MainPanel/BottomPanel");
        tempTransfrom1.GetComponent<RectTransform>().sizeDelta=new Vector2(0,138);


        Transform tempUptransfrom= transform.Find("UIRoot/MainPanel/UpPanel/Encyclopedia");
        Transform transform4444= tempUptransfrom.Find("NavigationBar");
        transform4444.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform transform7777 = tempUptransfrom.Find("SearchImage");
        transform7777.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 390);
        Transform transform8888 = tempUptransfrom.Find("ScrollRect");
        transform8888.GetComponent<RectTransform>().offsetMax = new Vector2(transform8888.GetComponent<RectTransform>().offsetMax.x, -538);
        transform8888.GetComponent<RectTransform>().offsetMin = new Vector2(transform8888.GetComponent<RectTransform>().offsetMin.x, -219);

        Transform transform222= transform.Find("UIRoot/MainPanel/UpPanel/Info");
        Transform transform333 = transform222.Find("NavigationBar");
        transform333.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform transform4444444 = transform222.Find("ScrollRect");
        transform4444444.GetComponent<RectTransform>().offsetMax = new Vector2(transform4444444.GetComponent<RectTransform>().offsetMax.x, -158);
        transform4444444.GetComponent<RectTransform>().offsetMin = new Vector2(transform4444444.GetComponent<RectTransform>().offsetMin.x, -20);
        //天下会页面适配小刘海
        Transform transformF = transform.Find("UIRoot/MainPanel/UpPanel/Fight");
        Transform transformF333 = transformF.Find("NavigationBar");
        transformF333.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform transformF7777 = transformF.Find("SearchImage");
        transformF7777.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 390);
        Transform transformF8888 = transformF.Find("ScrollRect");
        transformF8888.GetComponent<RectTransform>().offsetMax = new Vector2(transformF8888.GetComponent<RectTransform>().offsetMax.x, -452);
        transformF8888.GetComponent<RectTransform>().offsetMin = new Vector2(transformF8888.GetComponent<RectTransform>().offsetMin.x, -189);

        //登录页面适配小刘海
        Transform transformLg = transform.Find("UIRoot/ReUseUI/Login");
        Transform transformLg4444 = transformLg.Find("NavigationBar");
        transformLg4444.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
       
        Transform transformLg8888 = transformLg.Find("LoginPanel");
        transformLg8888.GetComponent<RectTransform>().offsetMax = new Vector2(transformLg8888.GetComponent<RectTransform>().offsetMax.x, -158);
        
    }

}
