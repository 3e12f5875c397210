/*
 * Store button for one product, chosen by priceList. Its enum name appended to the shared SKU
 * prefix forms the SKU passed to PaymentManagerAndroid, so noads3 matches NOADS_3. init runs on
 * enable and again by broadcast once products load. It shows the price, or disables the button
 * once NoAds is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Purchase : MonoBehaviour
{
    public TextMeshProUGUI price;

    public enum Products
    {
        noads1,
        noads2,
        noads3,
        noads4,
        restore,
    }

    public Products priceList;
    public string preprendString;

    private void OnEnable()
    {
        init();
    }

    public void init()
    {
        // Restore buttons keep the text and state they were set up with.
        if (priceList != Products.restore)
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("NoAds") == 1)
            {
                deactivateInAppPurchase();
            }
            else
            {
                showProductPrice();
            }
        }
    }

    public void showProductPrice()
    {
        GoogleProductTemplate p = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails("com.valriro.pewdiecannon." + priceList.ToString());
        if (p != null)
        {
            if (priceList != Products.noads4)
            {
                // Keeps the first digits-separator-digits run of the store price, so 1.99 with a
                // currency sign becomes 1.99, then appends preprendString.
                price.text = System.Text.RegularExpressions.Regex.Match(p.price, @"\d+[\.\,]\d+") + preprendString;
            }
            else
            {
                price.text = "<#65A266FF>Best </color>" + System.Text.RegularExpressions.Regex.Match(p.price, @"\d+[\.\,]\d+") + preprendString + "<#65A266FF> Deal!</color>";
            }

            GetComponent<Button>().interactable = true;
        }
        else
        {
            // With no details yet, the button waits disabled until a later init call finds them.
            price.text = "Loading";
            GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Reached by name through BroadcastMessage from PaymentManagerAndroid, which is why it can
    /// stay private.
    /// </summary>
    void deactivateInAppPurchase()
    {
        if (priceList != Products.restore)
        {
            GetComponent<Button>().interactable = false;
            price.text = string.Empty;
        }
    }

    public void purchase()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Button", 1, null, 0, null);

        PaymentManagerAndroid.purchase("com.valriro.pewdiecannon." + priceList.ToString());
    }

    public void restore()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Button", 1, null, 0, null);

        PaymentManagerAndroid.restore();
    }
}
