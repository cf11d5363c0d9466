/*
 * Awake loads the cars and levels from the GameData text asset in Resources. It then loads the
 * player from the "PlayerData" pref, or builds a new player, and rebuilds the list of cars not yet
 * bought. SavePlayerData writes the player back as JSON. Only the first DataManager becomes
 * instance and loads anything, and other scripts read the data through instance, so they rely on
 * this Awake having run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the car and level data from Resources/GameData and the player's data, which is saved as
/// JSON in PlayerPrefs. It lives on across scene loads.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public CarData carData;
    public LevelData levelData;
    public PlayerData playerData;

    public enum CARTYPES { FreeCar, PremiumCar }

    [System.Serializable]
    public class Car
    {
        public string carName;
        public CarClass carClass;
        public CARTYPES carType;
        public float neededCoinForUnlock;
        public float currentGasolineTankSize;
        public Sprite carSprite;

        public float minEngineTorque, maxEngineTorque, currentEngineTorque;
        public float minBrakePower, maxBrakePower, currentBrakePower;
        public float minSteerAngle, maxSteerAngle, currentSteerAngle;

        public enum CarClass { A, B, C, D, E }
        public enum CarType { Sedan, Hatchback, Suv }
    }

    [System.Serializable]
    public class CarData
    {
        public List<Car> cars = new List<Car>();
    }

    [System.Serializable]
    public class Level
    {
        public int crashCount;
    }

    [System.Serializable]
    public class LevelData
    {
        public List<Level> levelList = new List<Level>();
    }

    [System.Serializable]
    class GameData
    {
        public CarData carData;
        public LevelData levelData;
    }

    private void Awake()
    {
        // A second DataManager leaves instance as it is and loads nothing.
        if (instance != null)
        {
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        // JsonUtility fills GameData by field name, so the asset's JSON must hold carData and
        // levelData objects.
        var gameData = JsonUtility.FromJson<GameData>(Resources.Load<TextAsset>("GameData").text);
        carData = gameData.carData;
        levelData = gameData.levelData;

        string savedPlayerData = PlayerPrefs.GetString("PlayerData");
        playerData = savedPlayerData == "" ? PlayerData.NewPlayer(carData.cars) : JsonUtility.FromJson<PlayerData>(savedPlayerData);
        // userNotOwnedCars is not saved, so it is rebuilt here from each car's purchase flag,
        // matched by carName: with cars A, B and C and only B bought, it holds A and C.
        playerData.userNotOwnedCars = carData.cars.FindAll(car => !playerData.carAndUpgrades.Find(x => x.carName == car.carName).isPurchased);
    }

    public void SavePlayerData()
    {
        PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(playerData));
    }
}
