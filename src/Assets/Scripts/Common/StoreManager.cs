/*
 * Wraps Unity IAP in one persistent object. Awake registers the product catalogue and starts
 * initialization, and store callbacks are relayed to the single listener set through
 * SetStoreListener. After a successful initialization, the controller and extension provider are
 * kept for purchases and for restoring through the Apple extension. After a failure, the reason is
 * kept to answer purchase attempts made before success.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener
{
	private static StoreManager instance;

	public static StoreManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject("StoreManager");
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<StoreManager>();
			}

			return instance;
		}
	}

	private IStoreController storeController;
	private IExtensionProvider extensionProvider;
	private InitializationFailureReason initializeFailureReason;
	private IStoreListener storeListener;

	private void Awake()
	{
		// Initialization finishes later through OnInitialized or OnInitializeFailed, so
		// storeController and extensionProvider stay null until then.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("com.lanvedex.energy_24hours", ProductType.Consumable);
		builder.AddProduct("com.lanvedex.energy_7days", ProductType.Consumable);
		builder.AddProduct("com.lanvedex.energy_forever", ProductType.NonConsumable);
		builder.AddProduct("com.lanvedex.coins_50", ProductType.Consumable);
		builder.AddProduct("com.lanvedex.coins_150", ProductType.Consumable);
		builder.AddProduct("com.lanvedex.coins_500", ProductType.Consumable);
		builder.AddProduct("com.lanvedex.starter_pack", ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	public void SetStoreListener(IStoreListener storeListener)
	{
		this.storeListener = storeListener;
	}

	public void BayProduct(string productId)
	{
		// Until initialization succeeds, a purchase reports the stored failure reason instead;
		// that is the enum's default value if no failure has arrived yet.
		if (storeController == null)
		{
			storeListener.OnInitializeFailed(initializeFailureReason);
			return;
		}

		storeController.InitiatePurchase(productId);
	}

	public void RestorePurchase(Action<bool> callback)
	{
		if (extensionProvider == null)
		{
			callback(false);
			return;
		}

		extensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		extensionProvider = extensions;

		// A listener set after this call is not told about the earlier initialization.
		if (storeListener != null)
		{
			storeListener.OnInitialized(controller, extensions);
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		initializeFailureReason = error;

		if (storeListener != null)
		{
			storeListener.OnInitializeFailed(error);
		}
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
	{
		storeListener.OnPurchaseFailed(item, p);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		return storeListener.ProcessPurchase(args);
	}
}
