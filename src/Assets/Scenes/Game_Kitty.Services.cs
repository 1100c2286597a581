// The scene Game_Kitty, services: the controllers that live beside the game (purchases, Muneris, dialogs, energy,
// Google Play and GameCircle).
using UnityEngine;

public static partial class Game_Kitty
{
	static void Services()
	{
		PurchaseController purchase = Object(null, "PurchaseController").AddComponent<PurchaseController>();
		// Five entries, as many as the paid packs Pack1 to Pack5 made in StoreScene.
		purchase.purchaseAmount = new int[] { 30000, 90000, 420000, 1120000, 2400000 };
		Object(null, "MunerisController").AddComponent<MunerisController>();
		Object(null, "DialogController").AddComponent<DialogController>();
		// StoreScene finds this object by the name "EnergyController", so the name must stay and
		// this must run first.
		Object(null, "EnergyController").AddComponent<EnergyController>();
		Object(null, "GoogleGameController").AddComponent<GoogleGameController>();
		Object(null, "GameCircleController").AddComponent<GameCircleController>();
	}
}
