/*
 * Stand-in for the app store behind Unity IAP (UnityEngine.Purchasing). Initialize answers on a
 * later frame with the products asked for and their price strings from catalog.json beside the
 * program; a product missing there is unavailable. Purchases are declined (unpaid) and nothing is
 * owned. Only StandardPurchasingModule.useFakeStoreAlways, which the tests alone set, makes the
 * store approve purchases, as Unity's fake store does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    /// <summary>
    /// Only Complete exists here, while Unity IAP also has Pending.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    /// <summary>
    /// Only two reasons exist here, while Unity IAP has more, such as UserCancelled and
    /// PurchasingUnavailable.
    /// </summary>
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    /// <summary>
    /// Only NoProductsAvailable exists here, while Unity IAP also has PurchasingUnavailable and
    /// AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule instance;

        static StandardPurchasingModule() { Host.OnReset += () => instance = null; }

        public bool useFakeStoreAlways;

        public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
    }

    public class ConfigurationBuilder
    {
        internal StandardPurchasingModule module;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder { module = module }; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal Product[] products;

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        private class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            internal StandardPurchasingModule module;

            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                Host.nextFrame.Add(() =>
                {
                    if (product == null || !product.availableToPurchase)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (!module.useFakeStoreAlways)
                    {
                        Console.WriteLine("Store: purchase of " + productId + " declined");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                    else
                    {
                        product.hasReceipt = product.definition.type != ProductType.Consumable;
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    }
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, string> catalog = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalog.json")));
            Store store = new Store { listener = listener, module = builder.module };
            store.products = new ProductCollection
            {
                products = builder.products.Select(d => new Product
                {
                    definition = d,
                    availableToPurchase = catalog.ContainsKey(d.id),
                    metadata = new ProductMetadata { localizedPriceString = catalog.TryGetValue(d.id, out string price) ? price : "" }
                }).ToArray()
            };
            Host.nextFrame.Add(() =>
            {
                if (store.products.products.Any(p => p.availableToPurchase)) listener.OnInitialized(store, store);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }
}
