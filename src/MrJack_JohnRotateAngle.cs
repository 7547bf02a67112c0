/*
 * Lets a player turn a piece's arrow by clicking one of several angle buttons, then finds which
 * map tiles lie in that direction. A click only sends a room message over the network. The
 * rotation and tile highlighting happen when ReceiveBtnClickMessage or ReceiveResetGameMessage is
 * called. Both receivers unhighlight and empty the exposure list held on
 * MrJack_GameDefaultManager, rotate the arrow, store the angle, rebuild the list through
 * GetJohn_H_WastonExposeList and highlight the result. That list is shared state, and each rebuild
 * relies on it having been emptied first.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MrJack_JohnRotateAngle : MonoBehaviour
{
    /// <summary>
    /// Angle in degrees, used both as the arrow's z rotation and to pick a scan direction;
    /// GetJohn_H_WastonExposeList only acts on 30, 90, 150, 210, 270 and 330, and any other value
    /// leaves the list empty.
    /// </summary>
    public int angle;
    public delegate void JohnChangeAngle();
    /// <summary>
    /// Static, so every instance shares it; it is raised only at the end of ReceiveBtnClickMessage,
    /// after the new list is built and highlighted.
    /// </summary>
    public static event JohnChangeAngle _johnChangeAngle;

    public GameObject John_H_WastonArrow;

    void Start()
    {
        Button mBtn = GetComponent<Button>();
        // Needs a Button on the same GameObject; without one GetComponent gives null and
        // AddListener throws.
        mBtn.onClick.AddListener(AngleBtnClick);
    }

    public void AngleBtnClick()
    {
        // While the mask is shown the click does nothing, and CancelBtnUnable is skipped as well.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }

        // If either manager flag is set, no message is sent, but CancelBtnUnable below still runs.
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf && !MrJack_GameDefaultManager.Instance._gullExchangeRole && !MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            JsonData data = new JsonData();

            data["action"] = "john_H_Waston_rotate";
            // Sends this button's position among its siblings, not the angle value itself.
            data["john_H_Waston_angle_index"] = transform.GetSiblingIndex();

            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
        }
        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
    }

    public void ReceiveBtnClickMessage()
    {
        Debug.Log("ReceiveBtnClickMessage");

        // Undoes the previous highlight before the list is emptied; only alpha differs (0 here,
        // 0.5 when shown), and 182 / 255f is float division, about 0.714.
        foreach (Transform mapUnit in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnitSc = mapUnit.GetComponent<MrJack_MapUnit>();

            Transform mImgTrans = mapUnit.Find("highlight_img");
            if (mImgTrans != null)
            {
                mImgTrans.GetComponent<Image>().color = new Color(1f, 182 / 255f, 182 / 255f, 0);
            }

            Debug.Log(mapUnitSc.mapUnitXYZ);
        }

        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();

        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // Hides this button's parent, the group holding the angle buttons, so the choice closes
        // once applied.
        transform.parent.gameObject.SetActive(false);
        // Moves the arrow's parent to sibling index 8, which changes its draw order among its UI
        // siblings.
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);
        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        // The list was emptied just above, which this call depends on, since it only appends and
        // clears on blockers.
        GetJohn_H_WastonExposeList();

        Debug.Log("GameDefaultManager.Instance._John_H_WastonExposeList count = " + MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Count);

        foreach (Transform mapUnit in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnitSc = mapUnit.GetComponent<MrJack_MapUnit>();
            // Only Street and Well tiles are highlighted; any other kind left in the list stays in
            // it without being shown.
            if (mapUnitSc.mapUnitKind == MapUnitKind.Street || mapUnitSc.mapUnitKind == MapUnitKind.Well)
            {
                Transform mImgTrans = mapUnit.Find("highlight_img");
                if (mImgTrans != null)
                {
                    mImgTrans.GetComponent<Image>().color = new Color(1f, 182 / 255f, 182 / 255f, 0.5f);
                }

                Debug.Log(mapUnitSc.mapUnitXYZ);
            }
        }
        Debug.Log("_johnChangeAngle");
        // An event with no subscribers is null, so invoking it unchecked would throw.
        if (_johnChangeAngle != null)
        {
            _johnChangeAngle();
        }
    }

    /// <summary>
    /// Same sequence as ReceiveBtnClickMessage, except that every tile in the rebuilt list is
    /// highlighted whatever its kind, highlight_img is used without a null check, and no event is
    /// raised.
    /// </summary>
    public void ReceiveResetGameMessage()
    {
        foreach (Transform mapUnit in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnitSc = mapUnit.GetComponent<MrJack_MapUnit>();

            Transform mImgTrans = mapUnit.Find("highlight_img");
            mImgTrans.GetComponent<Image>().color = new Color(1f, 182 / 255f, 182 / 255f, 0);

            Debug.Log(mapUnitSc.mapUnitXYZ);
        }

        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();

        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.parent.gameObject.SetActive(false);
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);
        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        GetJohn_H_WastonExposeList();

        Debug.Log("GameDefaultManager.Instance._John_H_WastonExposeList count = " + MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Count);

        foreach (Transform mapUnit in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnitSc = mapUnit.GetComponent<MrJack_MapUnit>();

            Transform mImgTrans = mapUnit.Find("highlight_img");
            mImgTrans.GetComponent<Image>().color = new Color(1f, 182 / 255f, 182 / 255f, 0.5f);
            Debug.Log(mapUnitSc.mapUnitXYZ);
        }
    }

    /// <summary>
    /// Collects the tiles on one straight line from the piece by comparing integer x, y, z
    /// coordinates. For each angle, one coordinate must equal the piece's, one must be larger and
    /// one smaller. PoliceBoardHolder tiles are passed over, while LightHolder, Architecture and
    /// EscapeRoute tiles block the line.
    /// </summary>
    void GetJohn_H_WastonExposeList()
    {
        // The piece is two levels above this button: the button's parent is the group hidden in
        // the receivers.
        MrJack_ChessUnit johnChessUnit = transform.parent.parent.GetComponent<MrJack_ChessUnit>();

        // Casting truncates the float coordinates toward zero.
        int johnX = (int)johnChessUnit.chessUnitXYZ.x;
        int johnY = (int)johnChessUnit.chessUnitXYZ.y;
        int johnZ = (int)johnChessUnit.chessUnitXYZ.z;

        foreach (Transform map in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit mapUnitSc = map.GetComponent<MrJack_MapUnit>();

            int mapX = (int)mapUnitSc.mapUnitXYZ.x;
            int mapY = (int)mapUnitSc.mapUnitXYZ.y;
            int mapZ = (int)mapUnitSc.mapUnitXYZ.z;

            // Example: with the piece at (2,5,3) and angle 330, tiles (3,4,3) and (4,3,3) qualify:
            // larger x, smaller y, same z.
            if (angle == 330)
            {
                if (mapX > johnX && mapY < johnY && mapZ == johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        // Skips only this tile; scanning goes on, so tiles beyond it can still be
                        // added.
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        // Exits the whole loop over _mapTrans, so only tiles visited before the
                        // first blocker remain and no later tile in any direction is examined.
                        break;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
            else if (angle == 30)
            {
                if (mapX > johnX && mapY == johnY && mapZ < johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        break;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
            else if (angle == 90)
            {
                if (mapX == johnX && mapY > johnY && mapZ < johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        break;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
            else if (angle == 150)
            {
                if (mapX < johnX && mapY > johnY && mapZ == johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        // Unlike the break used for 330, 30 and 90, this drops the tiles visited
                        // before the blocker and keeps scanning, so only tiles visited after the
                        // last blocker remain; which tiles those are depends on the order of
                        // _mapTrans.
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
            else if (angle == 210)
            {
                if (mapX < johnX && mapY == johnY && mapZ > johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
            else if (angle == 270)
            {
                if (mapX == johnX && mapY < johnY && mapZ > johnZ)
                {
                    if (mapUnitSc.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    if (mapUnitSc.mapUnitKind == MapUnitKind.LightHolder || mapUnitSc.mapUnitKind == MapUnitKind.Architecture
                        || mapUnitSc.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }

                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(map);
                }
            }
        }
    }


    /// <summary> 快速排序法 </summary>
    void QuickSortArray(int[] array, int start, int end)
    {
        // Ends recursion on ranges of zero or one element, including start > end when the pivot
        // landed at an edge.
        if (start >= end)
        {
            return;
        }
        // Example: [3,1,4,2] with pivot 3. From the right, 2 moves into slot 0, giving [2,1,4,2].
        // From the left, i stops at 4, which fills slot 3, giving [2,1,4,4]. j then meets i at 2,
        // the pivot goes there, and the result is [2,1,3,4].
        var stard_number = array[start];

        int i = start;
        int j = end;

        while (i < j)
        {
            /*先从右向左查找，需要找到一个小于 start_number 的数，当找到的时候，就将这个小于 start_number 的数放到左边空出来的地方*/
            while (i < j && array[j] >= stard_number)
            {
                j--;
            }
            array[i] = array[j];

            /*再从左向右查找，需要找到一个大于 start_number 的数，当找到的时候，就将这个值放到右边空出来的地方*/
            while (i < j && array[i] <= stard_number)
            {
                i++;
            }
            array[j] = array[i];
        }

        /*当第一轮变换完成之后，此时的索引 i 的位置，左边的都是小于等于 start_number的，右边的都是大于 start_number的，然后再对左边的一组和右边的一组 在重复上面的操作*/
        array[i] = stard_number;

        // The pivot at i is already in its final place, so both recursive calls leave it out.
        QuickSortArray(array, start, i - 1);
        QuickSortArray(array, i + 1, end);

    }

}
