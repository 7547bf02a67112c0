/*
 * Represents one worker placement slot and drives the pay-to-place flow. A click on an enabled,
 * empty slot shows the pay panel with this slot's ID and cost and routes the answer to Callback.
 * Callback sends the placement when the player has enough coins, offers a mortgage when stocks
 * would cover the cost, and otherwise shows the cannot-act message. The slot also tracks which
 * Partner stands on it and can be reset for a new round.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// 放置仆从的岗位：0小1大领航员 2海盗船长 3海盗 4-6码头ABC 7-9修理厂ABC 10保险 11-23船上座位。
    /// cost 为放置花费，coinnum 为该岗位结算时的收益(码头/修理厂)。
    /// </summary>
    public class RedCostButton : MonoBehaviour
    {
        public int ID;
        public int cost;
        public int coinnum;

        private Partner partner;
        private bool layPartnerEnable = false;
        private PanelPayCoinHint panelPayCoinHint;
        private PanelMortgageHintMessage panelMortgageHintMessage;
        private PanelUnableActionHintMessage panelUnableActionHintMessage;

        public void Init(PanelPayCoinHint panelPayCoinHint, PanelMortgageHintMessage panelMortgageHintMessage, PanelUnableActionHintMessage panelUnableActionHintMessage)
        {
            this.panelPayCoinHint = panelPayCoinHint;
            this.panelMortgageHintMessage = panelMortgageHintMessage;
            this.panelUnableActionHintMessage = panelUnableActionHintMessage;

            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveListener(OnClick);
                // Removed before adding, so calling Init more than once does not stack handlers.
                button.onClick.AddListener(OnClick);
            }
        }

        public void SetLayPartnerEnable(bool enable)
        {
            layPartnerEnable = enable;
        }

        /// <summary>
        /// 点击空岗位：弹出支付提示
        /// </summary>
        public void OnClick()
        {
            if (!layPartnerEnable || HasPartnerStayOn() || panelPayCoinHint == null)
            {
                return;
            }
            ShowPayCoinHint(panelPayCoinHint);
        }

        public void ShowPayCoinHint(PanelPayCoinHint panel)
        {
            // Overwrites any earlier handler, so only the slot shown most recently answers the
            // panel.
            panel.evetConfirmCancel = Callback;
            panel.Show(ID, cost.ToString());
        }

        /// <summary>
        /// 支付提示/上船对话框的回答：金币够则放置；抵押股票够则提示抵押；否则提示无法执行
        /// </summary>
        public void Callback(bool flag)
        {
            if (!flag)
            {
                return;
            }

            MNL_Player player = MNL_MainGame.GetPlayer();
            if (player == null)
            {
                return;
            }

            // Registered before the checks so that a completed type-3 mortgage reaches
            // StockLoanComplete. That handler re-enters Callback(true) and retries with the new
            // coin total.
            MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
            MNL_MainGame.temp_loan_type = 3;
            if (player.CompareCoin(cost))
            {
                NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(ID, cost, false);
            }
            else if (player.CompareLoanStock(cost))
            {
                panelMortgageHintMessage.Show(3);
            }
            else
            {
                panelUnableActionHintMessage.Show(3);
            }
        }

        private void StockLoanComplete(int type)
        {
            // Only type 3, the value set in temp_loan_type just before, retries the placement.
            if (type == 3)
            {
                Callback(true);
            }
        }

        /// <summary>
        /// 岗位记下仆从；仆从还没有岗位时也记下这个岗位(避免同一仆从被再次取用)
        /// </summary>
        public void SetPartnerStayOn(Partner partner, bool stay)
        {
            if (stay)
            {
                this.partner = partner;
                // The back-link is set only when the piece has none, so a piece that already holds
                // a slot keeps it.
                if (partner != null && partner.GetRedCostButton() == null)
                {
                    partner.SetRedCostButton(this);
                }
            }
            else if (partner == null || this.partner == partner)
            {
                // A null partner, or the one stored here, clears the slot. Leaving with a
                // different piece changes nothing.
                this.partner = null;
            }
        }

        public Partner GetPartner()
        {
            return partner;
        }

        public bool HasPartnerStayOn()
        {
            return partner != null;
        }

        public int GetCoinnum()
        {
            return coinnum;
        }

        public void ResetRedCostButton()
        {
            // Clears only this side of the link. A Partner that still points here keeps its
            // reference.
            partner = null;
            layPartnerEnable = false;
        }
    }
}
