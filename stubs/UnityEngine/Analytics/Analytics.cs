// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is printed as one line to Host.Output.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
			Host.Output.WriteLine("analytics: " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Host.Output.WriteLine("analytics: transaction " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}

	/// <summary>
	/// Holds only Ok; Unity's enum also has failure results such as NotInitialized.
	/// </summary>
	public enum AnalyticsResult
	{
		Ok
	}
}
