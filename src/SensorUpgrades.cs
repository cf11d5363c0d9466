/*
 * Sells front and rear parking sensors for the car selected in MenuManagement. Start writes the
 * price labels and caches the MenuManagement, DataManager and GAManager singletons.
 * CheckSensorStatus switches each button between a "+" with its price and a purchased image with
 * "added". The buy methods charge cash through LoseCash. They record the purchase by car name and
 * log the spend only when the charge succeeds, then refresh the user UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensorUpgrades : MonoBehaviour
{
    public Button frontSensorBuyButton;
    public Button rearSensorBuyButton;
    public MenuManagement menuManagement;
    public DataManager dataManager;

    /// <summary>
    /// Prices are floats in coins; they are truncated to int when logged, so 2500 logs as 2500.
    /// </summary>
    public float frontSensorPrice = 2500;
    public float rearSensorPrice = 2500;
    public Text frontSensorPriceText, rearSensorPriceText;

    public Image frontSensorPurchasedImage, rearSensorPurchasedImage;
    
    GAManager gAManager;

    public GameObject frontSensorBuyPanel;
    public GameObject rearSensorBuyPanel;


    void Start()
    {
        // Shown with a " C" suffix, for example "2500 C".
        frontSensorPriceText.text = frontSensorPrice.ToString()+" C";
        rearSensorPriceText.text = rearSensorPrice.ToString()+" C";

        menuManagement = MenuManagement.instance;
        dataManager = DataManager.instance;
        gAManager = GAManager.instance;
    }

    public void CheckSensorStatus()
    {
        bool frontIsPurchased, rearIsPurchased;
        int carIndex;

        // selectedCarIndex indexes both playerData.carAndUpgrades and carData.cars, so the two
        // lists must be in the same car order.
        carIndex = menuManagement.selectedCarIndex;

        frontIsPurchased = dataManager.playerData.carAndUpgrades[carIndex].isFrontSensorPurchased;
        rearIsPurchased = dataManager.playerData.carAndUpgrades[carIndex].isRearSensorPurchased;

        if (frontIsPurchased)
        {
            frontSensorBuyButton.GetComponentInChildren<Text>().text = "";
            frontSensorPurchasedImage.gameObject.SetActive(true);
            frontSensorPriceText.text = ("added");
        }
        else
        {
            frontSensorBuyButton.GetComponentInChildren<Text>().text = "+";
            frontSensorPurchasedImage.gameObject.SetActive(false);
            frontSensorPriceText.text = (frontSensorPrice+" C");
        }

        if (rearIsPurchased)
        {
            rearSensorBuyButton.GetComponentInChildren<Text>().text = "";
            rearSensorPurchasedImage.gameObject.SetActive(true);
            rearSensorPriceText.text = ("added");
        }
        else
        {
            rearSensorBuyButton.GetComponentInChildren<Text>().text = "+";
            rearSensorPurchasedImage.gameObject.SetActive(false);
            rearSensorPriceText.text = (rearSensorPrice+" C");
        }


    }


    /// <summary>
    /// The buy panel opens only when the selected car lacks that sensor; otherwise the call does
    /// nothing.
    /// </summary>
    public void OpenFrontSensorPanel()
    {
        int carIndex;
        carIndex = menuManagement.selectedCarIndex;
        if (!dataManager.playerData.carAndUpgrades[carIndex].isFrontSensorPurchased)
        {
            frontSensorBuyPanel.SetActive(true);
        }
    }

    public void OpenRearSensorPanel()
    {
        int carIndex;
        carIndex = menuManagement.selectedCarIndex;
        if (!dataManager.playerData.carAndUpgrades[carIndex].isRearSensorPurchased)
        {
            rearSensorBuyPanel.SetActive(true);
        }
    }


    public void BuyFrontSensor()
    {
        int carIndex;
        carIndex = menuManagement.selectedCarIndex;

        if (!dataManager.playerData.carAndUpgrades[carIndex].isFrontSensorPurchased)
        {
            string carName;
            carName = dataManager.carData.cars[carIndex].carName;

        

            // LoseCash's result gates the purchase: on false nothing is recorded, the status is
            // not refreshed, and no spend is logged.
            if (dataManager.playerData.LoseCash(frontSensorPrice))
            {
                dataManager.playerData.PurchaseFrontSensor(carName);
                CheckSensorStatus();
                gAManager.LogCurrencySink((int)frontSensorPrice, GAManager.CurrencySource.Shop, GAManager.Currency.Coin);
            }
        }
        else
        {
            // An already-purchased sensor closes the panel instead of charging again.
            frontSensorBuyPanel.SetActive(false);
        }
        // Runs on every path so the displayed cash is always refreshed.
        menuManagement.UpdateUserUI();
    }

    public void BuyRearSensor()
    {
        int carIndex;
        carIndex = menuManagement.selectedCarIndex;

        if (!dataManager.playerData.carAndUpgrades[carIndex].isRearSensorPurchased)
        {
            string carName;
            carName = dataManager.carData.cars[carIndex].carName;


            // Same charge-then-record order as the front sensor; a failed charge only prints a
            // message and leaves the panel as it is.
            if (dataManager.playerData.LoseCash(rearSensorPrice))
            {
                dataManager.playerData.PurchaseRearSensor(carName);
                CheckSensorStatus();
                gAManager.LogCurrencySink((int)rearSensorPrice, GAManager.CurrencySource.Shop, GAManager.Currency.Coin);
            }
            else
            {
                print("not enough cash");
            }
        }

        menuManagement.UpdateUserUI();
    }
}
