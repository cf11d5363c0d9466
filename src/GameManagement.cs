using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level: applies what was bought in the garage to the car, holds the gear, the parking
/// spots and the panels, and ends the level when the last spot is parked in.
/// </summary>
public class GameManagement : MonoBehaviour
{
    public static GameManagement instance;
    public static MenuManagement.CurrentGameMode currentGameMode;

    public enum Gear { P, R, N, D }
    public Gear gear = Gear.P;

    public GameObject carObjectP;
    public Transform carArrowObject;
    public CameraManager cameraManager;

    public bool isTimerStarted;
    public bool isFinished;
    public bool isFirstGas;
    public bool isGasPedalPushing;
    public bool isParkSpotClipPlayed;

    public bool isFrontSensorPurchased;
    public bool isRearSensorPurchased;

    /// <summary>The spots parked in so far, out of parkSpotCount.</summary>
    public List<ParkOnay> parkSpots = new List<ParkOnay>();
    public int parkSpotCount;
    /// <summary>Spots still to park in, in Rush mode.</summary>
    public int TotalRushModeParkCount;
    public int selectedLevelIndex;

    public GameObject parkGearHelp;
    public GameObject retryPanel;
    public GameObject finishPanel;
    public AudioSource audioSource;
    public AudioClip parkSpotClip;

    /// <summary>
    /// Runs before the car's scripts start, so the sensor flags are in place when
    /// ParkSensorManager.Start reads them.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        var dataManager = DataManager.instance;
        int carIndex = PlayerPrefs.GetInt("SelectedCarIndex");
        string carName = dataManager.carData.cars[carIndex].carName;
        var wheelDrive = carObjectP.GetComponent<WheelDrive>();

        wheelDrive.GetCarTechnicValues(carName);
        wheelDrive.OpenRim(PlayerPrefs.GetInt("CarRim" + carName));

        isFrontSensorPurchased = dataManager.playerData.carAndUpgrades[carIndex].isFrontSensorPurchased;
        isRearSensorPurchased = dataManager.playerData.carAndUpgrades[carIndex].isRearSensorPurchased;
        var parkSensorManager = carObjectP.GetComponent<ParkSensorManager>();
        parkSensorManager.isFrontPurchased = isFrontSensorPurchased;
        parkSensorManager.isRearPurchased = isRearSensorPurchased;

        carArrowObject = wheelDrive.DirectionArrow;
        selectedLevelIndex = PlayerPrefs.GetInt("SelectedLevel") - 1;
    }

    private void Start()
    {
        parkSpotCount = FindObjectsOfType<ParkOnay>().Length;
        isTimerStarted = true;
    }

    public bool isGearP() { return gear == Gear.P; }
    public bool isGearR() { return gear == Gear.R; }
    public bool isGearD() { return gear == Gear.D; }
    public bool isGearN() { return gear == Gear.N; }

    /// <summary>The gear buttons: "P", "R", "N" or "D". The car's vites follows: R is -1, D is 1.</summary>
    public void ShiftGear(string gearName)
    {
        gear = (Gear)System.Enum.Parse(typeof(Gear), gearName);
        carObjectP.GetComponent<WheelDrive>().vites = gear == Gear.D ? 1 : gear == Gear.R ? -1 : 0;
    }

    public bool isEffectsOpen()
    {
        return PlayerPrefs.GetInt("Effects") == 1;
    }

    /// <summary>Plays once, until isParkSpotClipPlayed is cleared again.</summary>
    public void PlayParkSpotClip()
    {
        if (isParkSpotClipPlayed)
        {
            return;
        }
        isParkSpotClipPlayed = true;
        if (isEffectsOpen())
        {
            audioSource.PlayOneShot(parkSpotClip);
        }
    }

    public void OpenParkGearHelp(bool isOpen)
    {
        parkGearHelp.SetActive(isOpen);
    }

    /// <summary>After a crash: the panel opens and the car stops.</summary>
    public void OpenRetryPanel()
    {
        retryPanel.SetActive(true);
        carObjectP.GetComponent<WheelDrive>().OnGameFinished();
    }

    /// <summary>
    /// Counts a parked spot. When none is left the level ends and is saved as finished, under
    /// "HellModeLevel" in Hell mode.
    /// </summary>
    public void FinishGame(ParkOnay parkOnay)
    {
        if (currentGameMode == MenuManagement.CurrentGameMode.Rush)
        {
            TotalRushModeParkCount--;
        }
        else
        {
            parkSpots.Add(parkOnay);
        }

        bool isLevelDone = currentGameMode == MenuManagement.CurrentGameMode.Rush ? TotalRushModeParkCount <= 0 : parkSpots.Count >= parkSpotCount;
        if (!isLevelDone)
        {
            return;
        }

        isFinished = true;
        isTimerStarted = false;
        carObjectP.GetComponent<WheelDrive>().OnGameFinished();
        string levelKey = currentGameMode == MenuManagement.CurrentGameMode.Hell ? "HellModeLevel" : "FinishedLevel";
        PlayerPrefs.SetInt(levelKey + (selectedLevelIndex + 1), 1);
        finishPanel.SetActive(true);
    }
}
