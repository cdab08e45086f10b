// Stand-in for the OUYA console SDK. No controller is attached: its buttons are never down and its axes read 0.
// The store and sign-in answer at once to every registered listener, and sell nothing: a purchase always fails.
using System;
using System.Collections.Generic;
using System.Linq;

public static class OuyaSDK {
	public enum KeyEnum { BUTTON_O, BUTTON_A, AXIS_LS_X, AXIS_LS_Y }
	public class Purchasable { public string productId; }
	public class Product { public string identifier; }
	public class Receipt { public string identifier; }

	public interface IMenuButtonUpListener { }
	public interface IPauseListener { void OuyaOnPause(); }
	public interface IResumeListener { void OuyaOnResume(); }
	public interface IFetchGamerInfoListener { void OuyaFetchGamerInfoOnSuccess(string uuid, string username); }
	public interface IGetProductsListener { void OuyaGetProductsOnSuccess(List<Product> products); }
	public interface IPurchaseListener { void OuyaPurchaseOnFailure(int errorCode, string errorMessage); }
	public interface IGetReceiptsListener { void OuyaGetReceiptsOnSuccess(List<Receipt> receipts); }

	static class Listeners<T> { public static List<T> all = new List<T>(); }
	static void Answer<T>(Action<T> answer) { foreach (var listener in Listeners<T>.all.ToArray()) answer(listener); }

	public static void registerMenuButtonUpListener(IMenuButtonUpListener listener) => Listeners<IMenuButtonUpListener>.all.Add(listener);
	public static void unregisterMenuButtonUpListener(IMenuButtonUpListener listener) => Listeners<IMenuButtonUpListener>.all.Remove(listener);
	public static void registerPauseListener(IPauseListener listener) => Listeners<IPauseListener>.all.Add(listener);
	public static void unregisterPauseListener(IPauseListener listener) => Listeners<IPauseListener>.all.Remove(listener);
	public static void registerResumeListener(IResumeListener listener) => Listeners<IResumeListener>.all.Add(listener);
	public static void unregisterResumeListener(IResumeListener listener) => Listeners<IResumeListener>.all.Remove(listener);
	public static void registerFetchGamerInfoListener(IFetchGamerInfoListener listener) => Listeners<IFetchGamerInfoListener>.all.Add(listener);
	public static void unregisterFetchGamerInfoListener(IFetchGamerInfoListener listener) => Listeners<IFetchGamerInfoListener>.all.Remove(listener);
	public static void registerGetProductsListener(IGetProductsListener listener) => Listeners<IGetProductsListener>.all.Add(listener);
	public static void unregisterGetProductsListener(IGetProductsListener listener) => Listeners<IGetProductsListener>.all.Remove(listener);
	public static void registerPurchaseListener(IPurchaseListener listener) => Listeners<IPurchaseListener>.all.Add(listener);
	public static void unregisterPurchaseListener(IPurchaseListener listener) => Listeners<IPurchaseListener>.all.Remove(listener);
	public static void registerGetReceiptsListener(IGetReceiptsListener listener) => Listeners<IGetReceiptsListener>.all.Add(listener);
	public static void unregisterGetReceiptsListener(IGetReceiptsListener listener) => Listeners<IGetReceiptsListener>.all.Remove(listener);

	public static bool isIAPInitComplete() => true;
	/// <summary>
	/// A new uuid on every call here, where the console gives the signed-in gamer's fixed one; the
	/// name is the local system user's.
	/// </summary>
	public static void fetchGamerInfo() => Answer<IFetchGamerInfoListener>(l => l.OuyaFetchGamerInfoOnSuccess(Guid.NewGuid().ToString(), Environment.UserName));
	public static void requestProductList(List<Purchasable> products) =>
		Answer<IGetProductsListener>(l => l.OuyaGetProductsOnSuccess(products.Select(p => new Product { identifier = p.productId }).ToList()));
	public static void requestReceiptList() => Answer<IGetReceiptsListener>(l => l.OuyaGetReceiptsOnSuccess(new List<Receipt>()));
	public static void requestPurchase(Purchasable product) => Answer<IPurchaseListener>(l => l.OuyaPurchaseOnFailure(1, "Nothing is sold here"));

	// The console's system pause and resume, delivered by the host.
	public static void onPause() => Answer<IPauseListener>(l => l.OuyaOnPause());
	public static void onResume() => Answer<IResumeListener>(l => l.OuyaOnResume());
}

public static class OuyaExampleCommon {
	public static int Player;
	public static bool GetButtonDown(OuyaSDK.KeyEnum button, int player) => false;
	public static bool GetButtonUp(OuyaSDK.KeyEnum button, int player) => false;
	public static float GetAxis(OuyaSDK.KeyEnum axis, int player) => 0;
}
