/*
 * Shows and sells wheel rims for the car selected in the menu. GetRims fills four wheel-position
 * lists from the selected spawned car's WheelDrive. These lists are indexed in parallel with
 * rimPrices, rimButtons and isPurchased, so their counts must match. OpenRim previews a rim and
 * either saves it as the car's choice under "CarRim" plus the car name or opens the buy panel.
 * PurchaseRim charges cash and records ownership, CancelPurchase restores the saved rim, and
 * CheckRimForEveryCar rebuilds labels and ownership from player data when the car changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RimUpgrades : MonoBehaviour
{
    /// <summary>
    /// Prices, buttons and isPurchased share indexes; Start adds one false to isPurchased per
    /// button.
    /// </summary>
    public List<float> rimPrices = new List<float>();
    public List<Button> rimButtons = new List<Button>();
    public List<bool> isPurchased = new List<bool>();

    public List<GameObject> FrontLeftRims = new List<GameObject>();
    public List<GameObject> FrontRightRims = new List<GameObject>();
    public List<GameObject> RearLeftRims = new List<GameObject>();
    public List<GameObject> RearRightRims = new List<GameObject>();
    public GameObject buyPanel;

    public int selectedRimIndex;

    public Button buyButton;
    public Button closeButton;

    DataManager dataManager;
    MenuManagement menuManagement;
    GAManager gAManager;

    /// <summary>
    /// Shows one rim on all four wheels without changing the selection, purchase state or saved
    /// choice; an index outside the lists throws.
    /// </summary>
    public void OpenRimSingle(int index)
    {
        //Disable all rims firstly.
        for (int i = 0; i < FrontLeftRims.Count; i++)
        {
            FrontLeftRims[i].SetActive(false);
            FrontRightRims[i].SetActive(false);
            RearLeftRims[i].SetActive(false);
            RearRightRims[i].SetActive(false);
        }

        FrontLeftRims[index].SetActive(true);
        FrontRightRims[index].SetActive(true);
        RearLeftRims[index].SetActive(true);
        RearRightRims[index].SetActive(true);
    }

    public void OpenRim(int index)
    {
        // Stored so SelectOrPurchaseRim and PurchaseRim act on the previewed rim.
        selectedRimIndex = index;

        //Disable all rims firstly.
        for (int i = 0; i < FrontLeftRims.Count; i++)
        {
            FrontLeftRims[i].SetActive(false);
            FrontRightRims[i].SetActive(false);
            RearLeftRims[i].SetActive(false);
            RearRightRims[i].SetActive(false);
        }

        FrontLeftRims[index].SetActive(true);
        FrontRightRims[index].SetActive(true);
        RearLeftRims[index].SetActive(true);
        RearRightRims[index].SetActive(true);


        SelectOrPurchaseRim();
    }


    public void BuyPanel(bool isOpen)
    {
        buyPanel.SetActive(isOpen);
    }

    public void SelectOrPurchaseRim()
    {
        //If rim is not purchased
        if (!isPurchased[selectedRimIndex])
        {
            BuyPanel(true);
        }
        else
        {
            // The key is "CarRim" followed by the car name, e.g. "CarRimX" for a car named X;
            // ChooseRim, CancelPurchase and Start read the same key.
            PlayerPrefs.SetInt("CarRim" + dataManager.carData.cars[menuManagement.selectedCarIndex].carName, selectedRimIndex);
            Debug.Log("Rim selected");

            BuyPanel(false);
        }
        // The selection marker follows the previewed rim even when it is not owned.
        selectedUiOpen(selectedRimIndex);
    }

    public void PurchaseRim()
    {
        // LoseCash decides the outcome; when it returns false nothing changes, and the preview and
        // buy panel stay as they were.
        if (dataManager.playerData.LoseCash(rimPrices[selectedRimIndex]))
        {
            Debug.Log("Purchased!");
            rimButtons[selectedRimIndex].GetComponentInChildren<Text>().text = "USE";
            isPurchased[selectedRimIndex] = true;
            dataManager.playerData.PurchaseRim(selectedRimIndex, dataManager.carData.cars[MenuManagement.instance.selectedCarIndex].carName);
            dataManager.SavePlayerData();
            menuManagement.UpdateUserUI();
            // The bought rim is shown but not written to the "CarRim" key; selecting it again
            // through OpenRim saves it.
            OpenRimSingle(selectedRimIndex);
            buyPanel.SetActive(false);
            
            // The price is cast to int for analytics, so 149.9 is logged as 149.
            gAManager.LogCurrencySink((int)rimPrices[selectedRimIndex],GAManager.CurrencySource.Shop,GAManager.Currency.Coin,null);
            gAManager.SendPurchases(GAManager.PurchaseType.Rim,"Rim"+selectedRimIndex);
        }
        else
        {
            Debug.Log("Not enough Cash");
        }
    }

    public void CancelPurchase()
    {
        // A car with no saved rim reads 0 here, so cancelling falls back to rim 0.
        int selectedRim = PlayerPrefs.GetInt("CarRim" + dataManager.carData.cars[menuManagement.selectedCarIndex].carName);

        for (int i = 0; i < FrontLeftRims.Count; i++)
        {
            FrontLeftRims[i].SetActive(false);
            FrontRightRims[i].SetActive(false);
            RearLeftRims[i].SetActive(false);
            RearRightRims[i].SetActive(false);
        }

        FrontLeftRims[selectedRim].SetActive(true);
        FrontRightRims[selectedRim].SetActive(true);
        RearLeftRims[selectedRim].SetActive(true);
        RearRightRims[selectedRim].SetActive(true);

        selectedUiOpen(selectedRim);
    }

    public void CheckRimForEveryCar(string CarName)
    {
        //Reset previous car info
        for (int i = 0; i < rimButtons.Count; i++)
        {
            // Every button first shows its price with a " C" suffix, e.g. 500 becomes "500 C", and
            // is marked unowned, so nothing carries over from the previous car.
            rimButtons[i].GetComponentInChildren<Text>().text = rimPrices[i].ToString()+" C";
            isPurchased[i] = false;
        }
    

        for (int j = 0; j < dataManager.playerData.carAndUpgrades.Count; j++)
        {
            if (dataManager.playerData.carAndUpgrades[j].carName == CarName)
            {
                // Each stored rimIndex is used directly as a button index, so it must be below
                // rimButtons.Count.
                for (int i = 0; i < dataManager.playerData.carAndUpgrades[j].rimIndex.Count; i++)
                {
                    rimButtons[dataManager.playerData.carAndUpgrades[j].rimIndex[i]].GetComponentInChildren<Text>().text = "USE";
                    isPurchased[dataManager.playerData.carAndUpgrades[j].rimIndex[i]] = true;
                }
            }
        }

        ChooseRim(CarName);
    }

    /// <summary>
    /// Must run after the selected car is spawned; clearing first keeps the previous car's wheel
    /// objects out of the lists.
    /// </summary>
    public void GetRims()
    {
        FrontLeftRims.Clear();
        FrontRightRims.Clear();
        RearLeftRims.Clear();
        RearRightRims.Clear();

        FrontLeftRims.AddRange(MenuManagement.instance.spawnedCars[MenuManagement.instance.selectedCarIndex].GetComponent<WheelDrive>().frontLeft);
        FrontRightRims.AddRange(MenuManagement.instance.spawnedCars[MenuManagement.instance.selectedCarIndex].GetComponent<WheelDrive>().frontRight);
        RearLeftRims.AddRange(MenuManagement.instance.spawnedCars[MenuManagement.instance.selectedCarIndex].GetComponent<WheelDrive>().rearLeft);
        RearRightRims.AddRange(MenuManagement.instance.spawnedCars[MenuManagement.instance.selectedCarIndex].GetComponent<WheelDrive>().rearRight);
    }

    public void ChooseRim(string CarName)
    {
        int selectedRim = PlayerPrefs.GetInt("CarRim" + CarName);
        OpenRimSingle(selectedRim);
        selectedUiOpen(selectedRim);
    }

    // Start is called before the first frame update
    void Start()
    {
        // These singletons must exist before this Start runs, because the last line of Start
        // already reads car data through them.
        dataManager = DataManager.instance;
        menuManagement = MenuManagement.instance;
        gAManager = GAManager.instance;

        buyButton.onClick.AddListener(() => { PurchaseRim(); });
        closeButton.onClick.AddListener(() => { CancelPurchase(); });

        for (int i = 0; i < rimButtons.Count; i++)
        {
            isPurchased.Add(false);
        }

        selectedUiOpen(PlayerPrefs.GetInt("CarRim" + dataManager.carData.cars[menuManagement.selectedCarIndex].carName));
    }


    /// <summary>
    /// Child 3 of each button holds the marker image; all markers are turned off and then only the
    /// chosen one is enabled.
    /// </summary>
    void selectedUiOpen(int selected)
    {
        for (int i = 0; i < rimButtons.Count; i++)
        {
            rimButtons[i].transform.GetChild(3).GetComponent<Image>().enabled = false;
        }

        rimButtons[selected].transform.GetChild(3).GetComponent<Image>().enabled = true;
    }
}
