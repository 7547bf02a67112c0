/*
 * Pans and zooms the orthographic camera with 0.3-second DOTween animations. It also holds the
 * static bCameraIsON flag that the click handlers check before they act.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 卡卡颂的相机：移到图块、放大与还原
/// </summary>
public class CCS_CameraController : MonoBehaviour
{
    public static bool bCameraIsON = true;
    private const float ZoomInSize = 3f;
    /// <summary>
    /// Awake replaces this with the camera's own size, so ZoomOutTile goes back to the zoom the
    /// scene started with. The value 5 is kept only when no Camera is attached.
    /// </summary>
    private float normalSize = 5f;

    void Awake()
    {
        bCameraIsON = true;
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            normalSize = cam.orthographicSize;
        }
    }

    public void MoveToTile(CCS_TileController tc)
    {
        Vector3 pos = tc.transform.position;
        // Only x and y follow the tile; the camera keeps its own z.
        transform.DOMove(new Vector3(pos.x, pos.y, transform.position.z), 0.3f);
    }

    public void ZoomInTile(CCS_TileController tc)
    {
        MoveToTile(tc);
        SetSize(ZoomInSize);
    }

    public void ZoomOutTile()
    {
        SetSize(normalSize);
    }

    private void SetSize(float size)
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            DOTween.To(() => cam.orthographicSize, v => cam.orthographicSize = v, size, 0.3f);
        }
    }
}
