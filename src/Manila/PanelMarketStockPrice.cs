/*
 * Shows the four stock prices and animates a price change as a vertical strip sliding behind a
 * mask. Awake caches the mask objects and price texts by child path and builds five strip offsets.
 * InitStockPrice loads prices from server data, and StockPriceRise raises one price, plays the
 * slide through PlayAnimation and plays a sound. The prices array is the single record of current
 * values, and GetStockPrice hands it out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Manila
{
    public class PanelMarketStockPrice : MonoBehaviour
    {
        /// <summary>
        /// One mask per stock, visible only while its strip animates.
        /// </summary>
        private GameObject[] animation_layout = new GameObject[4];
        /// <summary>
        /// Strip offsets, one per price step.
        /// </summary>
        private Vector3[] animation_price_pos = new Vector3[5];
        private Text[] textPrice = new Text[4];

        private int[] prices = new int[4];

        public void Awake()
        {
            for (int i = 0; i < this.animation_layout.Length; i++)
            {
                animation_layout[i] = transform.Find("StocksPrice/Price"+(i+1)+"/mask").gameObject;
                animation_layout[i].SetActive(false);
                textPrice[i] = transform.Find("StocksPrice/Price" + (i+1) + "/TextPriceStock" + (i+1)).GetComponent<Text>();
            }

            for (int i = 0; i < this.animation_price_pos.Length; i++)
            {
                // Gives y values 0, 48, 96, 144 and 192.
                this.animation_price_pos[i] = new Vector3(0, i * 48, 0);
            }
        }

        /// <summary>
        /// Maps the price steps 0, 5, 10, 20 and 30 to the five strip offsets; any other price
        /// falls back to offset 0.
        /// </summary>
        public Vector3 GetStockPriceAnimationLayoutPos(int index, int price)
        {
            Vector3 pos = this.animation_price_pos[0];
            switch (price)
            {
                case 0:
                    pos = this.animation_price_pos[0];
                    break;
                case 5:
                    pos = this.animation_price_pos[1];
                    break;
                case 10:
                    pos = this.animation_price_pos[2];
                    break;
                case 20:
                    pos = this.animation_price_pos[3];
                    break;
                case 30:
                    pos = this.animation_price_pos[4];
                    break;
                default:
                    pos = this.animation_price_pos[0];
                    break;
            }
            return pos;
        }

        /// <summary>
        /// Hides the number and shows the mask while the strip moves from the start offset to the
        /// end offset over one second. The completion callback hides the mask again and restores
        /// the text with the new price. Out-of-range indices are ignored.
        /// </summary>
        public void PlayAnimation(int index, int startPrice, int endPrice)
        {
            if (index >= 0 && index < animation_layout.Length && animation_layout[index] != null)
            {
                animation_layout[index].SetActive(true);
                textPrice[index].gameObject.SetActive(false);
                Vector3 fromPos = GetStockPriceAnimationLayoutPos(index, startPrice);
                Vector3 toPos = GetStockPriceAnimationLayoutPos(index, endPrice);
                animation_layout[index].transform.Find("layout").transform.localPosition = fromPos;
                animation_layout[index].transform.Find("layout").transform.DOLocalMove(toPos, 1).OnComplete(()=>{
                    animation_layout[index].SetActive(false);
                    textPrice[index].gameObject.SetActive(true);
                    textPrice[index].text = endPrice.ToString();
                });
            }
        }

        /// <summary>
        /// Applies only when the list has exactly four entries, and copies only an entry whose
        /// position equals its flag, so the list must arrive sorted by flag.
        /// </summary>
        public void InitStockPrice(List<StockData> stockDataList)
        {
            if (prices != null && stockDataList != null && stockDataList.Count == prices.Length)
            {
                for (int i = 0; i < stockDataList.Count; i++)
                {
                    StockData stockData = stockDataList[i];
                    if (i == stockData.flag)
                    {
                        prices[stockData.flag] = stockData.price;
                        this.textPrice[stockData.flag].text = stockData.price.ToString();
                        animation_layout[stockData.flag].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Prices below 10 rise by 5 and prices from 10 up rise by 10, giving the steps 0, 5, 10,
        /// 20 and 30. Example: 10 becomes 20, and the strip slides from offset 2 to offset 3.
        /// </summary>
        public void StockPriceRise(int index)
        {
            int startPrice = 0;
            int endPrice = 0;
            if (prices != null && index >= 0 && index < prices.Length)
            {
                startPrice = prices[index];
                if (prices[index] >= 10)
                {
                    prices[index] += 10;
                }
                else
                {
                    prices[index] += 5;
                }
                endPrice = prices[index];
                PlayAnimation(index, startPrice, endPrice);
                AudioManager_Manila.Instance.PlayExfSound("sound_calculate_result");
            }
        }

        /// <summary>
        /// Returns the live array, so callers see later rises.
        /// </summary>
        public int[] GetStockPrice()
        {
            return prices;
        }
    }
}
