// Stand-in for Unity's billing service (UnityEngine.Purchasing): the store opens at the next frame
// with every added product on sale, but no payment is ever taken: each purchase is answered at the
// next frame as declined, and a restore finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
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

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule ();

		StandardPurchasingModule ()
		{
		}

		public static StandardPurchasingModule Instance ()
		{
			return instance;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition (string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; }
		public string storeSpecificId => id;
		public ProductType type { get; }
	}

	public class Product
	{
		public Product (ProductDefinition definition, bool availableToPurchase)
		{
			this.definition = definition;
			this.availableToPurchase = availableToPurchase;
		}

		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		internal ProductCollection (IEnumerable<Product> products)
		{
			all = products.ToList ();
		}

		/// <summary>The product with this id, or null when the store has none.</summary>
		public Product WithID (string id)
		{
			return all.FirstOrDefault (p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs (Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition> ();

		ConfigurationBuilder ()
		{
		}

		public static ConfigurationBuilder Instance (IPurchasingModule module)
		{
			return new ConfigurationBuilder ();
		}

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			definitions.Add (new ProductDefinition (id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers at the next frame: initialized with every added product on sale.</summary>
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = builder.definitions.Select (d => new Product (d, true)).ToList ();
			Host.Later (() => listener.OnInitialized (new Controller (listener, products), new Extensions ()));
		}

		/// <summary>Takes no payment: every purchase fails at the next frame as declined.</summary>
		class Controller : IStoreController
		{
			readonly IStoreListener listener;

			public Controller (IStoreListener listener, List<Product> products)
			{
				this.listener = listener;
				this.products = new ProductCollection (products);
			}

			public ProductCollection products { get; }

			public void InitiatePurchase (Product product)
			{
				Host.Later (() => listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined));
			}
		}

		class Extensions : IExtensionProvider
		{
			readonly AppleExtensions apple = new AppleExtensions ();

			public T GetExtension<T> () where T : IStoreExtension
			{
				if (apple is T extension) {
					return extension;
				}
				return default;
			}
		}

		/// <summary>Nothing was ever bought, so a restore reports false at the next frame.</summary>
		class AppleExtensions : IAppleExtensions
		{
			public void RestoreTransactions (Action<bool> callback)
			{
				Host.Later (() => callback?.Invoke (false));
			}
		}
	}
}
