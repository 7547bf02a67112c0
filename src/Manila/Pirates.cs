/*
 * Handles clicks on the pirate ship by offering the first free slot of its two for payment. Init
 * stores the pay panel and attaches OnClick to the Button. SetStayOnEnable decides whether clicks
 * do anything. The chosen slot's ShowPayCoinHint routes the panel's answer to that slot's
 * Callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// 海盗船：先放海盗船长(2)，再放海盗(3)
    /// </summary>
    public class Pirates : MonoBehaviour
    {
        public RedCostButton redCostButton_Pirate1;
        public RedCostButton redCostButton_Pirate2;

        private PanelPayCoinHint panelPayCoinHint;
        private bool stayOnEnable = false;

        public void Init(PanelPayCoinHint panelPayCoinHint)
        {
            this.panelPayCoinHint = panelPayCoinHint;
            Button button = GetComponent<Button>();
            if (button != null)
            {
                // Removed before adding, so repeated Init calls leave exactly one listener.
                button.onClick.RemoveListener(OnClick);
                button.onClick.AddListener(OnClick);
            }
        }

        public void SetStayOnEnable(bool enable)
        {
            stayOnEnable = enable;
        }

        public void OnClick()
        {
            if (!stayOnEnable || panelPayCoinHint == null)
            {
                return;
            }

            RedCostButton target = null;
            if (!redCostButton_Pirate1.HasPartnerStayOn())
            {
                target = redCostButton_Pirate1;
            }
            else if (!redCostButton_Pirate2.HasPartnerStayOn())
            {
                target = redCostButton_Pirate2;
            }

            // When both slots are filled, target stays null and the click does nothing.
            if (target != null)
            {
                target.ShowPayCoinHint(panelPayCoinHint);
            }
        }
    }
}
