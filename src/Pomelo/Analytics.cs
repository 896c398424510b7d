/*
 * Sends a price string to Kongregate analytics as a market_price event, under the key price.
 */
using System.Collections.Generic;

namespace Pomelo
{
	public static class Analytics
	{
		public static void LogMarketPriceString(string price)
		{
			KongregateAPI.GetAPI().Analytics.AddEvent("market_price", new Dictionary<string, object> { { "price", price } });
		}
	}
}
