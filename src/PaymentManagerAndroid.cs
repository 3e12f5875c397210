/*
 * Static bridge to the Android in-app billing manager for four products. init() registers the SKUs
 * and subscribes the handlers once, then loads the store. A successful setup leads to product
 * retrieval, which marks the manager inited, broadcasts init to the IAP-tagged object and connects
 * leaderboards. purchase() and restore() act only while canBuy is true. A successful purchase sets
 * NoAds; SKUs 2 to 4 also add PiePoints, and the IAP object is told to deactivate its buttons.
 */
using UnityEngine;

public class PaymentManagerAndroid : MonoBehaviour
{
    public const string NOADS_1 = "com.valriro.pewdiecannon.noads1";
    public const string NOADS_2 = "com.valriro.pewdiecannon.noads2";
    public const string NOADS_3 = "com.valriro.pewdiecannon.noads3";
    public const string NOADS_4 = "com.valriro.pewdiecannon.noads4";

    static bool _isInited;

    /// <summary>
    /// Guards the one-time registration in init(). setCanInit() re-arms it, after which the next
    /// init() adds the products and subscribes the handlers again.
    /// </summary>
    static bool canInit = true;

    /// <summary>
    /// Stays false until product retrieval finishes, is cleared when a purchase starts and is set
    /// again in OnProductPurchased. While it is false, purchase() and restore() do nothing.
    /// </summary>
    static bool canBuy;

    public static void init()  {
        if(canInit) {
            canInit = false;

            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(NOADS_1);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(NOADS_2);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(NOADS_3);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(NOADS_4);

            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        }

        // Runs on every init() call, not only the first.
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.loadStore();
    }

    public static void setCanInit()
    {
        canInit = true;
    }

    public static void purchase(string SKU)  {
        if (canBuy) {
            // An SKU already in the inventory is not bought again; restore() is called instead.
            if(!SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(SKU)) {
                canBuy = false;
                SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(SKU);
            } else {
                restore();
            }
        }
    }

    public static void consume(string SKU)  {
        SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(SKU);
    }

    public static void restore()  {
        if (canBuy) {
            // Owning any of the four SKUs restores NoAds. With none owned, nothing happens and no
            // message is shown.
            if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(NOADS_1) || SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(NOADS_2) || SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(NOADS_3) || SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(NOADS_4)) {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("NoAds", 1);

                GameObject button = GameObject.FindWithTag("IAP");
                if (button != null) {
                    // Sent by name, so any component under that object with a matching method
                    // reacts, and no receiver is required.
                    button.BroadcastMessage("deactivateInAppPurchase", SendMessageOptions.DontRequireReceiver);
                }

                AndroidMessage.Create("Success", "The purchase was successful");
            }
        }
    }

    public static bool isInited
    {
        get {  return _isInited; }
    }

    //private methods

    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)  {
        switch (purchase.SKU)
        {
            // NOADS_1 only removes ads; the other three add 300, 500 or 2000 PiePoints first. An
            // SKU outside these four still reaches the NoAds code below.
            case NOADS_1:
                break;
            case NOADS_2:
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PiePoints", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints") + 300);
                GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints").ToString();
                break;
            case NOADS_3:
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PiePoints", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints") + 500);
                GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints").ToString();
                break;
            case NOADS_4:
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PiePoints", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints") + 2000);
                GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PiePoints").ToString();
                break;
        }

        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("IlluminatiGeneral", 1, 1, 0, "illuminati_evil laugh");

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("NoAds", 1);

        GameObject button = GameObject.FindWithTag("IAP");
        if (button != null) {
            button.BroadcastMessage("deactivateInAppPurchase", SendMessageOptions.DontRequireReceiver);
        }

        AndroidMessage.Create("Success", "The purchase was successful");
    }

    static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)  {
    }

    //Events
    static void OnProductPurchased(BillingResult result)  {
        if(result.isSuccess) {
            OnProcessingPurchasedProduct (result.purchase);
        } else {
            // Response code 7 goes to restore() rather than to the failure message.
            if(result.response == 7) {
                restore();
            } else {
                AndroidMessage.Create("Fail", "Purchase failed, please try again");
            }
        }

        // Reset after success and failure alike, so a failed purchase does not block later ones.
        canBuy = true;
    }

    static void OnProductConsumed(BillingResult result)  {
        if(result.isSuccess) {
            OnProcessingConsumeProduct (result.purchase);
        } else {
        }

        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    static void OnBillingConnected(BillingResult result)  {
        // Handles only the first setup result by unsubscribing itself. On failure no product
        // retrieval is requested, so canBuy stays false and purchases remain blocked.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if(result.isSuccess) {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        } else {
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    public static void OnRetriveProductsFinised(BillingResult result) {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;


        if(result.isSuccess) {
            // _isInited is set only after a successful retrieval, but canBuy below is set either
            // way.
            _isInited = true;

            GameObject button = GameObject.FindWithTag("IAP");
            if (button != null) {
                // Makes the IAP-tagged object's components run init again, so Purchase buttons
                // look up product prices.
                button.BroadcastMessage("init", SendMessageOptions.DontRequireReceiver);
            }
        } else {
        }

        canBuy = true;

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
        // Leaderboards connect only once product retrieval has reported back, whether it succeeded
        // or failed.
        GameObject.FindWithTag("Menu").GetComponent<LeaderBoards>().connect();
    }
}
