/*
 * Base for UI controllers; CloseUI destroys the controller's game object.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIControllerBase : MonoBehaviour {
    /// <summary>
    /// 关闭当前UI
    /// </summary>
    public void CloseUI()
    {
        Destroy(this.gameObject);
    }
}
