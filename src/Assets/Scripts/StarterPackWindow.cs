/*
 * Sells a single real-money starter pack through StoreManager. Show registers the window as the
 * store listener, OK starts the purchase behind the loading window, and ProcessPurchase grants the
 * pack and logs it to Analytics. Granting the pack adds 24 hours of unlimited energy, turns off
 * ads, gives one booster of each kind and 30 coins, and closes the window through the cancel path.
 * Store failures hide the loading window and show an error.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class StarterPackWindow : Window, IStoreListener
{
    public event Action clickCloseButtonEvent;

    private LoadingWindow loadingWindow;

    /// <summary>
    /// The one item this window sells, priced in rubles at 15, which is also the amount logged to
    /// Analytics.
    /// </summary>
    private Tovar tovar = new Tovar() { isActive = true, productId = "com.lanvedex.starter_pack", name = "Набор новичка", description = "Безлимитные жизни на сутки. Отключение рекламы. По 1 бустеру каждого вида. 30 монет", isMoney = true, cost = 15 };

    public override void Show(bool animation = true)
    {
        base.Show(animation);

        loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
        // Without this registration the purchase started in OnClickOkButton would report its
        // result to the previous listener.
        StoreManager.Instance.SetStoreListener(this);
    }

    public override void Hide(bool animation = true)
    {
        base.Hide(animation);
        clickCloseButtonEvent = null;
    }

    public void OnClickCancelButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        if (clickCloseButtonEvent != null)
        {
            clickCloseButtonEvent();
        }
    }

    public void OnClickOkButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
        loadingWindow.Show(false);
        StoreManager.Instance.BayProduct(tovar.productId);
    }

    private void CompletePurchase(string productId)
    {
        AudioManager.Instance.PlaySound(Config.SOUND_SHOP_PURCASE);

        switch (productId)
        {
            case "com.lanvedex.starter_pack":
                Player.IsEnergyInfinity = true;
                // Same ticks rule as the shop: with 0 the 24 hours count from now, otherwise they
                // extend the stored end date.
                if (Player.EndDateEnergyInfinity == 0)
                {
                    Player.EndDateEnergyInfinity = DateTime.UtcNow.AddHours(24).Ticks;
                }
                else
                {
                    Player.EndDateEnergyInfinity = new DateTime(Player.EndDateEnergyInfinity).AddHours(24).Ticks;
                }
                Player.IsShowAds = false;
                WindowManager.Instance.GetTopBar().SetEnergyInfinty();
                Player.BoostSwap += 1;
                Player.BoostBreak += 1;
                Player.BoostRemove += 1;
                Player.BoostFind += 1;
                Player.Coins += 30;
                // Records that the pack has been bought.
                Player.IsPurchasedStarterPack = true;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                // Fires clickCloseButtonEvent so that the subscriber closes the window once the
                // pack is granted.
                OnClickCancelButton();
                break;
            // Grants permanent energy the same way ShopWindow does. Any other id grants nothing.
            case "com.lanvedex.energy_forever":
                Player.IsEnergyInfinity = true;
                Player.EndDateEnergyInfinity = 0;
                Player.IsShowAds = false;
                WindowManager.Instance.GetTopBar().SetEnergyInfinty();
                break;
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        loadingWindow.Hide(false);
        var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
        errorWindow.clickCloseButtonEvent += () =>
        {
            errorWindow.Hide(false);
            // A connection error closes the starter pack window as well.
            Hide();
        };
        errorWindow.Show("Ошибка соединения", "Не удалось подключиться к магазину. Проверьте интернет соединение", true);
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
    {
        loadingWindow.Hide(false);
        var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
        errorWindow.clickCloseButtonEvent += () =>
        {
            errorWindow.Hide();
        };
        errorWindow.Show("Ошибка", "Не удалось совершить покупку", true);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        loadingWindow.Hide(false);
        CompletePurchase(args.purchasedProduct.definition.id);
        // Logs this window's single product and price whatever id arrived.
        Analytics.Transaction(tovar.productId, tovar.cost, "RUB", args.purchasedProduct.receipt, null);
        return PurchaseProcessingResult.Complete;
    }
}
