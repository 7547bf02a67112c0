// Stand-in of the ElnoNex native payment plugin (the Alipay / WeChat Pay SDKs behind ElnoNex.Pay): a plain replacement
// that lets the project's code run; not the real library.
// No payment is ever made here: each order is answered unpaid (the user left the cashier: code 1, Cancel) on the
// frame loop. Only a test's own call to AnswerNextOrderPaid makes the next order be answered paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElnoNex
{
	public static class PayNative
	{
		public const int Paid = 0;
		public const int Unpaid = 1;

		public class Order
		{
			public int payType;     // 1 Alipay, 2 WeChat
			public string param;    // the order string the server signed
			public int answer;
		}

		public static readonly List<Order> orders = new List<Order>();
		static bool payNext;

		// Tests only: the next order is answered paid.
		public static void AnswerNextOrderPaid()
		{
			payNext = true;
		}

		// callback(param, payType, flag, errorCode) as the native side calls back.
		public static void StartPay(int payType, string param, Action<string, int, int, int> callback)
		{
			Order order = new Order { payType = payType, param = param, answer = payNext ? Paid : Unpaid };
			payNext = false;
			orders.Add(order);
			Debug.Log("PayNative: order " + payType + " answered " + (order.answer == Paid ? "paid" : "unpaid"));
			if (callback != null)
				EngineHost.Post(() => callback(param, payType, order.answer, 0));
		}
	}
}
