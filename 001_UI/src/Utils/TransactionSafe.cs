/*
 * Serializable struct, copied by value, holding product, order and signature strings beside the
 * integer fields inapp and impecxcc.
 */
using System;

namespace Utils
{
	[Serializable]
	public struct TransactionSafe
	{
		public int inapp;

		public string productId;

		public string signature;

		public string orderId;

		public int impecxcc;
	}
}
