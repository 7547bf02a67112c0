/*
 * Repositions main-panel and login UI for a notched screen by writing fixed RectTransform sizes
 * and offsets under paths relative to the given transform. Every path must exist, because a
 * missing one makes Find return null and the next GetComponent call throw. The method is static
 * and keeps no state, so calling it twice just writes the same values again.
 */
using UnityEngine;

/// <summary>
/// iPhone X 刘海屏相关的适配
/// </summary>
public class LoginFitScreen
{

    /// <summary>
    /// Expects a transform that contains UIRoot as a descendant path.
    /// </summary>
    public static void FitiPhoneX(Transform transform)
    {
        //上面严布局
        Transform upPanel = transform.Find("UIRoot/MainPanel/UpPanel");
        // offsetMin.y of 138 lifts the upper panel's bottom edge 138 units above its anchors, the
        // same 138 given to the bottom bar's sizeDelta below.
        upPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0,138);
        //下面栏布局
        Transform bottomPanel= transform.Find("UIRoot/MainPanel/BottomPanel");
        bottomPanel.GetComponent<RectTransform>().sizeDelta=new Vector2(0,138);


        Transform encyclopedia= transform.Find("UIRoot/MainPanel/UpPanel/Encyclopedia");
        Transform encyclopediaNavigationBar= encyclopedia.Find("NavigationBar");
        encyclopediaNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform encyclopediaSearchImage = encyclopedia.Find("SearchImage");
        encyclopediaSearchImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 390);
        Transform encyclopediaScrollRect = encyclopedia.Find("ScrollRect");
        // Only y components change; each x is read back and kept, so horizontal layout from the
        // scene stays.
        encyclopediaScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(encyclopediaScrollRect.GetComponent<RectTransform>().offsetMax.x, -538);
        encyclopediaScrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(encyclopediaScrollRect.GetComponent<RectTransform>().offsetMin.x, -219);

        Transform info= transform.Find("UIRoot/MainPanel/UpPanel/Info");
        Transform infoNavigationBar = info.Find("NavigationBar");
        infoNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform infoScrollRect = info.Find("ScrollRect");
        // The top offset of -158 matches the 158 navigation bar height set just above.
        infoScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(infoScrollRect.GetComponent<RectTransform>().offsetMax.x, -158);
        infoScrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(infoScrollRect.GetComponent<RectTransform>().offsetMin.x, -20);
        //天下会页面适配小刘海
        Transform fight = transform.Find("UIRoot/MainPanel/UpPanel/Fight");
        Transform fightNavigationBar = fight.Find("NavigationBar");
        fightNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        Transform fightSearchImage = fight.Find("SearchImage");
        fightSearchImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 390);
        Transform fightScrollRect = fight.Find("ScrollRect");
        // Fight reuses the encyclopedia's navigation bar and search image sizes but has its own
        // scroll offsets.
        fightScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(fightScrollRect.GetComponent<RectTransform>().offsetMax.x, -452);
        fightScrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(fightScrollRect.GetComponent<RectTransform>().offsetMin.x, -189);

        //登录页面适配小刘海
        Transform login = transform.Find("UIRoot/ReUseUI/Login");
        Transform loginNavigationBar = login.Find("NavigationBar");
        loginNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
       
        Transform loginPanel = login.Find("LoginPanel");
        // Only the panel's top edge moves, by the same 158 as the login navigation bar.
        loginPanel.GetComponent<RectTransform>().offsetMax = new Vector2(loginPanel.GetComponent<RectTransform>().offsetMax.x, -158);
        
    }

}
