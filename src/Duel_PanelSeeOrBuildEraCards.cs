/*
 * A popup that shows a list of card IDs in a scroll view in one of three modes: view only, build
 * one card free from the discard pile, or destroy one of the opponent's cards. Show fills the view
 * and hooks SelectItem, which records the card at the chosen position. The build and abandon
 * buttons send that card to the server and hide the panel. Abandon also needs SetAbandonCardType
 * called first with the opponent id and a positive type. Both sends are skipped in video playback
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeOrBuildEraCards : MonoBehaviour {

	public enum SeeOrBuildType
    {
		SeeEraCard,
		BuildEraCard,
		AbandonOppoCard
    }
	int[] cardIDs;
	/// <summary>
	/// Stays -1 until SelectItem runs; any value of 0 or below counts as no selection.
	/// </summary>
	int cardNo = -1;
	int oppo_playerid = -1;
	int cardType = -1; //弃掉对手卡牌的类型
	public Text textSort;
	public Text textTitle;
	public Button btnBuild;
	public Button btnAbandon;
	public Duel_EnhanceScrollView enhanceScrollView;

	public Duel_PanelSeeOrBuildEraCards(){
	}
	public void Show (int[] cardIDs,SeeOrBuildType seeOrBuildType){ 
		this.cardIDs = cardIDs;
		// SelectItem supplies the cardNo that the action buttons send.
		enhanceScrollView.SelectItemEvent += SelectItem;
		enhanceScrollView.Init (cardIDs); 
		gameObject.SetActive (true);
		// Only the button that matches the mode is shown; view mode shows neither.
		btnBuild.gameObject.SetActive (seeOrBuildType==SeeOrBuildType.BuildEraCard);
		btnAbandon.gameObject.SetActive (seeOrBuildType==SeeOrBuildType.AbandonOppoCard);
		// Tells the game the panel is open; OnCloseClicked later passes false.
		Duel_Game.Instance ().UpdateTableEraCardStatePanelShowOrClose (true);
		switch (seeOrBuildType) {
		case SeeOrBuildType.SeeEraCard:
			textTitle.text = string.Empty;
			textTitle.gameObject.SetActive (false);
			break;
		case SeeOrBuildType.BuildEraCard:
				textTitle.text = "请从弃牌堆中挑选一张卡牌免费建造";
				textTitle.gameObject.SetActive (true);
				break;
		case SeeOrBuildType.AbandonOppoCard:
				textTitle.text = "请摧毁对手一张卡牌";
				textTitle.gameObject.SetActive (true);
				break;
		}
		 
	}
	//弃掉对手卡牌类型
	public void SetAbandonCardType(int playerId,int cardType){
		this.oppo_playerid = playerId;
		this.cardType = cardType;
	}

	public void SelectItem(int index){ 
		// Position is shown 1-based, e.g. index 2 of 5 cards gives "(3/5)".
		textSort.text = "(" + (index + 1) + "/" + cardIDs.Length+ ")";
		cardNo = cardIDs [index]; 
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	public void Dismiss(){
		if(enhanceScrollView!=null){
			enhanceScrollView.DestroyPrefabsItems ();
		}
		gameObject.SetActive (false); 
	}

	/// <summary>
	/// 点击关闭按钮回调
	/// </summary>
	public void OnCloseClicked(){
		Dismiss ();
		Duel_Game.Instance ().UpdateTableEraCardStatePanelShowOrClose (false);
		Duel_AudioManager.Instance.PlayOperateSound ("Sound_CommoButtonClick");
	}

	//免费从弃牌堆中选择一张纪元卡牌建造
	public void BuildEraCard(){
		if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO) {
			return;
		}
		if (cardNo<=0) {
			Debug.Log ("不存在此张卡牌;");
			return;
		} 
		NetManager.Instance ().netSendMsg.duel.Send_BuildAbandonCard (cardNo);
		Dismiss ();
	}

	//选择对手手牌区的一张卡牌弃掉
	public void AbandonOppoCard(){
		if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO) {
			return;
		}
		if (cardNo<=0) {
				Debug.Log ("不存在此张卡牌;");
				return;
			}
			// Both values keep their -1 defaults until SetAbandonCardType sets them.
			if (oppo_playerid <0 || cardType<=0) {
				Debug.Log ("请设置弃掉对手卡牌的类型！");
				return;
			}
		NetManager.Instance ().netSendMsg.duel.Send_AbandonOppoHandCard (oppo_playerid, cardNo,cardType);
		Dismiss ();
	}
}
