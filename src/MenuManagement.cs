using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The garage's centre: the selected car, the coin text, the gasoline slider and the start of a level.
/// </summary>
public class MenuManagement : MonoBehaviour
{
    public static MenuManagement instance;

    public enum CurrentGameMode { Normal, Hell, Rush }

    public DataManager dataManager;
    public int selectedCarIndex;

    public CarUpgradesAndPurchase carUpgradesAndPurchase;
    public RimUpgrades rimUpgrades;
    public SensorUpgrades sensorUpgrades;
    public PlateUpgrades plateUpgrades;

    /// <summary>The garage's car objects, one per car in carData order.</summary>
    public List<GameObject> spawnedCars = new List<GameObject>();

    public Text priceText;
    public Text coinText;
    public Slider gasolineSlider;

    public bool isStartFromCarSelection;
    public int _selectedLevel;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        selectedCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
    }

    /// <summary>Runs after the shop scripts' Start, which fill what ChooseCar reads.</summary>
    private void Start()
    {
        dataManager = DataManager.instance;
        carUpgradesAndPurchase.usedCar = selectedCarIndex;
        ChooseCar(selectedCarIndex);
        UpdateUserUI();
    }

    /// <summary>Makes the garage follow the car at index: the car shown, its state, upgrades, sensors, rims and plates.</summary>
    public void ChooseCar(int index)
    {
        selectedCarIndex = index;
        var car = dataManager.carData.cars[index];

        for (int i = 0; i < spawnedCars.Count; i++)
        {
            spawnedCars[i].SetActive(i == index);
        }

        priceText.gameObject.SetActive(true);
        priceText.text = car.neededCoinForUnlock + " C";

        carUpgradesAndPurchase.CheckCar();
        carUpgradesAndPurchase.CheckUpgrades();
        carUpgradesAndPurchase.CalculateValues(car.carName);
        sensorUpgrades.CheckSensorStatus();
        rimUpgrades.GetRims();
        rimUpgrades.CheckRimForEveryCar(car.carName);

        var wheelDrive = spawnedCars[index].GetComponent<WheelDrive>();
        plateUpgrades.GetPlatesFromCurrentCar(wheelDrive.frontPlate, wheelDrive.backPlate);
        plateUpgrades.GeneralCheck();

        WriteCarGasolineValues();
    }

    public void ClosePriceText()
    {
        priceText.gameObject.SetActive(false);
    }

    public void UpdateUserUI()
    {
        coinText.text = dataManager.playerData.coins.ToString("F0");
    }

    public void WriteCarGasolineValues()
    {
        gasolineSlider.maxValue = dataManager.carData.cars[selectedCarIndex].currentGasolineTankSize;
        gasolineSlider.value = PlayerPrefs.GetFloat("CurrentGasoline" + selectedCarIndex);
    }

    public void CloseGasolineSliderInGarage(bool isOpen)
    {
        gasolineSlider.gameObject.SetActive(isOpen);
    }

    /// <summary>Level numbers run from 1 to 50.</summary>
    public void StartGame(int level)
    {
        PlayerPrefs.SetInt("SelectedLevel", level);
        SceneManager.LoadScene("sahne1");
    }

    /// <summary>A level's button when the car is chosen first: the garage opens, and using an owned car there starts the level.</summary>
    public void StartFromCarSelection(int level)
    {
        _selectedLevel = level;
        isStartFromCarSelection = true;
        carUpgradesAndPurchase.menuPanel.SetActive(false);
        carUpgradesAndPurchase.garagePanel.SetActive(true);
    }

    public void ChangeMode(int mode)
    {
        GameManagement.currentGameMode = (CurrentGameMode)mode;
    }
}
