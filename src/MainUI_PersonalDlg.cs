/*
 * Drives the personal panel: a header with avatar, name, charm, currency and title, a row of
 * worn-item images, and a recycled list of per-game records. Each enable reveals the store and
 * currency controls when the config allows it, and asks the server for the user's info. Refresh
 * fills the header, syncs the image slots under ImageBG and passes the game records to
 * ShowGameList, which hands them to the LoopListView2 through m_list and OnGetItemByIndex. Buttons
 * open popups under the root's pop window or switch to the Shop scene, and OnDisable stops image
 * downloads in the list content.
 */
using UnityEngine;
using UnityEngine.UI;
using WrodCloud.Scirpt.UI.View;
using SuperScrollView;

public class MainUI_PersonalDlg : ChangeAvatar
{
    [SerializeField]
    LoopListView2 m_view;
    /// <summary>
    /// Backing array read by OnGetItemByIndex; it is replaced whole on each ShowGameList call, so
    /// the view's item count is reset right after.
    /// </summary>
    UserGameData[] m_list;
	[SerializeField]
	GameObject ImageChargePrefab;
	[SerializeField]
	GameObject ExchangeStonePrefab;

	void Start()
	{
		FitiPhoneX();
	}

	/// <summary>
	/// On iPhone X layouts, makes the navigation bar 158 units tall and moves Info's top edge 690
	/// below its top anchor and its bottom edge 20 below its bottom anchor, keeping each offset's
	/// x.
	/// </summary>
	void FitiPhoneX()
	{
		if (CommonFunc.IsiPhoneX)
		{
			var transformNavigationBar = transform.Find("NavigationBar");
			transformNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);

			var transformInfo = transform.Find("Info");
			transformInfo.GetComponent<RectTransform>().offsetMax = new Vector2(transformInfo.GetComponent<RectTransform>().offsetMax.x, -690);
			transformInfo.GetComponent<RectTransform>().offsetMin = new Vector2(transformInfo.GetComponent<RectTransform>().offsetMin.x, -20);
		}

	}

	void OnEnable()
	{
		// With no config, or isOpenGame false, these controls and Info keep whatever active state
		// they already have; this branch only ever turns them on.
		if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
		{
			var transformUserInfo = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo");
			var transformBtnStore = transformUserInfo.Find("ButtonStore");
			var transformDiamondBG = transformUserInfo.Find("ImageDiamondBG");
			var transformGoldBG = transformUserInfo.Find("ImageGoldBG");
			var transformBtnAddDiamond = transformUserInfo.Find("ButtonDiamond");
			var transformBtnAddGold = transformUserInfo.Find("ButtonGold");
			var transformTextDiamond = transformUserInfo.Find("TextDiamond");
			var transformTextGold = transformUserInfo.Find("TextGold");
			var transformLabelDiamond = transformUserInfo.Find("LabelDiamond");
			var transformLabelGold = transformUserInfo.Find("LabelGold");
			var transformBtnUpdateName = transformUserInfo.Find("TextName/Button");

			transformBtnStore.gameObject.SetActive(true);
			transformDiamondBG.gameObject.SetActive(true);
			transformGoldBG.gameObject.SetActive(true);
			transformBtnAddDiamond.gameObject.SetActive(true);
			transformBtnAddGold.gameObject.SetActive(true);
			transformTextDiamond.gameObject.SetActive(true);
			transformTextGold.gameObject.SetActive(true);
			transformLabelDiamond.gameObject.SetActive(true);
			transformLabelGold.gameObject.SetActive(true);
			transformBtnUpdateName.gameObject.SetActive(true);

			var transformInfo = this.transform.Find("Info");
			transformInfo.gameObject.SetActive(true);

		}

		// Runs on every enable, whatever the config check found, using the cached userid.
		WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
	}

	internal void RefreshNickname(string nickname)
	{
		var transformName = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/TextName");
		transformName.GetComponent<Text>().text = nickname;
	}

	internal void RefreshAvatar(string iconurl)
	{
		var transAvatar = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/Avatar");
		AsyncImageDownload img = transAvatar.GetComponent<AsyncImageDownload>();
		// The avatar object may not have a downloader yet, so one is added on first use instead of
		// calling into a null component.
		if (img == null)
		{
			img = transAvatar.gameObject.AddComponent<AsyncImageDownload>();
		}
		img.SetAsyncCircleImage(iconurl, img.transform.GetComponent<CircleImage>());
	}

	internal void Refresh(UserData userData)
	{
		Debug.Log("refresh userData");
		var transformImageBg = transform.Find("NavigationBar/PersonalData/ImageBG");
		// Without ImageBG neither the header nor the worn-image slots can be found, so the whole
		// refresh, game list included, is skipped.
		if(!transformImageBg)
		{
			Debug.Log("transImageBg == null !");
			return;
		}

		var transformUserInfo = transformImageBg.Find("UserInfo");
		if (transformUserInfo)
		{
			AsyncImageDownload img = transformUserInfo.Find("Avatar").GetComponent<AsyncImageDownload>();
			if (img == null)
			{
				img = transformUserInfo.Find("Avatar").gameObject.AddComponent<AsyncImageDownload>();
			}
            Debug.Log("Avatar : "+userData.iconurl);
			img.SetAsyncCircleImage(userData.iconurl, img.transform.GetComponent<CircleImage>());

			transformUserInfo.Find("TextName").GetComponent<Text>().text = userData.nickname;
			transformUserInfo.Find("TextCharm").GetComponent<Text>().text = userData.meili.ToString();
			transformUserInfo.Find("TextDiamond").GetComponent<Text>().text = userData.diamond.ToString();
			transformUserInfo.Find("TextGold").GetComponent<Text>().text = userData.gold.ToString();

			var transformTitle = transformUserInfo.Find("ButtonTitle");
			transformTitle.gameObject.SetActive(true);
			// An empty or null title shows the fixed placeholder text instead.
			if(!string.IsNullOrEmpty(userData.title))
			{
				transformTitle.Find("Text").GetComponent<Text>().text = userData.title;
			}
			else
			{
				transformTitle.Find("Text").GetComponent<Text>().text = "未获得称号";
			}
		}

		// Children of ImageBG from index 2 on are worn-image slots, and the first two are never
		// touched. Example with 5 children (3 slots): 4 URLs reuse slots 0-2 and clone ImageModel
		// once for the fourth; 2 URLs fill two slots and hide the third.
		if (userData.wearedUrlList.Count != 0)
		{
			if (userData.wearedUrlList.Count >= transformImageBg.childCount - 2)
			{
				for (int i = 0; i < userData.wearedUrlList.Count; i++)
				{
					GameObject imageTemp;
					if (i < transformImageBg.childCount - 2)
						imageTemp = transformImageBg.GetChild(i + 2).gameObject;
					else
					{
						// Clones are parented to ImageBG, so they become extra slots that later
						// refreshes reuse by index.
						GameObject goImageTemp = transformImageBg.Find("ImageModel").gameObject;
						imageTemp = Instantiate(goImageTemp, goImageTemp.transform.position, Quaternion.identity, transformImageBg);
					}

					if (!imageTemp.activeSelf)
					{
						imageTemp.SetActive(true);
					}
					imageTemp.GetComponent<AsyncImageDownload>().SetAsyncImage(userData.wearedUrlList[i], imageTemp.GetComponent<Image>());
				}
			}
			else
			{
				for (int i = 0; i < transformImageBg.childCount - 2; i++)
				{
					GameObject imageTemp = transformImageBg.GetChild(i + 2).gameObject;
					if (i < userData.wearedUrlList.Count)
					{
						if (!imageTemp.activeSelf)
						{
							imageTemp.SetActive(true);
						}
						imageTemp.GetComponent<AsyncImageDownload>().SetAsyncImage(userData.wearedUrlList[i], imageTemp.GetComponent<Image>());
					}
					else
					{
						if (imageTemp.activeSelf)
						{
							imageTemp.SetActive(false);
						}
					}
				}
			}
		}
		else if (transformImageBg.childCount > 2)
		{
			// With no worn items, every child from the last down to index 2 is destroyed rather
			// than hidden.
			for (int j = transformImageBg.childCount - 1; j >= 2; j--)
			{
				Destroy(transformImageBg.GetChild(j).gameObject);
			}
		}

		ShowGameList(userData.gamedataList.ToArray());
	}

	public void ShowGameList(UserGameData[] gameDatas)
	{
		m_list = gameDatas;
		// An empty list only zeroes the count and never calls InitListView, so the view is set up
		// by the first non-empty call.
		if (m_list.Length == 0)
		{
			m_view.SetListItemCount(0, false);
			m_view.RefreshAllShownItem();
			return;
		}

		// InitListView runs once; after that only the item count is reset and the visible items
		// are fetched again through OnGetItemByIndex.
		if (m_view.mListViewInited)
		{
			Debug.Log("RefreshAllShownItem");
			m_view.SetListItemCount(m_list.Length, false);
			m_view.RefreshAllShownItem();
		}
		else
		{
			Debug.Log("InitListView");
			m_view.InitListView(m_list.Length, OnGetItemByIndex);
		}
	}

	LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
	{
		// Out-of-range indices and null records return null, so no item is built for them.
		if (index < 0 || index > m_list.Length - 1)
		{
			return null;
		}

		LoopListViewItem2 item = null;
		UserGameData dataSource = m_list[index];
		if (dataSource == null)
		{
			return null;
		}
		item = listView.NewListViewItem("GameItem");
		GameItem itemScript = item.GetComponent<GameItem>();
		if (item.IsInitHandlerCalled == false)
		{
			item.IsInitHandlerCalled = true;
		}
		// Items come from the view's pool under the GameItem prefab name, so each is refilled from
		// its record and index, since a reused item still shows older data.
		itemScript.Refresh(dataSource,index);
		return item;
	}

	public void Onclick_UpdateNickName()
	{
		UIRootManager.Instance.CreatUpdateNickName();
	}

	public void Onclick_Setting()
	{
		UIRootManager.Instance.CreatSetup(transform);
	}

	public void Onclick_CreatChooseAlbumCamera()
	{
		ChangeAvatarRequest();
	}

	public void Onclick_ChangeTitle()
	{
		UIRootManager.Instance.CreatSetTitle();
	}

	public void Onclick_AddDiamond()
	{
		// The charge-info request goes out before the popup is built. Any existing ImageCharge is
		// destroyed so repeated clicks don't stack dialogs, and the new one gets the same name so
		// the next Find sees it. The local transform hides this component's own transform inside
		// the method.
		WebSendMessage.Instance().SendGetChargeInfoService();
		Transform transform = UIRootManager.Instance.transPopWindow.Find("ImageCharge");
		if (transform != null)
		{
			Destroy(transform.gameObject);
		}

		GameObject goImageCharge = Instantiate(ImageChargePrefab);
		goImageCharge.name = "ImageCharge";
		goImageCharge.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
	}

	public void Onclick_AddGold()
	{
		Debug.Log("Onclick_AddGold");
		// Same replace-then-create step as the charge popup, keyed by the StoneExchangeGoldDlg
		// name.
		Transform transform = UIRootManager.Instance.transPopWindow.Find("StoneExchangeGoldDlg");
		if (transform != null)
		{
			Destroy(transform.gameObject);
		}
		GameObject goGoldExchangeStoneDlg = Instantiate(ExchangeStonePrefab);
		goGoldExchangeStoneDlg.name = "StoneExchangeGoldDlg";
		goGoldExchangeStoneDlg.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
	}

	public void Onclick_Store()
	{
		// The statics are set before LoadScene because loading replaces the current scene and
		// destroys this dialog; they carry the caller and the active panel into the Shop scene.
		ShopDlg.callScene = CallScene.Login;
		MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
	}

	void OnDisable()
	{
		// Stops the download coroutines of every image downloader under the list content, so
		// hidden game items don't keep loading.
		Transform transScrollView = transform.Find("Info/ScrollRect/Viewport/Content");
		AsyncImageDownload[] asyncImageDownloadArray = transScrollView.GetComponentsInChildren<AsyncImageDownload>();
		foreach (var item in asyncImageDownloadArray)
		{
			item.StopAllCoroutines();
		}
	}
}
