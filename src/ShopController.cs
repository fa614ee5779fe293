/*
 * Shows store prices and grants bought crystals. Start gives the purchaser a callback that fills
 * the price labels. BuyCrystal adds to the stored total, plays a sound, updates the label and
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {
    public Text crystalText;
    public Text[] priceTexts;
    public Purchaser purchaser;
    public void Start() {
        purchaser.refreshPrice = (UnityEngine.Purchasing.IStoreController storeController) => {
            for (int i = 0; i < storeController.products.all.Length; i++)
            {
                // Product i fills label i, so priceTexts needs at least as many entries as the
                // store has products; only the "Loading" placeholder is replaced.
                priceTexts[i].text = priceTexts[i].text.Replace("Loading", storeController.products.all[i].metadata.localizedPriceString);
            }
        };
    }
    public void BuyCrystal(int amount) {
        DataStorage.crystal += amount;
        GetComponent<SoundManager>().Play("buy");
        print("buy crystals " + amount);
        crystalText.text = DataStorage.crystal.ToString();
        // Saving at once keeps the new crystal total stored.
        DataStorage.instance.Save();
    }
}
