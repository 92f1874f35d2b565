using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Store listener that registers the gold and cube packs as consumables and sends each purchase
/// outcome to the callbacks set by the last BuyProductID call.
/// </summary>
public class UnityIap : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Static, so the connection outlives any one instance; Start only initialises while this is
	/// null.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	#region Singleton
	private static UnityIap _instance;
	/// <summary>
	/// Uses any instance already in the scene, else creates a new object carrying one.
	/// </summary>
	public static UnityIap Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UnityIap> ();
				if (!_instance) {
					var go = new GameObject (typeof(UnityIap).ToString ());
					_instance = (UnityIap)go.AddComponent<UnityIap> ();
				}
			}
			return _instance;
		}
	}

	public virtual void Awake () {
		if(_instance == null) {
			_instance = this;
		}

		// Kept across scene loads so store events arriving later still reach a live listener.
		DontDestroyOnLoad (gameObject);
	}
	#endregion

	static string kProductIDConsumable    = "consumable";    
	static string kProductIDNonConsumable = "nonconsumable"; 
	static string kProductIDSubscription  = "subscription";  

	/// <summary>
	/// Only one pending purchase is tracked: each BuyProductID call replaces both callbacks. Either
	/// may be null.
	/// </summary>
	public Action<JSONObject> _resultOK = null;
	public Action _resultError = null;

	// Use this for initialization
	void Start () {
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null) {
			// Begin to configure our connection to Purchasing
			InitializePurchasing ();
		}
	}

	public string GetProductPrice(string productId) {
		if (m_StoreController != null) {
			Product product = m_StoreController.products.WithID (productId);
			if (product != null) {
				return product.metadata.localizedPriceString;
			}
		}

		// Empty until the store has initialised, or when the ID is unknown, so callers must cope
		// with no price.
		return string.Empty;
	}

	public IStoreController GetStoreController() {
		return m_StoreController;
	}

	public void InitializePurchasing () {
		// If we have already connected to Purchasing ...
		if (IsInitialized ()) {
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		var googlePlayConfiguration = builder.Configure<IGooglePlayConfiguration>();

		googlePlayConfiguration.SetPublicKey(Define.GooglePubkey);
		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		for (int i = 0; i < Define.SHOP_GOLD_IDS.Count; i++) {
			// Every pack is consumable, so it can be bought again and must be delivered by
			// ProcessPurchase each time.
			builder.AddProduct(Define.SHOP_GOLD_IDS[i].productID, ProductType.Consumable);
		}
		for (int i = 0; i < Define.SHOP_CUBE_IDS.Count; i++) {
			builder.AddProduct(Define.SHOP_CUBE_IDS[i].productID, ProductType.Consumable);
		}
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	bool IsInitialized () {
		// Both references are set together in OnInitialized; either one missing means the store is
		// not ready.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public void BuyProductID (string productId, Action<JSONObject> OK, Action Error) {
		// Stored first so the immediate error paths below and the later store events all use the
		// same pair.
		_resultOK = OK;
		_resultError = Error;
		try {
			if (IsInitialized () && m_StoreController != null) {
				Product product = m_StoreController.products.WithID (productId);
				// Unknown IDs, or products the store won't sell right now, fail at once instead of
				// reaching the store.
				if (product != null && product.availableToPurchase) {
					// The outcome arrives later in ProcessPurchase or OnPurchaseFailed.
					m_StoreController.InitiatePurchase (product);
				} else {
					if (_resultError != null) {
						_resultError ();
					}
				} 
			} else {
				if (_resultError != null) {
					_resultError ();
				}
			}
		} catch (Exception) {
			// Any exception from the store call is reported through the error callback rather than
			// thrown to the caller.
			if (_resultError != null) {
				_resultError ();
			}
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases () {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized ()) {
			// ... stop restoring.
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||  
			Application.platform == RuntimePlatform.OSXPlayer) {

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) => {
			});
		}
	}


	//  
	// --- IStoreListener
	//
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed (InitializationFailureReason error) {
		// Purchasing set-up has not succeeded.
		if (_resultError != null) {
			// Fires the callbacks of whichever purchase was last started; none are set unless
			// BuyProductID already ran.
			_resultError ();
		}
	}
		
	/// <summary>
	/// Returns Complete on every path, including failures, so the store treats each transaction as
	/// finished either way.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		// A consumable product has been purchased by this user.
		if (String.Equals (args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal)) {
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals (args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal)) {
		}
		// Or ... a subscription product has been purchased by this user.
		else if (String.Equals (args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal)) {
		}

		// A purchase without a receipt is reported as an error.
		if (args.purchasedProduct.hasReceipt) {
			if (ValidatePurchaseReceipt (args.purchasedProduct)) {
				string tmp = args.purchasedProduct.receipt;

				if (_resultOK != null) {
					// The receipt carries its payload as an escaped JSON string; these
					// replacements unwrap it so Payload parses as an object. Example:
					// "Payload":"{\"a\":1}" becomes "Payload":{"a":1}.
					tmp = tmp.Replace("\\\"", "\"");
					tmp = tmp.Replace("\"{", "{");
					tmp = tmp.Replace("}\"", "}");
					// Remaining doubled backslashes are removed entirely, not reduced to one.
					tmp = tmp.Replace("\\\\", "");
					JSONObject Payload = new JSONObject(tmp).GetField("Payload");
					_resultOK (Payload);
				} else if (_resultError != null) {
					_resultError ();
				}
			} else {
				if (_resultError != null) {
					_resultError ();
				}
			}
		} else {
			if (_resultError != null) {
				_resultError ();
			}
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	private bool ValidatePurchaseReceipt(Product p) {
		string receipt = p.receipt;
		bool validPurchase = true;
		string prodIdentifier = String.Empty;
		// Checks the receipt against the GooglePlayTangle and AppleTangle data and the app's
		// bundle identifier.
		var validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.bundleIdentifier);
		try {
			var result = validator.Validate (receipt);
			foreach (IPurchaseReceipt productReceipt in result) {
				prodIdentifier = productReceipt.productID;
			}
		} catch (IAPSecurityException) {
			Debug.LogError ("Invalid receipt");
			validPurchase = false;
		}
		return validPurchase;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed.
		if (_resultError != null) {
			_resultError ();
		}
	}
}
