/*
 * Drives a garage screen where the player buys, picks or is granted cars and buys engine, brake
 * and steering upgrades for the car being shown. Car data comes from DataManager, and the current
 * choice is MenuManagement.selectedCarIndex. Progress is stored in PlayerPrefs, keyed either by
 * car index (selection, gasoline) or by car name (upgrade levels and values, reward flags). Each
 * upgrade purchase checks the level, charges coins, adds one fifth of the car's min-to-max range
 * and eases a slider to it. CalculateValues redraws the three sliders for a car, and CheckCar
 * picks the BUY, NEXT, SELECTED or locked look of the buy button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarUpgradesAndPurchase : MonoBehaviour
{
    public DataManager dataManager;
    public MenuManagement menuManagement;

    [Header("Engine,Brake,ControlSetupUI")]
    public float currentUpgradeValue;
    public float currentBrakePower;
    public float currentSteerAngle;
    public Slider engineUpgradeSlider;
    public Slider brakeUpgradeSlider;
    public Slider steerUpgradeSlider;
    /// <summary>
    /// Coin cost of each engine upgrade level; LoseCash is charged this amount and the price texts
    /// show it.
    /// </summary>
    public float engineUpgradePrice = 5000;

    public float brakeUpgradePrice = 5000;

    public float steerUpgradePrice = 5000;

    /// <summary>
    /// One wait object is reused by every yield of the easing coroutines. Its length is below one
    /// frame, so each loop step resumes about a frame later.
    /// </summary>
    WaitForSeconds lerpSeconds = new WaitForSeconds(0.0001f);
    /// <summary>
    /// Multiplied by Time.deltaTime to give the Lerp fraction per step. At 60 fps that is about
    /// 0.025, so roughly 2.5% of the remaining gap closes each frame.
    /// </summary>
    float lerpTime = 1.5f;

    public Button buyButton;
    public Button engineUpgradeButton;
    public Button brakeUpgradeButton;
    public Button steerUpgradeButton;
    public Button buyEngineUpgradeButton;
    public Button buyBrakeUpgradeButton;
    public Button buySteerUpgradeButton;
    public Image engineUpgradeFinishImage;
    public Image brakeUpgradeFinishImage;
    public Image steerUpgradeFinishImage;
    public GameObject engineBuyPanel;
    public GameObject brakeBuyPanel;
    public GameObject steerBuyPanel;
    public Text engineUpgradePriceText;
    public Text brakeUpgradePriceText;
    public Text controlUpgradePriceText;



    [SerializeField] public Image UnlockedImageCarClass;
    [SerializeField] public Image choosedCarImage;
    /// <summary>
    /// Index of the car last confirmed through PurchaseCar; CheckCar compares it with the shown car
    /// to decide on SELECTED.
    /// </summary>
    public int usedCar;
    public GameObject buyImage;
    public GameObject nextImage;
    public Text carLockedSeasonText;


    public GameObject menuPanel;
    public GameObject garagePanel;

    /// <summary>
    /// Read live from MenuManagement, so it follows any change made there, including the temporary
    /// swap in GiveCarReward.
    /// </summary>
    public int selectedCarIndex => menuManagement.selectedCarIndex;

    /// <summary>
    /// Filled from the singletons in Start; calls that use them before Start has run will hit unset
    /// references.
    /// </summary>
    GAManager gAManager;
    FirebaseManager firebaseManager;

    /// <summary>
    /// Only saves the shown car as the selection; no UI is touched.
    /// </summary>
    public void UseCar()
    {
        PlayerPrefs.SetInt("SelectedCarIndex", menuManagement.selectedCarIndex);
    }

    /// <summary>
    /// Swaps the garage panel for the menu panel.
    /// </summary>
    public void ReturnToMenu()
    {
        garagePanel.SetActive(false);
        menuPanel.SetActive(true);
    }

    /// <summary>
    /// Grants car[index] from the given list, which need not match the order of
    /// dataManager.carData.cars, then prepares its fuel and upgrade sliders without changing the
    /// player's current garage selection.
    /// </summary>
    public void GiveCarReward(int index, DataManager.Car.CarClass carClass, List<DataManager.Car> car)
    {
        UnlockedImageCarClass.gameObject.SetActive(false);

        // The reward is recorded before the UI and season values are recomputed, so both see the
        // new car.
        menuManagement.dataManager.playerData.BuyCarFromReward(index, car);

        menuManagement.UpdateUserUI();
        seasonManager.CalculateAgain();

        // The reward list can be ordered differently, so the car's position in the master list is
        // found by name. If no name matches, this is -1.
        int rewardCarIndex = dataManager.carData.cars.FindIndex(x => x.carName == car[index].carName);

        // The selection is swapped to the reward car for the calls below and put back at the end.
        // The property and the helpers all read menuManagement.selectedCarIndex.
        var savedGarageCarIndex = menuManagement.selectedCarIndex;

        menuManagement.selectedCarIndex = rewardCarIndex;

        // Both gasoline keys use the reward car's index, since selectedCarIndex on the next line
        // already returns rewardCarIndex.
        PlayerPrefs.SetFloat("CurrentGasoline" + rewardCarIndex, car[index].currentGasolineTankSize);

        PlayerPrefs.SetFloat("GasolineTank" + selectedCarIndex, car[index].currentGasolineTankSize);

        menuManagement.WriteCarGasolineValues();

        // Called while the selection points at the reward car, so the slider maxima come from the
        // same car whose name keys the stored values.
        CalculateValues(car[index].carName);

        menuManagement.selectedCarIndex = savedGarageCarIndex;
    }

    /// <summary>
    /// Index-based purchase path. It charges LoseCash(0), does not fill the season text or
    /// analytics, and for an owned car saves it and leaves the garage.
    /// </summary>
    public void PurchaseCar(int index)
    {
        // Sets the CarClassE key to 1; CheckCar reads keys of the form "CarClass" plus the car's
        // class name.
        PlayerPrefs.SetInt("CarClassE", 1);
        UnlockedImageCarClass.gameObject.SetActive(false);
        if (!dataManager.playerData.carAndUpgrades[index].isPurchased)
        {
            // The purchase steps run only when LoseCash returns true for the amount passed.
            if (menuManagement.dataManager.playerData.LoseCash(0))
            {
                menuManagement.dataManager.playerData.BuyCar(index);

                buyButton.GetComponentInChildren<Text>().text = "NEXT";

                menuManagement.UpdateUserUI();

                PlayerPrefs.SetFloat("CurrentGasoline" + index, menuManagement.dataManager.carData.cars[index].currentGasolineTankSize);
                menuManagement.WriteCarGasolineValues();
                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(true);
                menuManagement.ClosePriceText();
                seasonManager.CalculateAgain();
            }

        }
        else
        {
            // For a car already owned this path only stores the selection and returns to the menu;
            // usedCar and the SELECTED state are not updated here.
            PlayerPrefs.SetInt("SelectedCarIndex", index);
            ReturnToMenu();
        }
        // Runs on every path, so the upgrade sliders always end up showing the car at index.
        CalculateValues(dataManager.carData.cars[index].carName);
    }
    /// <summary>
    /// Buy button handler for the shown car. When the car is not yet owned it buys the car if the
    /// player can pay. When the car is owned it confirms it as the driven car, may start a pending
    /// race, and leaves the garage.
    /// </summary>
    public void PurchaseCar()
    {
        // The unlock price is read before the ownership check so the same figure is charged,
        // logged to analytics and sent to Firebase.
        var needCoin = menuManagement.dataManager.carData.cars[menuManagement.selectedCarIndex].neededCoinForUnlock;
        if (!dataManager.playerData.carAndUpgrades[menuManagement.selectedCarIndex].isPurchased)
        {
            // If LoseCash returns false the method skips straight to CalculateValues, and nothing
            // is bought or logged.
            if (menuManagement.dataManager.playerData.LoseCash(needCoin))
            {
                menuManagement.dataManager.playerData.BuyCar(menuManagement.selectedCarIndex);

                buyButton.GetComponentInChildren<Text>().text = "NEXT";

                menuManagement.UpdateUserUI();

                // A newly bought car starts with its current gasoline tank size as its stored
                // fuel. MenuManagement then writes the gasoline values and shows the gasoline
                // slider.
                PlayerPrefs.SetFloat("CurrentGasoline" + menuManagement.selectedCarIndex, menuManagement.dataManager.carData.cars[menuManagement.selectedCarIndex].currentGasolineTankSize);
                menuManagement.WriteCarGasolineValues();
                menuManagement.CloseGasolineSliderInGarage(true);
                menuManagement.priceText.gameObject.SetActive(false);
                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(true);
                UISoundManager.instance.PlayBuySoundException();
                menuManagement.ClosePriceText();
                // The float price is cast to int for the currency log, so any fraction is dropped.
                gAManager.LogCurrencySink((int)needCoin, GAManager.CurrencySource.Shop, GAManager.Currency.Coin, null);
                gAManager.SendPurchases(GAManager.PurchaseType.Car, "CarName " + menuManagement.dataManager.carData.cars[menuManagement.selectedCarIndex].carName);
                firebaseManager.LogCarPurchase(menuManagement.dataManager.carData.cars[menuManagement.selectedCarIndex].carName, needCoin);
                seasonManager.CalculateAgain();

            }
        }
        else
        {
            // The selection is saved under both SelectedCarIndex and SelectedCar.
            PlayerPrefs.SetInt("SelectedCarIndex", menuManagement.selectedCarIndex);
            PlayerPrefs.SetInt("SelectedCar", menuManagement.selectedCarIndex);
            // When the garage was opened from car selection before a race, confirming a car starts
            // that level at once. The flag is cleared afterwards so the next confirm only selects.
            if (menuManagement.isStartFromCarSelection == true)
            {
                menuManagement.StartGame(menuManagement._selectedLevel);
                menuManagement.isStartFromCarSelection = false;
            }
            // Later CheckCar calls show SELECTED for this car.
            usedCar = selectedCarIndex;
            choosedCarImage.gameObject.SetActive(true);
            buyButton.GetComponentInChildren<Text>().text = "SELECTED";
            nextImage.SetActive(false);
            ReturnToMenu();
        }
        // Refreshes the sliders for the shown car after either branch, including a failed
        // purchase.
        CalculateValues(dataManager.carData.cars[menuManagement.selectedCarIndex].carName);
    }
    /// <summary>
    /// Leaving the garage on a car the player does not own drops back to the saved selection, or
    /// index 0 if none was ever saved. An owned car becomes the saved selection. In both cases a
    /// pending start from car selection is cancelled.
    /// </summary>
    public void GoBack()
    {
        if (!dataManager.playerData.carAndUpgrades[menuManagement.selectedCarIndex].isPurchased)
        {
            // ChooseCar is handed the restored index so MenuManagement shows that car again.
            menuManagement.selectedCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
            menuManagement.ChooseCar(menuManagement.selectedCarIndex);
        }
        else
        {
            PlayerPrefs.SetInt("SelectedCarIndex", menuManagement.selectedCarIndex);
        }
        if (menuManagement.isStartFromCarSelection == true)
        {
            menuManagement.isStartFromCarSelection = false;
        }


    }
    /// <summary>
    /// Sets the buy button, its images and the gasoline slider for the shown car. A class counts as
    /// unlocked when "CarClass" plus the class name is 1. In a locked class, a car granted as a
    /// reward still shows NEXT; otherwise the locked image and the season that unlocks the class
    /// are shown.
    /// </summary>
    public void CheckCar()
    {
        bool isPurchased = dataManager.playerData.carAndUpgrades[menuManagement.selectedCarIndex].isPurchased;

        string carClass = dataManager.carData.cars[menuManagement.selectedCarIndex].carClass.ToString();

        // PlayerPrefs.GetInt returns 0 for a missing key, so a class counts as locked until its
        // flag has been written as 1.
        if (PlayerPrefs.GetInt("CarClass" + carClass) == 1)
        {
            UnlockedImageCarClass.gameObject.SetActive(false);
            if (!isPurchased)
            {
                buyButton.GetComponentInChildren<Text>().text = "BUY";
                menuManagement.CloseGasolineSliderInGarage(false);
                buyImage.SetActive(true);
                nextImage.gameObject.SetActive(false);
            }
            else
            {
                buyButton.GetComponentInChildren<Text>().text = "NEXT";
                menuManagement.CloseGasolineSliderInGarage(true);
                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(true);
                menuManagement.ClosePriceText();
            }

        }
        else
        {
            // The reward flag is keyed by car name, so it holds whatever the car's position in the
            // list.
            if (PlayerPrefs.GetInt("RewardCar" + dataManager.carData.cars[menuManagement.selectedCarIndex].carName) == 1)
            {
                UnlockedImageCarClass.gameObject.SetActive(false);
                choosedCarImage.gameObject.SetActive(false);

                buyButton.GetComponentInChildren<Text>().text = "NEXT";

                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(true);
                menuManagement.ClosePriceText();

            }
            else
            {

                buyButton.GetComponentInChildren<Text>().text = " ";

                UnlockedImageCarClass.gameObject.SetActive(true);

                choosedCarImage.gameObject.SetActive(false);

                menuManagement.CloseGasolineSliderInGarage(false);

                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(false);

                // Classes A to D map to seasons 5 down to 2, so a class D car reads "season 2".
                // Any other class leaves the previous season text unchanged.
                var getCarClassFromCurrentCar = dataManager.carData.cars[selectedCarIndex].carClass;
                switch (getCarClassFromCurrentCar)
                {
                    case DataManager.Car.CarClass.A:

                        carLockedSeasonText.text = "season 5";
                        break;
                    case DataManager.Car.CarClass.B:

                        carLockedSeasonText.text = "season 4";
                        break;
                    case DataManager.Car.CarClass.C:

                        carLockedSeasonText.text = "season 3";
                        break;
                    case DataManager.Car.CarClass.D:

                        carLockedSeasonText.text = "season 2";
                        break;
                }
            }
            // Returning here keeps the SELECTED and BUY logic below limited to cars in an unlocked
            // class.
            return;
        }
        // usedCar holds this component's own record of the car last chosen with PurchaseCar.
        // MenuManagement's Start hands it the saved selection.
        if (usedCar == menuManagement.selectedCarIndex)
        {
            choosedCarImage.gameObject.SetActive(true);
            buyButton.GetComponentInChildren<Text>().text = "SELECTED";
            nextImage.gameObject.SetActive(false);
            buyImage.SetActive(false);
        }
        else if (usedCar != menuManagement.selectedCarIndex)
        {

            if (isPurchased == true)
            {
                choosedCarImage.gameObject.SetActive(false);
                buyButton.GetComponentInChildren<Text>().text = "NEXT";
                buyImage.SetActive(false);
                nextImage.gameObject.SetActive(true);
                menuManagement.ClosePriceText();

            }
            else if (isPurchased == false)
            {
                choosedCarImage.gameObject.SetActive(false);
                buyButton.GetComponentInChildren<Text>().text = "BUY";
                menuManagement.CloseGasolineSliderInGarage(false);
                buyImage.SetActive(true);
                nextImage.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Looked up from SeasonManager.instance on every use, so it needs no setup in Start.
    /// </summary>
    private SeasonManager seasonManager => SeasonManager.instance;



    /// <summary>
    /// The singletons are cached first, since CheckUpgrades reads dataManager and the selected car
    /// index.
    /// </summary>
    private void Start()
    {
        gAManager = GAManager.instance;
        dataManager = DataManager.instance;
        menuManagement = MenuManagement.instance;
        firebaseManager = FirebaseManager.instance;
        // The prices come first, so CheckUpgrades puts "MAX. LEVEL" on a part at level 5.
        WriteUpgradeValues();
        CheckUpgrades();
    }


    /// <summary>
    /// Eases the slider toward targetValue, resuming roughly once per frame because the wait is
    /// shorter than a frame, and sets it there once within 0.1. currentVal is not read.
    /// </summary>
    IEnumerator MakeLerpEngine(Slider CurrSlider, float currentVal, float targetValue)
    {
        while (targetValue - CurrSlider.value > 0.1f)
        {
            CurrSlider.value = Mathf.Lerp(CurrSlider.value, targetValue, Time.deltaTime * lerpTime);
            yield return lerpSeconds;
        }
        CurrSlider.value = targetValue;
    }
    /// <summary>
    /// Works like MakeLerpEngine: the loop runs only while the target is more than 0.1 above the
    /// slider, so a lower target is set in one step. With a 100-unit gap at 60 fps, about 273 steps
    /// (around 4.5 s) pass before the final snap.
    /// </summary>
    IEnumerator MakeLerpSteer(Slider CurrSlider, float currentVal, float targetValue)
    {
        while (targetValue - CurrSlider.value > 0.1f)
        {
            CurrSlider.value = Mathf.Lerp(CurrSlider.value, targetValue, Time.deltaTime * lerpTime);
            yield return lerpSeconds;
        }
        CurrSlider.value = targetValue;
    }
    /// <summary>
    /// Works like MakeLerpEngine and MakeLerpSteer, on the brake slider.
    /// </summary>
    IEnumerator MakeLerpBrake(Slider CurrSlider, float currentVal, float targetValue)
    {
        while (targetValue - CurrSlider.value > 0.1f)
        {
            CurrSlider.value = Mathf.Lerp(CurrSlider.value, targetValue, Time.deltaTime * lerpTime);
            yield return lerpSeconds;
        }
        CurrSlider.value = targetValue;
    }



    /// <summary>
    /// Redraws the three upgrade rows for the shown car from its saved levels: level 5 shows the
    /// finish image and "MAX. LEVEL", any other level shows "+" and the price.
    /// </summary>
    public void CheckUpgrades()
    {
        // A car with no saved level reads 0, so it shows the "+" state.
        int engineUpgradeIndex = PlayerPrefs.GetInt("EngineUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);

        int brakeUpgradeIndex = PlayerPrefs.GetInt("BrakeUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);

        int steerUpgradeIndex = PlayerPrefs.GetInt("SteerUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);


        // Only exactly 5 counts as maxed; the Buy*Upgrade methods never store more, because they
        // only raise a level below 5.
        if (engineUpgradeIndex == 5)
        {
            engineUpgradeButton.GetComponentInChildren<Text>().text = "";

            engineUpgradeFinishImage.gameObject.SetActive(true);

            engineUpgradePriceText.text = "MAX. LEVEL";
        }
        else
        {
            engineUpgradeButton.GetComponentInChildren<Text>().text = "+";

            engineUpgradeFinishImage.gameObject.SetActive(false);

            // Plain float formatting is used here. A whole price such as 5000 gives "5000 C", the
            // same text WriteUpgradeValues produces with F0.
            engineUpgradePriceText.text = engineUpgradePrice + " C";

        }

        if (brakeUpgradeIndex == 5)
        {
            brakeUpgradeButton.GetComponentInChildren<Text>().text = "";

            brakeUpgradeFinishImage.gameObject.SetActive(true);

            brakeUpgradePriceText.text = "MAX. LEVEL";
        }
        else
        {
            brakeUpgradeButton.GetComponentInChildren<Text>().text = "+";

            brakeUpgradeFinishImage.gameObject.SetActive(false);

            brakeUpgradePriceText.text = brakeUpgradePrice + " C";

        }

        if (steerUpgradeIndex == 5)
        {
            steerUpgradeButton.GetComponentInChildren<Text>().text = "";

            steerUpgradeFinishImage.gameObject.SetActive(true);

            controlUpgradePriceText.text = "MAX. LEVEL";
        }
        else
        {
            steerUpgradeButton.GetComponentInChildren<Text>().text = "+";

            steerUpgradeFinishImage.gameObject.SetActive(false);

            controlUpgradePriceText.text = steerUpgradePrice + " C";

        }




    }

    /// <summary>
    /// Fills the buy-panel buttons and the row price texts with the current prices.
    /// </summary>
    public void WriteUpgradeValues()
    {
        // F0 rounds to a whole number, so 5000 is shown as "5000 C".
        buyEngineUpgradeButton.GetComponentInChildren<Text>().text = engineUpgradePrice.ToString("F0") + " C";

        buyBrakeUpgradeButton.GetComponentInChildren<Text>().text = brakeUpgradePrice.ToString("F0") + " C";

        buySteerUpgradeButton.GetComponentInChildren<Text>().text = steerUpgradePrice.ToString("F0") + " C";

        engineUpgradePriceText.text = engineUpgradePrice.ToString("F0") + " C";

        brakeUpgradePriceText.text = brakeUpgradePrice.ToString("F0") + " C";

        controlUpgradePriceText.text = steerUpgradePrice.ToString("F0") + " C";
    }

    /// <summary>
    /// Buys one engine level for the shown car. The stored torque rises by a fifth of the car's
    /// range, the slider eases to it, and the level, the UI and analytics are updated.
    /// </summary>
    public void BuyEngineUpgrade()
    {
        int upgradeIndex = PlayerPrefs.GetInt("EngineUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);

        // The && short-circuits, so a car already at level 5 is never charged. If LoseCash returns
        // false, nothing is saved.
        if ((upgradeIndex < 5) && (dataManager.playerData.LoseCash(engineUpgradePrice)))
        {


            currentUpgradeValue = PlayerPrefs.GetFloat("EngineTorque" + dataManager.carData.cars[selectedCarIndex].carName);

            // A stored 0 is treated as unset and is replaced with the car's minimum torque before
            // the step is added.
            if (currentUpgradeValue == 0)
            {
                PlayerPrefs.SetFloat("EngineTorque" + dataManager.carData.cars[selectedCarIndex].carName, dataManager.carData.cars[selectedCarIndex].minEngineTorque);

                currentUpgradeValue = PlayerPrefs.GetFloat("EngineTorque" + dataManager.carData.cars[selectedCarIndex].carName);
            }

            engineUpgradeSlider.minValue = 0;
            engineUpgradeSlider.maxValue = dataManager.carData.cars[selectedCarIndex].maxEngineTorque;

            // From the minimum, five steps reach the maximum. For example, min 200 and max 700
            // give 100 per step: 200, 300, 400, 500, 600, 700.
            float addStep = (dataManager.carData.cars[selectedCarIndex].maxEngineTorque - dataManager.carData.cars[selectedCarIndex].minEngineTorque) / 5;



            currentUpgradeValue += addStep;

            // The coroutine starts from the slider's present value. The new torque is saved at
            // once, while the bar catches up over the next frames.
            StartCoroutine(MakeLerpEngine(engineUpgradeSlider, engineUpgradeSlider.value, currentUpgradeValue));

            PlayerPrefs.SetFloat("EngineTorque" + dataManager.carData.cars[selectedCarIndex].carName, currentUpgradeValue);

            Panels(false, 0);

            upgradeIndex++;

            // The level is saved after the increment, so the analytics event below reports the
            // level just bought, from 1 to 5.
            PlayerPrefs.SetInt("EngineUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName, upgradeIndex);

            menuManagement.UpdateUserUI();

            gAManager.LogCurrencySink((int)engineUpgradePrice, GAManager.CurrencySource.Shop, GAManager.Currency.Coin, null);
            gAManager.SendPurchases(GAManager.PurchaseType.CarSetupEngine, "EngineLevel" + upgradeIndex);


        }
        // Runs whether or not a purchase happened, so a maxed car shows its finish state. This
        // method sets nothing when the level is below 5.
        if (upgradeIndex == 5)
        {
            engineUpgradeButton.GetComponentInChildren<Text>().text = "";

            engineUpgradeFinishImage.gameObject.SetActive(true);

        }
    }
    /// <summary>
    /// Brake version of BuyEngineUpgrade, using the brake power range and the BrakeTorque and
    /// BrakeUpgradeIndex keys.
    /// </summary>
    public void BuyBrakeUpgrade()
    {
        int upgradeIndex = PlayerPrefs.GetInt("BrakeUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);

        if ((upgradeIndex < 5) && (dataManager.playerData.LoseCash(brakeUpgradePrice)))
        {

            currentUpgradeValue = PlayerPrefs.GetFloat("BrakeTorque" + dataManager.carData.cars[selectedCarIndex].carName);

            if (currentUpgradeValue == 0)
            {
                PlayerPrefs.SetFloat("BrakeTorque" + dataManager.carData.cars[selectedCarIndex].carName, dataManager.carData.cars[selectedCarIndex].minBrakePower);

                currentUpgradeValue = PlayerPrefs.GetFloat("BrakeTorque" + dataManager.carData.cars[selectedCarIndex].carName);
            }

            brakeUpgradeSlider.minValue = 0;
            brakeUpgradeSlider.maxValue = dataManager.carData.cars[selectedCarIndex].maxBrakePower;

            float addStep = (dataManager.carData.cars[selectedCarIndex].maxBrakePower - dataManager.carData.cars[selectedCarIndex].minBrakePower) / 5;

            currentUpgradeValue += addStep;

            StartCoroutine(MakeLerpBrake(brakeUpgradeSlider, brakeUpgradeSlider.value, currentUpgradeValue));

            PlayerPrefs.SetFloat("BrakeTorque" + dataManager.carData.cars[selectedCarIndex].carName, currentUpgradeValue);

            Panels(false, 1);

            upgradeIndex++;

            PlayerPrefs.SetInt("BrakeUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName, upgradeIndex);

            menuManagement.UpdateUserUI();

            gAManager.LogCurrencySink((int)brakeUpgradePrice, GAManager.CurrencySource.Shop, GAManager.Currency.Coin, null);
            gAManager.SendPurchases(GAManager.PurchaseType.CarSetupBrake, "BrakeLevel" + upgradeIndex);


        }
        // Unlike the engine path, this also restores "+" and hides the finish image when the level
        // is below 5.
        if (upgradeIndex == 5)
        {
            brakeUpgradeButton.GetComponentInChildren<Text>().text = "";
            brakeUpgradeFinishImage.gameObject.SetActive(true);
        }
        else
        {
            brakeUpgradeButton.GetComponentInChildren<Text>().text = "+";
            brakeUpgradeFinishImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Steering version of BuyEngineUpgrade, using the steer angle range and the SteerAngle and
    /// SteerUpgradeIndex keys.
    /// </summary>
    public void BuySteerUpgrade()
    {
        int upgradeIndex = PlayerPrefs.GetInt("SteerUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName);

        if ((upgradeIndex < 5) && (dataManager.playerData.LoseCash(steerUpgradePrice)))
        {

            currentUpgradeValue = PlayerPrefs.GetFloat("SteerAngle" + dataManager.carData.cars[selectedCarIndex].carName);

            if (currentUpgradeValue == 0)
            {
                PlayerPrefs.SetFloat("SteerAngle" + dataManager.carData.cars[selectedCarIndex].carName, dataManager.carData.cars[selectedCarIndex].minSteerAngle);

                currentUpgradeValue = PlayerPrefs.GetFloat("SteerAngle" + dataManager.carData.cars[selectedCarIndex].carName);
            }

            steerUpgradeSlider.minValue = 0;
            steerUpgradeSlider.maxValue = dataManager.carData.cars[selectedCarIndex].maxSteerAngle;

            // For example, min 20 and max 45 give 5 per step, so five steps from 20 reach 45.
            float addStep = (dataManager.carData.cars[selectedCarIndex].maxSteerAngle - dataManager.carData.cars[selectedCarIndex].minSteerAngle) / 5;

            currentUpgradeValue += addStep;

            StartCoroutine(MakeLerpSteer(steerUpgradeSlider, steerUpgradeSlider.value, currentUpgradeValue));

            PlayerPrefs.SetFloat("SteerAngle" + dataManager.carData.cars[selectedCarIndex].carName, currentUpgradeValue);

            Panels(false, 2);

            upgradeIndex++;

            PlayerPrefs.SetInt("SteerUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName, upgradeIndex);

            menuManagement.UpdateUserUI();

            gAManager.LogCurrencySink((int)steerUpgradePrice, GAManager.CurrencySource.Shop, GAManager.Currency.Coin, null);
            gAManager.SendPurchases(GAManager.PurchaseType.CarSetupSteer, "SteerLevel" + upgradeIndex);


        }
        if (upgradeIndex == 5)
        {
            steerUpgradeButton.GetComponentInChildren<Text>().text = "";

            steerUpgradeFinishImage.gameObject.SetActive(true);
        }
        else
        {
            steerUpgradeButton.GetComponentInChildren<Text>().text = "+";

            steerUpgradeFinishImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the engine buy panel only when the car is below level 5; a maxed row ignores the
    /// click.
    /// </summary>
    public void UpgradeEngineTorque()
    {
        if (PlayerPrefs.GetInt("EngineUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName) < 5)
        {
            Panels(true, 0);
        }
    }

    public void UpgradeBrakePower()
    {
        if (PlayerPrefs.GetInt("BrakeUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName) < 5)
        {
            Panels(true, 1);
        }
    }
    public void UpgradeSteerAngle()
    {
        if (PlayerPrefs.GetInt("SteerUpgradeIndex" + dataManager.carData.cars[selectedCarIndex].carName) < 5)
        {
            Panels(true, 2);
        }
    }

    /// <summary>
    /// Sets all three sliders for the named car to their stored values. Each value still at 0 is
    /// first seeded from the car's current torque, brake power or steer angle. CarName must belong
    /// to the car at menuManagement.selectedCarIndex, because the names key the stored values while
    /// the index picks the maxima.
    /// </summary>
    public void CalculateValues(string CarName)
    {

        var engineUpgradeFloat = PlayerPrefs.GetFloat("EngineTorque" + CarName);
        var brakeUpgradeFloat = PlayerPrefs.GetFloat("BrakeTorque" + CarName);
        var steerUpgradeFloat = PlayerPrefs.GetFloat("SteerAngle" + CarName);
        // Slider maxima come from the shown car, as in the Buy*Upgrade methods.
        int realIndex = menuManagement.selectedCarIndex;
        // A bar still easing toward an earlier car's upgrade would pull this car's bar.
        StopAllCoroutines();
       
        // A value saved as 0 looks the same as a missing key, so both lead to seeding.
        if (engineUpgradeFloat != 0)
        {

            engineUpgradeSlider.minValue = 0;
            engineUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxEngineTorque;
            engineUpgradeSlider.value = engineUpgradeFloat;
        }
        else
        {

            engineUpgradeSlider.minValue = 0;
            engineUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxEngineTorque;
            // Saving the seeded value means the next Buy*Upgrade call starts from this current
            // torque rather than the minimum.
            PlayerPrefs.SetFloat("EngineTorque" + CarName, dataManager.carData.cars[menuManagement.selectedCarIndex].currentEngineTorque);
            engineUpgradeSlider.value = dataManager.carData.cars[menuManagement.selectedCarIndex].currentEngineTorque;
        }

        if (brakeUpgradeFloat != 0)
        {
            brakeUpgradeSlider.minValue = 0;
            brakeUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxBrakePower;
            brakeUpgradeSlider.value = brakeUpgradeFloat;
        }
        else
        {
            brakeUpgradeSlider.minValue = 0;
            brakeUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxBrakePower;
            brakeUpgradeSlider.value = dataManager.carData.cars[menuManagement.selectedCarIndex].currentBrakePower;
            PlayerPrefs.SetFloat("BrakeTorque" + CarName, dataManager.carData.cars[menuManagement.selectedCarIndex].currentBrakePower);
        }

        if (steerUpgradeFloat != 0)
        {
            steerUpgradeSlider.minValue = 0;
            steerUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxSteerAngle;
            steerUpgradeSlider.value = steerUpgradeFloat;
        }
        else
        {
            steerUpgradeSlider.minValue = 0;
            steerUpgradeSlider.maxValue = dataManager.carData.cars[realIndex].maxSteerAngle;
            steerUpgradeSlider.value = dataManager.carData.cars[menuManagement.selectedCarIndex].currentSteerAngle;
            PlayerPrefs.SetFloat("SteerAngle" + CarName, dataManager.carData.cars[menuManagement.selectedCarIndex].currentSteerAngle);
        }
    }

    /// <summary>
    /// Closes the engine buy panel without buying.
    /// </summary>
    public void CloseEngineBuyPanel()
    {
        Panels(false, 0);
    }
    public void CloseBrakeBuyPanel()
    {
        Panels(false, 1);
    }
    public void CloseSteerAngle()
    {
        Panels(false, 2);
    }

    /// <summary>
    /// Panel id 0 is engine, 1 is brake and 2 is steering; any other id changes nothing.
    /// </summary>
    public void Panels(bool isOpen, int panelID)
    {
        if (panelID == 0)
        {
            engineBuyPanel.SetActive(isOpen);
        }
        if (panelID == 1)
        {
            brakeBuyPanel.SetActive(isOpen);
        }
        if (panelID == 2)
        {
            steerBuyPanel.SetActive(isOpen);
        }
    }

}
