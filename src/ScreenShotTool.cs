using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotTool : MonoBehaviour
{
    // The capture the image shows: released when the next capture replaces it, and at destroy.
    Texture2D shot;

    void Start()
    {

    }
    //截图
    public void ScreenShot()
    {
        StartCoroutine(RecordFrame());
        ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/ScreenShot.png", 0);
    }
    IEnumerator RecordFrame()
    {
        // The texture capture must wait for the end of the frame, after rendering has finished.
        yield return new WaitForEndOfFrame();
        var texture = ScreenCapture.CaptureScreenshotAsTexture(1);
        Image image = this.transform.Find("Image").GetComponent<Image>();
        // This takes a 200x200 region at (200,200), so the capture must be at least 400 pixels on
        // each side.
        image.sprite = Sprite.Create(texture, new Rect(200, 200, 200, 200), new Vector2(0.5f, 0.5f));
        Destroy(shot);
        shot = texture;
    }
    void OnDestroy()
    {
        Destroy(shot);
    }
}
