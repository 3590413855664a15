/*
 * Serializable record of one purchase result: a success flag plus product, order and signature
 * strings.
 */
using System;

namespace Utils
{
	[Serializable]
	public class InAppTransaction
	{
		public bool success;

		public string productId;

		public string orderId;

		public string signature;
	}
}
