using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's coins and what was bought for each car. carAndUpgrades follows carData.cars order.
/// Every change is saved through DataManager.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public float coins;
    public List<CarAndUpgrades> carAndUpgrades = new List<CarAndUpgrades>();
    /// <summary>Not saved: DataManager rebuilds it from the cars not purchased.</summary>
    [System.NonSerialized]
    public List<DataManager.Car> userNotOwnedCars = new List<DataManager.Car>();
    public List<string> userOwnedCarClasses = new List<string>();
    public List<string> userOwnedCarClassesFromReward = new List<string>();

    [System.Serializable]
    public class CarAndUpgrades
    {
        public string carName;
        public bool isPurchased;
        public List<int> rimIndex = new List<int>();
        public bool isFrontSensorPurchased;
        public bool isRearSensorPurchased;
    }

    /// <summary>A new player owns no car until the starter purchase (CarUpgradesAndPurchase.PurchaseCar(int)).</summary>
    public static PlayerData NewPlayer(List<DataManager.Car> cars)
    {
        var playerData = new PlayerData();
        foreach (var car in cars)
        {
            playerData.carAndUpgrades.Add(new CarAndUpgrades { carName = car.carName });
        }
        return playerData;
    }

    /// <summary>False, and nothing taken, when the coins are short.</summary>
    public bool LoseCash(float amount)
    {
        if (coins < amount)
        {
            return false;
        }
        coins -= amount;
        Save();
        return true;
    }

    public void GainCoin(float amount)
    {
        coins += amount;
        Save();
    }

    public void BuyCar(int index)
    {
        var car = DataManager.instance.carData.cars[index];
        carAndUpgrades[index].isPurchased = true;
        AddClass(userOwnedCarClasses, car.carClass);
        userNotOwnedCars.RemoveAll(x => x.carName == car.carName);
        Save();
    }

    /// <summary>
    /// The car stays in the list: the caller reads it afterwards and removes it itself.
    /// </summary>
    public void BuyCarFromReward(int index, List<DataManager.Car> cars)
    {
        var car = cars[index];
        Upgrades(car.carName).isPurchased = true;
        AddClass(userOwnedCarClassesFromReward, car.carClass);
        PlayerPrefs.SetInt("RewardCar" + car.carName, 1);
        Save();
    }

    public void PurchaseRim(int rim, string carName)
    {
        Upgrades(carName).rimIndex.Add(rim);
        Save();
    }

    public void PurchaseFrontSensor(string carName)
    {
        Upgrades(carName).isFrontSensorPurchased = true;
        Save();
    }

    public void PurchaseRearSensor(string carName)
    {
        Upgrades(carName).isRearSensorPurchased = true;
        Save();
    }

    CarAndUpgrades Upgrades(string carName)
    {
        return carAndUpgrades.Find(x => x.carName == carName);
    }

    static void AddClass(List<string> classes, DataManager.Car.CarClass carClass)
    {
        if (!classes.Contains(carClass.ToString()))
        {
            classes.Add(carClass.ToString());
        }
    }

    void Save()
    {
        DataManager.instance.SavePlayerData();
    }
}
