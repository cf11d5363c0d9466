/*
 * Drives the garage screen through the host's click, call and frame commands, then checks the
 * outcome in four places: player data, saved PlayerPrefs, the panel's texts and active objects,
 * and the log lines printed for sounds, analytics and Firebase. Every test starts from OpenGarage
 * or from the fresh menu the base class loads, so the coins and ownership are exactly what the
 * test sets. The path constants below are joined with child names to reach buttons and texts.
 * Several tests then switch cars with ChooseCar to show that a purchase or setting belongs to one
 * car only.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// Each constant ends in a slash, so a child name can be appended directly to build a full
    /// path.
    /// </summary>
    const string Garage = "Canvas/GaragePanel/";
    const string Upgrades = Garage + "Upgrades/";
    const string Rims = Garage + "Rims/";
    const string Sensors = Garage + "Sensors/";

    [Fact]
    public void BuyingACarTakesItsPriceAndMarksItOwned()
    {
        // 20000 coins covers the 5000 price of car 1, leaving the 15000 asserted below.
        OpenGarage(20000);
        // Effects is set to 1 before buying because the test expects the buy sound in the log, and
        // the popup test at the end shows sounds depend on this pref.
        PlayerPrefs.SetInt("Effects", 1);
        // NextCarButton moves the garage from the starter car at index 0 to index 1, the Courier,
        // which BuyButton then buys.
        string log = Run("click Canvas/GaragePanel/NextCarButton", "click Canvas/GaragePanel/BuyButton");

        Assert.Equal(15000, Player.coins);
        Assert.True(Player.carAndUpgrades[1].isPurchased);
        Assert.DoesNotContain(Player.userNotOwnedCars, car => car.carName == "Courier");
        // Reads the saved JSON back rather than the in-memory Player, so the purchase must have
        // been written to PlayerPrefs, not only held in memory.
        Assert.True(JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("PlayerData")).carAndUpgrades[1].isPurchased);
        Assert.Equal("NEXT", TextOf(Garage + "BuyButton"));
        Assert.Equal("15000", TextOf("Canvas/CoinText"));
        // Buying gives the car a gasoline entry under a key ending in its index: 45 for this car,
        // against 40 for the starter car in a later test.
        Assert.Equal(45, PlayerPrefs.GetFloat("CurrentGasoline1"));
        Assert.False(Active(Garage + "PriceText"));
        Assert.True(Active(Garage + "GasolineSlider"));
        Assert.Contains("[sound] buy", log);
        Assert.Contains("[analytics] sink 5000 Coin Shop", log);
        Assert.Contains("[firebase] car_purchase car_name=Courier price=5000", log);
    }

    [Fact]
    public void ARefusedPurchaseChangesNothing()
    {
        // 4999 is one coin short of the 5000 price, the boundary at which the purchase must be
        // refused.
        OpenGarage(4999);
        string log = Run("click Canvas/GaragePanel/NextCarButton", "click Canvas/GaragePanel/BuyButton");

        // Coins, ownership, the button label and the price text all stay as before, and no
        // analytics line is logged.
        Assert.Equal(4999, Player.coins);
        Assert.False(Player.carAndUpgrades[1].isPurchased);
        Assert.Equal("BUY", TextOf(Garage + "BuyButton"));
        Assert.True(Active(Garage + "PriceText"));
        Assert.DoesNotContain("[analytics]", log);
    }

    [Fact]
    public void AnOwnedCarIsSelectedAndStartsTheLevelChosenBefore()
    {
        // 5000 is exactly the Courier's price, so the first BuyButton click below buys it and
        // leaves 0 coins.
        OpenGarage(5000);
        // After buying, Back returns to the menu, and StartFromCarSelection 3 reopens the garage
        // in the mode where choosing a car starts level 3.
        Run("call MenuManagement ChooseCar 1", "click Canvas/GaragePanel/BuyButton", "click Canvas/GaragePanel/BackButton",
            "call MenuManagement StartFromCarSelection 3");
        Assert.True(Active("Canvas/GaragePanel"));
        Assert.False(Active("Canvas/MenuPanel"));
        // On a car already owned, BuyButton selects it instead of buying again; in
        // start-from-selection mode it also sets up the level start.
        Run("click Canvas/GaragePanel/BuyButton");

        // Both pref keys hold the chosen car's index.
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCar"));
        Assert.Equal("SELECTED", TextOf(Garage + "BuyButton"));
        // The flag is cleared once used, so a later garage visit does not start a level.
        Assert.False(MenuManagement.instance.isStartFromCarSelection);

        // The scene change needs one frame. The level is saved as 3, while selectedLevelIndex is
        // zero-based, hence 2.
        Run("frames 1");
        Assert.Equal("sahne1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, PlayerPrefs.GetInt("SelectedLevel"));
        Assert.Equal(2, GameManagement.instance.selectedLevelIndex);
    }

    [Fact]
    public void TheSavedCarIsStillSelectedAfterTheMenuLoadsAgain()
    {
        // The Courier is bought and then selected by a second click. The menu scene is then
        // reloaded to check that the selection survives.
        OpenGarage(5000);
        Run("call MenuManagement ChooseCar 1", "click Canvas/GaragePanel/BuyButton", "click Canvas/GaragePanel/BuyButton",
            "load MainMenu", "click Canvas/MenuPanel/GarageButton");
        // Car1 is the shown model of car index 1; it being active on reopening means the saved
        // index was read back.
        Assert.True(Active("Car1"));
        Assert.Equal("SELECTED", TextOf(Garage + "BuyButton"));
        Run("call MenuManagement ChooseCar 0");
        // An owned car that is not the one in use shows NEXT.
        Assert.Equal("NEXT", TextOf(Garage + "BuyButton"));
    }

    [Fact]
    public void GoingBackKeepsAnOwnedCarAndDropsOneNotOwned()
    {
        OpenGarage(5000);
        // UseCar puts the owned Courier in use. NextCarButton then moves on to car 2, which is not
        // owned, before the garage is left twice.
        Run("call MenuManagement ChooseCar 1", "click Canvas/GaragePanel/BuyButton", "call CarUpgradesAndPurchase UseCar", "click Canvas/GaragePanel/NextCarButton",
            "click Canvas/GaragePanel/BackButton", "call MenuManagement StartFromCarSelection 3", "click Canvas/GaragePanel/BackButton");

        // Back keeps index 1, the last owned car in use, and hides the unowned car 2 that was on
        // show. It also clears the start-from-selection flag and returns to the menu.
        Assert.Equal(1, MenuManagement.instance.selectedCarIndex);
        Assert.True(Active("Car1"));
        Assert.False(Active("Car2"));
        Assert.False(MenuManagement.instance.isStartFromCarSelection);
        Assert.True(Active("Canvas/MenuPanel"));

        // Leaving while on car 0, which is owned, saves index 0.
        Run("click Canvas/MenuPanel/GarageButton", "call MenuManagement ChooseCar 0", "click Canvas/GaragePanel/BackButton");
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedCarIndex"));
    }

    [Fact]
    public void ALockedClassShowsTheSeasonThatUnlocksIt()
    {
        OpenGarage(0);
        Run("call MenuManagement ChooseCar 2");

        Assert.True(Active("Car2"));
        Assert.False(Active("Car0"));
        Assert.True(Active(Garage + "UnlockedImageCarClass"));
        // The label names the season that unlocks the class: car 2 needs season 2 and car 9 season
        // 5.
        Assert.Equal("season 2", TextOf(Garage + "UnlockedImageCarClass/CarLockedSeasonText"));
        // The buy button text is a single space and its buy, next and gasoline parts are hidden,
        // so a locked car offers no action.
        Assert.Equal(" ", TextOf(Garage + "BuyButton"));
        Assert.False(Active(Garage + "BuyImage"));
        Assert.False(Active(Garage + "NextImage"));
        Assert.False(Active(Garage + "GasolineSlider"));

        Run("call MenuManagement ChooseCar 9");
        Assert.Equal("season 5", TextOf(Garage + "UnlockedImageCarClass/CarLockedSeasonText"));
    }

    [Fact]
    public void TheCarViewFollowsOwnershipUseAndRewards()
    {
        // With 0 coins the button states are walked through: BUY with a price for a car not owned,
        // SELECTED for the car in use, and NEXT for one available but not in use.
        OpenGarage(0);
        Run("call MenuManagement ChooseCar 1");
        Assert.Equal("BUY", TextOf(Garage + "BuyButton"));
        Assert.True(Active(Garage + "BuyImage"));
        Assert.Equal("5000 C", TextOf(Garage + "PriceText"));

        Run("call MenuManagement ChooseCar 0");
        Assert.Equal("SELECTED", TextOf(Garage + "BuyButton"));
        Assert.True(Active(Garage + "ChoosedCarImage"));

        // The reward pref makes car 2 count as owned without buying, and its class lock image is
        // hidden too.
        PlayerPrefs.SetInt("RewardCarBreeze", 1);
        Run("call MenuManagement ChooseCar 2");
        Assert.Equal("NEXT", TextOf(Garage + "BuyButton"));
        Assert.False(Active(Garage + "UnlockedImageCarClass"));
        Assert.True(Active(Garage + "NextImage"));
        Assert.False(Active(Garage + "PriceText"));
    }

    [Fact]
    public void TheStarterCarIsFreeAndUnlocksClassE()
    {
        // Before it is taken, the starter car is not owned. PurchaseCar 0 gives it at no cost,
        // leaves coins at 0, and opens class E and the first season.
        Assert.False(Player.carAndUpgrades[0].isPurchased);
        Run("call CarUpgradesAndPurchase PurchaseCar 0");
        Assert.Equal(1, PlayerPrefs.GetInt("CarClassE"));
        Assert.True(Player.carAndUpgrades[0].isPurchased);
        Assert.Equal(0, Player.coins);
        Assert.Equal(40, PlayerPrefs.GetFloat("CurrentGasoline0"));
        Assert.True(SeasonManager.instance.seasons[0].isOpened);

        // Calling PurchaseCar 0 again from the open garage leaves the garage and shows the menu
        // panel.
        Run("click Canvas/MenuPanel/GarageButton", "call CarUpgradesAndPurchase PurchaseCar 0");
        Assert.True(Active("Canvas/MenuPanel"));
        Assert.False(Active("Canvas/GaragePanel"));
    }

    [Fact]
    public void UpgradesRaiseEachPartByAFifthOfItsRange()
    {
        // The bars' maxima are the top of each part's range: engine 600, brake 90.
        OpenGarage(20000);
        var engineBar = Get<Slider>(Upgrades + "EngineSlider");
        Assert.Equal(600f, engineBar.maxValue);
        Assert.Equal(90f, Get<Slider>(Upgrades + "BrakeSlider").maxValue);
        Run("click " + Upgrades + "EngineUpgradeButton");
        Assert.True(Active(Upgrades + "EngineBuyPanel"));
        // Three upgrades costing 15000 in all leave 5000. The bar is read only after 300 frames
        // have run.
        string log = Run("click " + Upgrades + "EngineBuyPanel/BuyButton",
            "click " + Upgrades + "BrakeUpgradeButton", "click " + Upgrades + "BrakeBuyPanel/BuyButton",
            "click " + Upgrades + "SteerUpgradeButton", "click " + Upgrades + "SteerBuyPanel/BuyButton", "frames 300");

        Assert.Equal(5000, Player.coins);
        // Each rise is a fifth of the range: engine 100 to 600 gives +100 to reach 200, and brake
        // 40 to 90 gives +10 to reach 50. Steering goes from 20, the full-lock angle seen in the
        // level tests, to 25.
        Assert.Equal(200, PlayerPrefs.GetFloat("EngineTorquePocket"));
        Assert.Equal(50, PlayerPrefs.GetFloat("BrakeTorquePocket"));
        Assert.Equal(25, PlayerPrefs.GetFloat("SteerAnglePocket"));
        Assert.Equal(1, PlayerPrefs.GetInt("EngineUpgradeIndexPocket"));
        Assert.Equal(1, PlayerPrefs.GetInt("BrakeUpgradeIndexPocket"));
        Assert.Equal(1, PlayerPrefs.GetInt("SteerUpgradeIndexPocket"));
        Assert.False(Active(Upgrades + "EngineBuyPanel"));
        Assert.Equal(200f, engineBar.value);
        Assert.Contains("[analytics] purchase CarSetupEngine EngineLevel1", log);

        // A second engine upgrade is bought, then switching to car 1 shows that car's own engine
        // value of 100, so upgrade values are kept per car.
        Run("click " + Upgrades + "EngineUpgradeButton", "click " + Upgrades + "EngineBuyPanel/BuyButton", "call MenuManagement ChooseCar 1", "frames 300");
        Assert.Equal(100f, engineBar.value);
    }

    [Fact]
    public void AnUpgradeAtLevelFiveOrShortOfCoinsChargesNothing()
    {
        OpenGarage(10000);
        // Level 5 is the top, so the price text reads MAX. LEVEL, the buy panel stays closed and
        // the buy call charges nothing.
        PlayerPrefs.SetInt("EngineUpgradeIndexPocket", 5);
        // CheckUpgrades is called so the garage rereads the pref set just above before the button
        // is tried.
        Run("call CarUpgradesAndPurchase CheckUpgrades", "click " + Upgrades + "EngineUpgradeButton", "call CarUpgradesAndPurchase BuyEngineUpgrade");
        Assert.Equal("MAX. LEVEL", TextOf(Upgrades + "EnginePriceText"));
        Assert.True(Active(Upgrades + "EngineFinishImage"));
        Assert.False(Active(Upgrades + "EngineBuyPanel"));
        Assert.Equal(10000, Player.coins);
        Assert.Equal(5, PlayerPrefs.GetInt("EngineUpgradeIndexPocket"));

        // With 4999 coins the brake upgrade is refused: brake torque stays 40 and its level stays
        // 0.
        Player.coins = 4999;
        Run("call CarUpgradesAndPurchase BuyBrakeUpgrade");
        Assert.Equal(4999, Player.coins);
        Assert.Equal(40, PlayerPrefs.GetFloat("BrakeTorquePocket"));
        Assert.Equal(0, PlayerPrefs.GetInt("BrakeUpgradeIndexPocket"));
    }

    [Fact]
    public void RimsArePreviewedBoughtUsedAndKeptPerCar()
    {
        // 1000 coins is below the 2000 rim price shown later, so the first buy is refused with the
        // not-enough-cash message.
        OpenGarage(1000);
        // Clicking a rim previews it on the car and moves the marker to it before anything is
        // bought.
        Run("click " + Rims + "Rim2");
        Assert.True(Active(Rims + "RimBuyPanel"));
        Assert.True(Active("Car0/FrontLeft/Rims/Rim2"));
        Assert.False(Active("Car0/RearRight/Rims/Rim0"));
        Assert.True(Get<Image>(Rims + "Rim2/Marker").enabled);

        Assert.Contains("Not enough Cash", Run("click " + Rims + "RimBuyPanel/BuyButton"));
        Assert.Equal(1000, Player.coins);
        // Closing the panel without buying puts the car back on rim 0 and moves the marker back.
        Run("click " + Rims + "RimBuyPanel/CloseButton");
        Assert.False(Active(Rims + "RimBuyPanel"));
        Assert.True(Active("Car0/FrontLeft/Rims/Rim0"));
        Assert.True(Get<Image>(Rims + "Rim0/Marker").enabled);
        Assert.False(Get<Image>(Rims + "Rim2/Marker").enabled);

        Player.coins = 5000;
        // 5000 minus the 2000 rim price leaves 3000. The rim is now owned and shows USE, but it is
        // fitted only by the next click, which writes CarRimPocket.
        Run("click " + Rims + "Rim2", "click " + Rims + "RimBuyPanel/BuyButton");
        Assert.Equal(3000, Player.coins);
        Assert.Equal("USE", TextOf(Rims + "Rim2"));
        Assert.Equal(new[] { 2 }, Player.carAndUpgrades[0].rimIndex);
        Assert.False(Active(Rims + "RimBuyPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("CarRimPocket"));
        Run("click " + Rims + "Rim2");
        Assert.Equal(2, PlayerPrefs.GetInt("CarRimPocket"));

        // Car 1 owns no rims, so Rim2 shows its price and the car stays on rim 0. Back on car 0,
        // the bought rim shows USE and is fitted again.
        Run("call MenuManagement ChooseCar 1");
        Assert.Equal("2000 C", TextOf(Rims + "Rim2"));
        Assert.True(Active("Car1/FrontLeft/Rims/Rim0"));
        Assert.True(Get<Image>(Rims + "Rim0/Marker").enabled);
        Assert.False(Get<Image>(Rims + "Rim2/Marker").enabled);
        Run("call MenuManagement ChooseCar 0");
        Assert.Equal("USE", TextOf(Rims + "Rim2"));
        Assert.True(Active("Car0/FrontLeft/Rims/Rim2"));
    }

    [Fact]
    public void SensorsAreBoughtOncePerCar()
    {
        // 4000 buys the front sensor at 2500, leaving 1500, which is then too little for the rear
        // one.
        OpenGarage(4000);
        Run("click " + Sensors + "FrontSensorButton");
        Assert.True(Active(Sensors + "FrontSensorBuyPanel"));
        Run("click " + Sensors + "FrontSensorBuyPanel/BuyButton");
        Assert.Equal(1500, Player.coins);
        Assert.True(Player.carAndUpgrades[0].isFrontSensorPurchased);
        Assert.Equal("added", TextOf(Sensors + "FrontSensorPriceText"));
        Assert.True(Active(Sensors + "FrontSensorPurchasedImage"));

        // Once the sensor is owned, a second buy click changes nothing and the button no longer
        // opens its panel.
        Run("click " + Sensors + "FrontSensorBuyPanel/BuyButton", "click " + Sensors + "FrontSensorButton");
        Assert.Equal(1500, Player.coins);
        Assert.False(Active(Sensors + "FrontSensorBuyPanel"));

        Run("click " + Sensors + "RearSensorButton", "click " + Sensors + "RearSensorBuyPanel/BuyButton");
        Assert.False(Player.carAndUpgrades[0].isRearSensorPurchased);
        Assert.Equal(1500, Player.coins);

        // On car 1 the front sensor shows its price again, as sensors are bought per car.
        Run("call MenuManagement ChooseCar 1");
        Assert.Equal("2500 C", TextOf(Sensors + "FrontSensorPriceText"));
        Assert.False(Active(Sensors + "FrontSensorPurchasedImage"));
    }

    [Fact]
    public void PlatesAreSwitchedOnAndWrittenOnEveryCar()
    {
        // Plates start off: the car shows no plate and the input is not interactable until
        // OnButton is clicked.
        OpenGarage(0);
        Assert.False(Active("Car0/FrontPlate"));
        Assert.True(Active(Garage + "Plates/OnButton"));
        Assert.False(Get<InputField>(Garage + "Plates/PlateInput").interactable);

        // The host's set command writes the input's text. ChangeButton then puts it on the plates
        // and into the placeholder, and the on button is hidden.
        Run("click " + Garage + "Plates/OnButton", "set InputField@" + Garage + "Plates/PlateInput text 34 ABC 12", "click " + Garage + "Plates/ChangeButton");
        Assert.True(Active("Car0/FrontPlate"));
        Assert.Equal("34 ABC 12", Get<TextMesh>("Car0/BackPlate/Text").text);
        Assert.Equal("34 ABC 12", TextOf(Garage + "Plates/PlateInput/Placeholder"));
        Assert.False(Active(Garage + "Plates/OnButton"));

        // The plate setting is not per car: car 1 shows the same plate without another change.
        Run("call MenuManagement ChooseCar 1");
        Assert.True(Active("Car1/FrontPlate"));
        Assert.Equal("34 ABC 12", Get<TextMesh>("Car1/FrontPlate/Text").text);
    }

    [Fact]
    public void DraggingTheGaragePanelTurnsTheCameras()
    {
        OpenGarage(0);
        // A drag of 20,20 sets each camera's input axis to one unit for a frame, with X at +1 and
        // the free-look Y at -1.
        Run("drag " + Garage + "CameraPanel begin", "drag " + Garage + "CameraPanel move 20 20", "frames 1");
        var freeLook = Get<CinemachineFreeLook>("FreeLookCam");
        var orbit = Get<CinemachineVirtualCamera>("VirtualCam1").GetCinemachineComponent<CinemachineOrbitalTransposer>();
        Assert.Equal(1f, freeLook.m_XAxis.m_InputAxisValue);
        Assert.Equal(-1f, freeLook.m_YAxis.m_InputAxisValue);
        Assert.Equal(1f, orbit.m_XAxis.m_InputAxisValue);

        // With no new drag movement, the axes are back at 0 on the next frame.
        Run("frames 1");
        Assert.Equal(0f, freeLook.m_XAxis.m_InputAxisValue);
        Assert.Equal(0f, orbit.m_XAxis.m_InputAxisValue);

        // A move, a frame and then the end of the drag leave both X axes at 0.
        Run("drag " + Garage + "CameraPanel move 20 20", "frames 1", "drag " + Garage + "CameraPanel end");
        Assert.Equal(0f, freeLook.m_XAxis.m_InputAxisValue);
        Assert.Equal(0f, orbit.m_XAxis.m_InputAxisValue);
    }

    [Fact]
    public void ThePopupPlaysItsSoundOnlyWithEffectsOn()
    {
        // With effects off, pressing G opens the popup without a sound. It is cleared with its
        // claim button, then opened again after effects are switched on.
        Assert.DoesNotContain("[sound] popup", Run("key G down", "frames 1", "key G up"));
        Run("click Canvas/RewardPanel/CarRewardPanel/ClaimButton");
        PlayerPrefs.SetInt("Effects", 1);
        Assert.Contains("[sound] popup", Run("key G down", "frames 1", "key G up"));
    }
}
