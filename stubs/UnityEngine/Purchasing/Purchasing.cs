// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initializes, then answers unpaid: every purchase
// fails (OnPurchaseFailed) and restoring answers false. Only a test's own call StandInStore.SetPaid(true) makes
// purchases succeed (ProcessPurchase).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StandInStore
	{
		internal static bool paid;

		public static void SetPaid(bool value)
		{
			paid = value;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// In this stub OnInitialized runs before Initialize returns, and OnInitializeFailed is
			// never called; Unity IAP reports either outcome later, once the store answers.
			listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
		}
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The product type is dropped here, so consumable, non-consumable and subscription
			// products all behave alike.
			products.Add(new Product(new ProductDefinition(id)));
			return this;
		}
	}

	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> all;

		internal ProductCollection(List<Product> all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.Find(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	internal class StoreController : IStoreController
	{
		private readonly IStoreListener listener;
		private int transactions;

		public ProductCollection products { get; private set; }

		public StoreController(IStoreListener listener, List<Product> all)
		{
			this.listener = listener;
			products = new ProductCollection(all);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);

			if (product == null)
				listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
			else if (!StandInStore.paid)
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			else
			{
				product.receipt = "stand-in-receipt-" + (++transactions);
				// In this stub the PurchaseProcessingResult is ignored, so a purchase answered
				// Pending is never delivered again; Unity IAP keeps such a purchase until it is
				// confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}

	internal class ExtensionProvider : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}
}
