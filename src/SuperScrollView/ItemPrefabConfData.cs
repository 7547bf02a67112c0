/*
 * Plain data holders for a scroll list. Two item components expose the child objects an item
 * shows, and ItemPrefabConfData groups a prefab with its padding, pre-created count and start
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class ListItem0 : MonoBehaviour
    {
        public GameObject mRoot;
        public Text mText;
        public GameObject mArrow;
        public GameObject mWaitingIcon;
    }
    [System.Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
        public float mPadding;
        public int mInitCreateCount;
        public float mStartPosOffset;
    }
    public class ListItem11 : MonoBehaviour
    {
        public Button mRootButton;
        public Text mText;
        public GameObject mWaitingIcon;
    }
}
