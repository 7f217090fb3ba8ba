// Stand-in for the Fiksu install/purchase tracking SDK: no service here, each call is written to the log.
using UnityEngine;

public static class Fiksu {
	public enum FiksuPurchaseEvent { EVENT4 }

	public static void UploadPurchase(FiksuPurchaseEvent purchaseEvent, double price, string currency) {
		Debug.Log("[Fiksu] purchase " + purchaseEvent + " " + price + " " + currency);
	}
}
