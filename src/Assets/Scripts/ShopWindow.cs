/*
 * Runs an in-game shop in which each entry of the tovars table is bound by array index to a
 * UiTovar button. Show registers this window as the store listener and refreshes which entries are
 * available. A click opens a confirmation dialog: real-money items go through StoreManager, while
 * coin-priced items are paid for on the spot. Both paths end in CompletePurchase, which maps a
 * product id to changes in Player state and the top bar. Store callbacks close the loading window
 * and show errors, or grant the product and log it to Analytics.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class ShopWindow : Window, IStoreListener
{
    public event Action clickCloseButtonEvent;

    [SerializeField]
    private GameObject restoreGameObject;
    /// <summary>
    /// Matched to tovars by position, so it needs at least as many entries as tovars; Start and
    /// UpdateTovars index it by the tovars loop counter.
    /// </summary>
    [SerializeField]
    private UiTovar[] uiTovars;
    /// <summary>
    /// Fetched in Show, so the store callbacks and click handlers assume Show has already run.
    /// </summary>
    private LoadingWindow loadingWindow;

    /// <summary>
    /// Catalogue in display order; its index is what a UiTovar reports on click. Entries with
    /// isMoney true are priced in rubles and sold through the store, and the rest are priced in
    /// coins. The first three entries are the timed and permanent energy products that UpdateTovars
    /// switches off.
    /// </summary>
    private Tovar[] tovars = new Tovar[] {
        new Tovar(){isActive = true, productId = "com.lanvedex.energy_24hours",      name = "Безлимитные жизни на 24 часа",           description = "Безлимитные жизни на 24 часа и отключение рекламы",            isMoney = true,     cost = 15},
        new Tovar(){isActive = true, productId = "com.lanvedex.energy_7days",       name = "Безлимитные жизни на неделю",         description = "Безлимитные жизни на 7 дней и отключение рекламы",             isMoney = true,     cost = 29},
        new Tovar(){isActive = true, productId = "com.lanvedex.energy_forever",     name = "Безлимитные жизни навсегда",           description = "Безлимитные жизни и отключение рекламы навсегда",              isMoney = true,     cost = 169},
        new Tovar(){isActive = true, productId = "com.lanvedex.coins_50",      name = "50 монет",                          description = "50 внутриигровых монет",                             isMoney = true,     cost = 15},
        new Tovar(){isActive = true, productId = "com.lanvedex.coins_150",      name = "150 монет",                         description = "150 внутриигровых монет",                            isMoney = true,     cost = 29},
        new Tovar(){isActive = true, productId = "com.lanvedex.coins_500",      name = "500 монет",                         description = "500 внутриигровых монет",                            isMoney = true,     cost = 75},
        new Tovar(){isActive = true, productId = "boost_swap",        name = "Бустер «Поменять»",          description = "Один бустер, который меняет фишки местами",     isMoney = false,    cost = 15},
        new Tovar(){isActive = true, productId = "boost_swap_10",     name = "10 бустеров «Поменять»",     description = "10 бустеров, которые меняют фишки местами",     isMoney = false,    cost = 100},
        new Tovar(){isActive = true, productId = "boost_swap_50",     name = "50 бустеров «Поменять»",     description = "50 бустеров, которые меняют фишки местами",     isMoney = false,    cost = 400},
        new Tovar(){isActive = true, productId = "boost_break",       name = "Бустер «Разбить»",           description = "Один бустер, который разбивает одну степень цепей и льда",      isMoney = false,    cost = 15},
        new Tovar(){isActive = true, productId = "boost_break_10",    name = "10 бустеров «Разбить»",      description = "10 бустеров, которые разбивают одну степень цепей и льда",      isMoney = false,    cost = 100},
        new Tovar(){isActive = true, productId = "boost_break_50",    name = "50 бустеров «Разбить»",      description = "50 бустеров, которые разбивают одну степень цепей и льда",      isMoney = false,    cost = 400},
        new Tovar(){isActive = true, productId = "boost_remove",      name = "Бустер «Убрать»",            description = "Один бустер, который убирает фишку с поля",     isMoney = false,    cost = 15},
        new Tovar(){isActive = true, productId = "boost_remove_10",   name = "10 бустеров «Убрать»",       description = "Добавляет 10 бустеров, которые убирают фишку с поля",     isMoney = false,    cost = 100},
        new Tovar(){isActive = true, productId = "boost_remove_50",   name = "50 бустеров «Убрать»",       description = "Добавляет 50 бустеров, которые убирают фишку с поля",     isMoney = false,    cost = 400},
        new Tovar(){isActive = true, productId = "boost_find",        name = "Бустер «Найти»",             description = "Один бустер, который находит длинное слово",    isMoney = false,    cost = 15},
        new Tovar(){isActive = true, productId = "boost_find_10",     name = "10 бустеров «Найти»",        description = "Добавляет 10 бустеров, которые находят длинное слово",    isMoney = false,    cost = 100},
        new Tovar(){isActive = true, productId = "boost_find_50",     name = "50 бустеров «Найти»",        description = "Добавляет 50 бустеров, которые находят длинное слово",    isMoney = false,    cost = 400},
    };

    private void Start()
    {
        // The restore button is kept only on the iOS player and hidden on every other platform.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            restoreGameObject.SetActive(false);
        }

        for (var loop = 0; loop < tovars.Length; loop++)
        {
            // Each button learns its own index so that clickButtonEvent can hand it back to
            // OnClickTovarButton.
            uiTovars[loop].SetIndex(loop);
            uiTovars[loop].SetActive(tovars[loop].isActive);
            uiTovars[loop].clickButtonEvent += OnClickTovarButton;
        }
    }

    /// <summary>
    /// Becoming the store listener here means that later ProcessPurchase and failure callbacks
    /// reach this window, and not whichever window registered before it.
    /// </summary>
    public override void Show(bool animation = true)
    {
        base.Show(animation);

        AudioManager.Instance.PlaySound(Config.SOUND_SHOP_SHOW);
        loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
        StoreManager.Instance.SetStoreListener(this);
        UpdateTovars();
    }

    public override void Hide(bool animation = true)
    {
        base.Hide(animation);
        clickCloseButtonEvent = null;
    }

    private void UpdateTovars()
    {
        // EndDateEnergyInfinity of 0 with IsEnergyInfinity set means the permanent energy was
        // bought, so the 24-hour, 7-day and permanent offers are switched off. Nothing in this
        // class turns them back on.
        if (Player.IsEnergyInfinity && Player.EndDateEnergyInfinity == 0)
        {
            tovars[0].isActive = false;
            tovars[1].isActive = false;
            tovars[2].isActive = false;
        }

        for (var loop = 0; loop < tovars.Length; loop++)
        {
            uiTovars[loop].SetActive(tovars[loop].isActive);
        }
    }

    /// <summary>
    /// Shared by the coin path and ProcessPurchase. An id that is not in the switch only plays the
    /// sound and refreshes the list.
    /// </summary>
    private void CompletePurchase(string productId)
    {
        AudioManager.Instance.PlaySound(Config.SOUND_SHOP_PURCASE);

        switch (productId)
        {
            case "com.lanvedex.energy_24hours":
                Player.IsEnergyInfinity = true;
                // 0 means no end date is stored, so the 24 hours run from now. Otherwise they are
                // added to the stored end, for example an end at 18:00 becomes 18:00 the next day.
                // Both values are DateTime ticks.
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
                break;
            case "com.lanvedex.energy_7days":
                Player.IsEnergyInfinity = true;
                if (Player.EndDateEnergyInfinity == 0)
                {
                    Player.EndDateEnergyInfinity = DateTime.UtcNow.AddDays(7).Ticks;
                }
                else
                {
                    Player.EndDateEnergyInfinity = new DateTime(Player.EndDateEnergyInfinity).AddDays(7).Ticks;
                }
                Player.IsShowAds = false;
                WindowManager.Instance.GetTopBar().SetEnergyInfinty();
                break;
            case "com.lanvedex.energy_forever":
                Player.IsEnergyInfinity = true;
                // Setting the end to 0 marks energy as permanent, which is the state UpdateTovars
                // checks for.
                Player.EndDateEnergyInfinity = 0;
                Player.IsShowAds = false;
                WindowManager.Instance.GetTopBar().SetEnergyInfinty();
                break;
            case "com.lanvedex.coins_50":
                // Coin packs also refresh the top bar, while the booster cases only change Player
                // counters.
                Player.Coins += 50;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case "com.lanvedex.coins_150":
                Player.Coins += 150;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case "com.lanvedex.coins_500":
                Player.Coins += 500;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case "boost_swap":
                Player.BoostSwap += 1;
                break;
            case "boost_swap_10":
                Player.BoostSwap += 10;
                break;
            case "boost_swap_50":
                Player.BoostSwap += 50;
                break;
            case "boost_break":
                Player.BoostBreak += 1;
                break;
            case "boost_break_10":
                Player.BoostBreak += 10;
                break;
            case "boost_break_50":
                Player.BoostBreak += 50;
                break;
            case "boost_remove":
                Player.BoostRemove += 1;
                break;
            case "boost_remove_10":
                Player.BoostRemove += 10;
                break;
            case "boost_remove_50":
                Player.BoostRemove += 50;
                break;
            case "boost_find":
                Player.BoostFind += 1;
                break;
            case "boost_find_10":
                Player.BoostFind += 10;
                break;
            case "boost_find_50":
                Player.BoostFind += 50;
                break;
        }

        // Re-evaluated after every grant, so buying the permanent energy hides the energy offers
        // at once.
        UpdateTovars();
    }

    /// <summary>
    /// No setup is done here; the window only reacts to the failure and purchase callbacks.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        loadingWindow.Hide(false);
        var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
        // Closing the error also closes the shop, because the store could not be reached.
        errorWindow.clickCloseButtonEvent += () =>
        {
            errorWindow.Hide(false);
            Hide();
        };
        errorWindow.Show("Ошибка соединения", "Не удалось подключиться к магазину. Проверьте интернет соединение", true);
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
    {
        loadingWindow.Hide(false);
        var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
        // A failed purchase only dismisses the error and leaves the shop open for another try.
        errorWindow.clickCloseButtonEvent += () =>
        {
            errorWindow.Hide();
        };
        errorWindow.Show("Ошибка", "Не удалось совершить покупку", true);
    }

    /// <summary>
    /// The product is granted before the Analytics lookup, so a purchased id that is not in tovars
    /// is still handed to CompletePurchase but is not logged. Returning Complete tells Unity IAP
    /// that the purchase has been fully handled.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        loadingWindow.Hide(false);
        CompletePurchase(args.purchasedProduct.definition.id);

        Tovar tovar = null;
        // The loop does not break, so if ids were duplicated the last matching entry would be
        // used.
        for (var loop = 0; loop < tovars.Length; loop++)
        {
            if (tovars[loop].productId == args.purchasedProduct.definition.id)
            {
                tovar = tovars[loop];
            }
        }

        if (tovar != null)
        {
            // The ruble price from the local table is logged, not a price read from the store
            // product.
            Analytics.Transaction(tovar.productId, tovar.cost, "RUB", args.purchasedProduct.receipt, null);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnClickCloseButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        if (clickCloseButtonEvent != null)
        {
            clickCloseButtonEvent();
        }
    }

    public void OnClickTovarButton(int tovarIndex)
    {
        // tovarIndex comes from UiTovar.SetIndex, so it falls within 0 to tovars.Length - 1.
        var tovar = tovars[tovarIndex];

        // Ignores clicks on entries that UpdateTovars switched off, such as energy after the
        // permanent purchase.
        if (!tovar.isActive)
        {
            return;
        }

        var messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
        // New handlers are added to the shared MessageWindow on every click, and the lambdas
        // capture this tovar.
        messageWindow.clickCancelButtonEvent += () =>
        {
            messageWindow.Hide(true);
        };
        messageWindow.clickOkButtonEvent += () =>
        {
            // For real-money items the dialog closes and the loading window stays up until a store
            // callback such as ProcessPurchase or OnPurchaseFailed hides it.
            if (tovar.isMoney)
            {
                messageWindow.Hide(false);
                loadingWindow.Show(false);
                StoreManager.Instance.BayProduct(tovar.productId);
            }
            else
            {
                // Coin purchases are checked and settled locally. For example, 120 coins and
                // boost_swap_10 at cost 100 leave 20 coins and add 10 BoostSwap, while 90 coins
                // leads to the error window.
                if (Player.Coins >= tovar.cost)
                {
                    messageWindow.Hide(true);
                    // Coins are deducted before CompletePurchase grants the item, and the top bar
                    // is updated to the new balance.
                    Player.Coins -= tovar.cost;
                    WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                    CompletePurchase(tovar.productId);
                }
                else
                {
                    var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
                    errorWindow.clickCloseButtonEvent += () =>
                    {
                        errorWindow.Hide(false);
                        // Closing the shortage error also closes the confirmation dialog behind
                        // it.
                        messageWindow.Hide();
                    };
                    errorWindow.Show("Ошибка!", "Недостаточно монет для покупки", true);
                }
            }
        };
        // Body text is the description plus a question, with the currency word chosen by isMoney.
        messageWindow.Show(tovar.name, string.Format("{0}\nХотите купить за {1} {2}?", tovar.description, tovar.cost, tovar.isMoney ? "рублей" : "монет"), true);
    }

    public void OnClickRestoreButton()
    {
        loadingWindow.Show(false);
        // The callback gets true or false. The loading window is hidden in both cases, and only
        // false shows an error.
        StoreManager.Instance.RestorePurchase((result) =>
        {
            loadingWindow.Hide(false);
            if (!result)
            {
                var errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
                errorWindow.clickCloseButtonEvent += () =>
                {
                    errorWindow.Hide(false);
                };
                errorWindow.Show("Ошибка!", "Не удалось восстановить покупки", true);
            }
        });
    }
}
