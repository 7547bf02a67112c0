/*
 * Animates a three-dice roll and reports the final values. showDicesRock stops any running roll,
 * tints each die background by cargo id, plays the roll sound and starts a coroutine. The
 * coroutine cycles faces every 0.1 seconds for 1.5 seconds, then shows the given numbers and
 * passes the same array to onDicesRockResultEvent. ForceStopDicesRock cancels the coroutine
 * without firing the event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// 掷骰子动画：三颗骰子(颜色按船上货物)滚动后停在服务器给的点数，然后通知结果
    /// </summary>
    public class DicesRock : MonoBehaviour
    {
        public const float ROCK_TIME = 1.5f;

        public Image[] imageDices;          // 三颗骰子
        public Sprite[] spriteDiceNum;      // 点数 1-6
        public Image[] imageDiceGoods;      // 骰子底色
        public Sprite[] spriteGoods;        // 货物 0-3

        public Action<int[]> onDicesRockResultEvent;

        private Coroutine rockCoroutine;

        public void showDicesRock(int[] goodsIds, int[] diceNums)
        {
            ForceStopDicesRock();
            gameObject.SetActive(true);
            // Stops at the shorter of goodsIds and imageDiceGoods. An id outside spriteGoods keeps
            // that die's previous background.
            for (int i = 0; goodsIds != null && imageDiceGoods != null && i < goodsIds.Length && i < imageDiceGoods.Length; i++)
            {
                if (spriteGoods != null && goodsIds[i] >= 0 && goodsIds[i] < spriteGoods.Length)
                {
                    imageDiceGoods[i].sprite = spriteGoods[goodsIds[i]];
                }
            }
            AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Rock_Dice);
            rockCoroutine = StartCoroutine(RockDices(diceNums));
        }

        IEnumerator RockDices(int[] diceNums)
        {
            float time = 0;
            int face = 0;
            while (time < ROCK_TIME)
            {
                face++;
                for (int i = 0; imageDices != null && i < imageDices.Length; i++)
                {
                    // Each die is offset by i*2 so the dice show different faces. With face 1,
                    // dice 0, 1 and 2 show 2, 4 and 6.
                    SetDiceNum(i, (face + i * 2) % 6 + 1);
                }
                yield return new WaitForSeconds(0.1f);
                // Time advances by the fixed step rather than measured frame time, so the roll
                // length is counted in ticks.
                time += 0.1f;
            }

            for (int i = 0; i < diceNums.Length; i++)
            {
                SetDiceNum(i, diceNums[i]);
            }
            // Cleared before the callback, so a handler that calls showDicesRock again does not
            // try to stop this finishing coroutine.
            rockCoroutine = null;

            if (onDicesRockResultEvent != null)
            {
                onDicesRockResultEvent(diceNums);
            }
        }

        void SetDiceNum(int index, int num)
        {
            // Values outside 1..spriteDiceNum.Length are ignored, and num 1 maps to sprite index
            // 0.
            if (imageDices != null && index < imageDices.Length && spriteDiceNum != null && num >= 1 && num <= spriteDiceNum.Length)
            {
                imageDices[index].sprite = spriteDiceNum[num - 1];
            }
        }

        public void ForceStopDicesRock()
        {
            if (rockCoroutine != null)
            {
                StopCoroutine(rockCoroutine);
                rockCoroutine = null;
            }
        }
    }
}
