/*
 * A button that swaps between an on and an off sprite; its state is the parity of a click counter,
 * odd meaning on.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Mr_Jack
{
	public class ToggleButtonController : MonoBehaviour 
	{
		public delegate void ToggleButtonClickCallBack (bool IsOn);
		public ToggleButtonClickCallBack _toggleButtonClickCallBack;
		private int _clickCount;
		public Button _toggleButton;
		public Sprite _onImage;
		public Sprite _offImage;

		public bool IsOn
		{
			get
			{
				return _clickCount % 2 == 1 ? true : false;
			}
		}

		/// <summary>
		/// RoomDlg 的准备按钮用：设置状态不换图片，ChangeButtonImage 翻转状态并换图片（不回调）。
		/// </summary>
		public bool isOn
		{
			get
			{
				return IsOn;
			}
			set
			{
				// Writing the state resets the counter to 1 or 0, so later clicks continue the
				// parity from that state.
				_clickCount = value ? 1 : 0;
			}
		}

		public void ChangeButtonImage()
		{
			_clickCount ++;
			GetComponent<Image>().sprite = IsOn ? _onImage : _offImage;
		}

		void Start () 
		{
			// The Button on this object replaces any assigned one, and its clicks are routed to
			// ToggleButtonClick.
			_toggleButton = GetComponent<Button>();
			_toggleButton.onClick.AddListener(ToggleButtonClick);
		}

		public void ToggleButtonClick()
		{
			_clickCount ++;
			if (_clickCount % 2 == 1)
			{
				GetComponent<Image>().sprite = _onImage;
			}
			else
			{
				GetComponent<Image>().sprite = _offImage;
			}
			_toggleButtonClickCallBack (IsOn);
		}
		// Update is called once per frame
		void Update () 
		{

		}
	}
}
