// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): answers on a later frame, none owned, every purchase declined.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing;

public enum ProductType
{
    NonConsumable    }

public enum PurchaseProcessingResult
{
    Complete    }

public enum PurchaseFailureReason
{
    PaymentDeclined    }

public enum InitializationFailureReason
{
    NoProductsAvailable    }

public interface IStoreListener
{
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public interface IStoreExtension
{
}

public interface IExtensionProvider
{
    T GetExtension<T>() where T : IStoreExtension;
}

public interface IAppleExtensions : IStoreExtension
{
    void RestoreTransactions(Action<bool> callback);
}

public interface IPurchasingModule
{
}

public class StandardPurchasingModule : IPurchasingModule
{
    private static StandardPurchasingModule instance;

    public static StandardPurchasingModule Instance()
    {
        return instance ?? (instance = new StandardPurchasingModule());
    }
}

public static class GooglePlay
{
    public const string Name = "GooglePlay";
}

public static class AppleAppStore
{
    public const string Name = "AppleAppStore";
}

public class IDs : IEnumerable<KeyValuePair<string, string>>
{
    private readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

    public void Add(string id, params string[] stores)
    {
        foreach (var store in stores)
            storeToId[store] = id;
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
        return storeToId.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class ProductDefinition
{
    public string id { get; private set; }
    public string storeSpecificId { get; private set; }
    public ProductType type { get; private set; }

    public ProductDefinition(string id, string storeSpecificId, ProductType type)
    {
        this.id = id;
        this.storeSpecificId = storeSpecificId;
        this.type = type;
    }
}

public class ProductMetadata
{
    public string localizedPriceString { get; private set; }
    public string localizedTitle { get; private set; }
    public string localizedDescription { get; private set; }
    public string isoCurrencyCode { get; private set; }
    public decimal localizedPrice { get; private set; }

    public ProductMetadata(string priceString, string title, string description, string currencyCode,
        decimal localizedPrice)
    {
        localizedPriceString = priceString;
        localizedTitle = title;
        localizedDescription = description;
        isoCurrencyCode = currencyCode;
        this.localizedPrice = localizedPrice;
    }

    public ProductMetadata() : this("", "", "", "", 0m)
    {
    }
}

public class Product
{
    public ProductDefinition definition { get; private set; }
    public ProductMetadata metadata { get; private set; }
    public bool availableToPurchase { get; private set; }
    public string transactionID { get; private set; }
    public string receipt { get; private set; }
    public bool hasReceipt => !string.IsNullOrEmpty(receipt);

    internal Product(ProductDefinition definition, ProductMetadata metadata)
    {
        this.definition = definition;
        this.metadata = metadata;
        availableToPurchase = true;
    }
}

public class ProductCollection
{
    private readonly Product[] products;

    public ProductCollection(IEnumerable<Product> products)
    {
        this.products = products.ToArray();
    }

    public Product[] all => products;

    public Product WithID(string id)
    {
        return products.FirstOrDefault(p => p.definition.id == id) ??
               products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }
}

public class PurchaseEventArgs
{
    public Product purchasedProduct { get; private set; }
}

public class ConfigurationBuilder
{
    private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

    private ConfigurationBuilder()
    {
    }

    /// <summary>
    /// Both module arguments are ignored in this stub and no store is configured, while Unity IAP
    /// builds its store setup from the modules given.
    /// </summary>
    public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
    {
        return new ConfigurationBuilder();
    }

    /// <summary>
    /// The store IDs are ignored in this stub and the store-specific id is always the product id,
    /// while Unity IAP takes it from the entry in storeIDs for the current store. A second
    /// AddProduct with the same id replaces the earlier definition.
    /// </summary>
    public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
    {
        definitions.RemoveAll(d => d.id == id);
        definitions.Add(new ProductDefinition(id, id, type));
        return this;
    }

    internal List<ProductDefinition> Definitions => definitions;
}

public static class UnityPurchasing
{
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        // Every product gets empty metadata (empty strings and a price of 0) and no receipt, while
        // Unity IAP fills in localized title, price and currency from the store.
        var products = builder.Definitions.Select(d => new Product(d, new ProductMetadata())).ToList();
        SdkCallbackPump.Later(() =>
        {
            if (products.Count == 0)
            {
                Debug.Log("billing: initialize failed " + InitializationFailureReason.NoProductsAvailable);
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            Debug.Log("billing: initialized, " + products.Count + " product(s), none owned");
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            listener.OnInitialized(controller, new StandInExtensionProvider());
        });
    }
}

internal class StandInStoreController : IStoreController
{
    private readonly IStoreListener listener;

    public StandInStoreController(IStoreListener listener, ProductCollection products)
    {
        this.listener = listener;
        this.products = products;
    }

    public ProductCollection products { get; private set; }

    public void InitiatePurchase(Product product)
    {
        var id = product != null && product.definition != null ? product.definition.id : "(none)";
        SdkCallbackPump.Later(() =>
        {
            Debug.Log("billing: purchase " + id + " not paid (" + PurchaseFailureReason.PaymentDeclined + ")");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        });
    }
}

internal class StandInExtensionProvider : IExtensionProvider
{
    private readonly StandInAppleExtensions apple = new StandInAppleExtensions();

    public T GetExtension<T>() where T : IStoreExtension
    {
        if (apple is T extension)
            return extension;
        return default(T);
    }
}

internal class StandInAppleExtensions : IAppleExtensions
{
    public void RestoreTransactions(Action<bool> callback)
    {
        SdkCallbackPump.Later(() =>
        {
            Debug.Log("billing: restore finished, nothing to restore");
            if (callback != null)
                callback(true);
        });
    }
}
