/*
 * Drives the lucky wheel and the season panel through string commands passed to Run: click,
 * trigger2d, frames, call, key and load, each followed by scene paths or arguments. Each test then
 * checks component fields, label text, active flags and PlayerPrefs. Wheel tests spin, let frames
 * pass, then touch the pointer against a slice and check whether a reward panel opens and what
 * claiming it pays. Season tests write PlayerPrefs and the Player's owned classes before loading
 * MainMenu, so the menu starts from that progress. The order of Run steps inside a test matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelAndSeasonTests : GameTest
{
    /// <summary>
    /// Both prefixes end in a slash so child names can be appended directly; TrimEnd gives the
    /// panel's own path.
    /// </summary>
    const string Wheel = "Canvas/LuckyWheel/";
    const string Seasons = "Canvas/SeasonPanel/";

    /// <summary>
    /// Looked up again on each access rather than cached in a field.
    /// </summary>
    static LuckyWheel LuckyWheel { get { return Get<LuckyWheel>(Wheel.TrimEnd('/')); } }

    [Fact]
    public void ACoinSliceIsPaidOnceWhenTheWheelStops()
    {
        Run("click " + Wheel + "SpinButton");
        // Clicking SpinButton must set isStart before any slice contact.
        Assert.True(LuckyWheel.isStart);
        // While spinning, passing a dot plays a tick, and the wheel's lerpValue is expected to be
        // 80.
        Assert.Contains("[sound] tick", Run("trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/dot500"));
        Assert.Equal(80f, LuckyWheel.lerpValue);
        // A coin slice touched mid-spin opens no reward.
        Run("trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/5000");
        Assert.False(Active("Canvas/RewardPanel"));

        // 200 frames are enough for the wheel to stop and lerpValue to fall below 1; only then
        // does a slice contact count.
        Run("frames 200");
        Assert.False(LuckyWheel.isStart);
        Assert.True(LuckyWheel.lerpValue < 1f);
        Run("trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/5000");
        Assert.True(Active("Canvas/RewardPanel/CoinRewardPanel"));
        Assert.Equal("You earned 5000 C !", TextOf("Canvas/RewardPanel/CoinRewardPanel/CoinRewardText"));

        // Both the button click and a direct GetRewardCoin call are issued; coins ending at
        // exactly 5000 means the reward is added once.
        Run("click Canvas/RewardPanel/CoinRewardPanel/ClaimButton", "call LuckyWheelDetector GetRewardCoin");
        Assert.Equal(5000, Player.coins);
        Assert.Equal("5000", TextOf("Canvas/CoinText"));
        // Touching another slice after claiming opens nothing, so the payout does not repeat.
        Run("trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/1000");
        Assert.False(Active("Canvas/RewardPanel"));
    }

    [Fact]
    public void ACarSliceGivesAFreeCarOnceThenCoinsWhenNoneIsLeft()
    {
        // Leaves Regent as the only car not owned, so the car slice has a single possible reward.
        Player.userNotOwnedCars.RemoveAll(car => car.carName != "Regent");
        // Car 0's gasoline is set to 12 so the test can show that claiming another car leaves it
        // untouched.
        PlayerPrefs.SetFloat("CurrentGasoline0", 12);
        // CheckCar runs after the pool is trimmed so the wheel sees a one-car pool.
        Run("call LuckyWheelDetector CheckCar", "click " + Wheel + "SpinButton", "frames 200", "trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/Car");
        Assert.Equal("Regent Unlocked And Purchased!", TextOf("Canvas/RewardPanel/CarRewardPanel/CarRewardText"));

        Run("click Canvas/RewardPanel/CarRewardPanel/ClaimButton", "call LuckyWheelDetector GetRewardCar");
        // Regent is expected at slot 8: purchased, with 70 gasoline, while the selected car stays
        // at index 0.
        Assert.True(Player.carAndUpgrades[8].isPurchased);
        Assert.Equal(1, PlayerPrefs.GetInt("RewardCarRegent"));
        Assert.Equal(new[] { "A" }, Player.userOwnedCarClassesFromReward);
        Assert.DoesNotContain(Player.userNotOwnedCars, car => car.carName == "Regent");
        Assert.Equal(70, PlayerPrefs.GetFloat("CurrentGasoline8"));
        Assert.Equal(12, PlayerPrefs.GetFloat("CurrentGasoline0"));
        Assert.Equal(0, MenuManagement.instance.selectedCarIndex);
        // Once the pool is empty, the coin slice image replaces the car slice image.
        Assert.Empty(Get<LuckyWheelDetector>(Wheel + "Pointer").availableCars);
        Assert.True(Active(Wheel + "CoinSliceImage"));
        Assert.False(Active(Wheel + "CarSliceImage"));

        Run("click " + Wheel + "SpinButton", "frames 200", "trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/Car");
        // With no car left, the car slice pays the 5000 coin reward instead.
        Assert.Equal("You earned 5000 C !", TextOf("Canvas/RewardPanel/CoinRewardPanel/CoinRewardText"));
    }

    [Fact]
    public void ACarBoughtAfterTheMenuStartedLeavesTheWheel()
    {
        // Cars bought after the menu started must not shrink what the wheel offers; Regent is
        // still awarded below.
        foreach (int index in new[] { 0, 1, 2, 4, 6 }) Run("call CarUpgradesAndPurchase PurchaseCar " + index);
        Run("click " + Wheel + "SpinButton", "frames 200", "trigger2d " + Wheel + "Pointer " + Wheel + "Wheel/Car");
        Assert.Equal("Regent Unlocked And Purchased!", TextOf("Canvas/RewardPanel/CarRewardPanel/CarRewardText"));

        Run("click Canvas/RewardPanel/CarRewardPanel/ClaimButton");
        Assert.Equal(1, PlayerPrefs.GetInt("RewardCarRegent"));
    }

    [Fact]
    public void TheGKeyOffersOneOfTheFreeCarsNotOwned()
    {
        var pool = Get<LuckyWheelDetector>(Wheel + "Pointer").availableCars.Select(car => car.carName);
        // The pool is expected to hold these six cars, in this order.
        Assert.Equal(new[] { "Pocket", "Courier", "Breeze", "Harbor", "Granite", "Regent" }, pool);
        // The G key needs a frame between down and up; the car picked is not fixed, so only the
        // text suffix is checked.
        Run("key G down", "frames 1", "key G up");
        Assert.True(Active("Canvas/RewardPanel/CarRewardPanel"));
        Assert.EndsWith("Unlocked And Purchased!", TextOf("Canvas/RewardPanel/CarRewardPanel/CarRewardText"));
    }

    [Fact]
    public void ASeasonOpensWithItsStarsAndCarClassAndPlaysItsUnlockOnce()
    {
        // 30 total stars, 3 on level 1 and 2 on level 12, with class D owned: season 2 opens and
        // season 3 does not.
        PlayerPrefs.SetInt("TotalStarCount", 30);
        PlayerPrefs.SetInt("LevelScore1", 3);
        PlayerPrefs.SetInt("LevelScore12", 2);
        Player.userOwnedCarClasses.Add("D");
        Run("load MainMenu");
        var seasons = SeasonManager.instance;

        Assert.True(seasons.seasons[1].isOpened);
        Assert.False(seasons.seasons[2].isOpened);
        Assert.Equal("3/30", TextOf(Seasons + "NormalStages/Season1/StarText"));
        Assert.Equal("2/30", TextOf(Seasons + "NormalStages/Season2/StarText"));
        // 30 stars held and 20 more asked means season 3 needs 50.
        Assert.Equal("COLLECT 20 more stars!", TextOf(Seasons + "NormalStages/Season3/RequireStarText"));
        Assert.Equal("C Class Car!", TextOf(Seasons + "NormalStages/Season3/RequireCarClassText"));
        // 30 of 150 stars gives the 20 percent progress label.
        Assert.Equal("30/150", TextOf("Canvas/Progress/TotalStarText"));
        Assert.Equal("%20", TextOf("Canvas/Progress/ProgressText"));

        // CheckSeason 1 starts season 2's unlock animation and records LastSeason as 1; after 130
        // frames its locked screen is gone.
        Run("call SeasonManager CheckSeason 1");
        Assert.True(Get<Animator>(Seasons + "NormalStages/Season2/LockedScreen").enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("LastSeason"));
        Run("frames 130");
        Assert.False(Active(Seasons + "NormalStages/Season2/LockedScreen"));

        Assert.True(seasons.isHellSeasonOpened);
        Assert.True(Get<Animator>("Canvas/Progress/HellModeLock").enabled);
        // After a reload with LastSeason saved, neither the hell lock animation nor season 2's
        // locked screen plays again.
        Run("load MainMenu", "call SeasonManager CheckSeason 1");
        Assert.False(Get<Animator>("Canvas/Progress/HellModeLock").enabled);
        Assert.False(Active("Canvas/Progress/HellModeLock/HellModeLockedImage"));
        Assert.True(Active("Canvas/Progress/TotalLvlText"));
        Assert.False(Active(Seasons + "NormalStages/Season2/LockedScreen"));
    }

    [Fact]
    public void BuyingACarOfTheClassAskedOpensItsSeasonAtOnce()
    {
        // Saved progress: the stars, and class D open for sale (no script here writes that flag).
        PlayerPrefs.SetInt("TotalStarCount", 25);
        PlayerPrefs.SetInt("CarClassD", 1);
        Run("load MainMenu");
        // With 25 stars the star requirement already reads as met, but the season stays closed
        // without a class D car.
        Assert.Equal("ALL STARS COLLECTED!", TextOf(Seasons + "NormalStages/Season2/RequireStarText"));
        Assert.False(SeasonManager.instance.seasons[1].isOpened);

        OpenGarage(10000);
        // Buying car 2 opens the season without reloading the menu.
        Run("call MenuManagement ChooseCar 2", "click Canvas/GaragePanel/BuyButton");
        Assert.True(SeasonManager.instance.seasons[1].isOpened);
    }

    [Fact]
    public void ASeasonStaysLockedWithoutItsCarClass()
    {
        // LastSeason is already 1 but no class D car is owned, so season 2 stays closed even with
        // enough stars.
        PlayerPrefs.SetInt("TotalStarCount", 30);
        PlayerPrefs.SetInt("LastSeason", 1);
        Run("load MainMenu");
        var season = SeasonManager.instance.seasons[1];

        Assert.False(season.isOpened);
        Assert.Equal(1f, season.starDoneImage.color.a);
        Assert.True(Host.Find(Seasons + "NormalStages/Season2/1").activeSelf);
        Assert.False(Host.Find(Seasons + "NormalStages/Season3/2").activeSelf);
        // The hell button only logs a message here, and the season panel stays hidden.
        Assert.Contains("hell season is not opened yet!", Run("click Canvas/GameModesPanel/HellModeButton", "call SeasonManager CheckSeason 1"));
        Assert.False(Active(Seasons.TrimEnd('/')));
        Assert.False(Get<Animator>(Seasons + "NormalStages/Season2/LockedScreen").enabled);
    }

    [Fact]
    public void HardModeCountsAllFiftyLevelsAndOpensItsSeasonsByClass()
    {
        // Marks all 50 hell levels done and level 10 finished.
        for (int level = 1; level <= 50; level++) PlayerPrefs.SetInt("HellModeLevel" + level, 1);
        PlayerPrefs.SetInt("FinishedLevel10", 1);
        PlayerPrefs.SetInt("TotalStarCount", 30);
        Player.userOwnedCarClasses.Add("D");
        Run("load MainMenu");
        var seasons = SeasonManager.instance;

        Assert.Equal("50/50", TextOf("Canvas/Progress/TotalLvlText"));
        Assert.Equal("%100", TextOf("Canvas/Progress/ProgressHellText"));
        // A purchase afterwards must leave the level count unchanged.
        Run("call CarUpgradesAndPurchase PurchaseCar 0");
        Assert.Equal("50/50", TextOf("Canvas/Progress/TotalLvlText"));
        // Of the bonus modes, only the first stays locked.
        Assert.True(seasons.bonusModes[0].isLocked);
        Assert.False(seasons.bonusModes[1].isLocked);

        // The hell button switches the game mode and swaps NormalStages for HellStages.
        Run("click Canvas/GameModesPanel/HellModeButton");
        Assert.Equal(MenuManagement.CurrentGameMode.Hell, GameManagement.currentGameMode);
        Assert.True(Active(Seasons + "HellStages"));
        Assert.False(Active(Seasons + "NormalStages"));
        Assert.True(seasons.hellSeasons[1].isOpened);
        Assert.False(seasons.hellSeasons[2].isOpened);
        Assert.True(Active(Seasons + "HellStages/HellSeason3/2"));

        // CheckSeasonHell animates only the hell season's lock, not the normal one, and records
        // LastHellSeason.
        Run("call SeasonManager CheckSeasonHell 1");
        Assert.True(Get<Animator>(Seasons + "HellStages/HellSeason2/LockedScreen").enabled);
        Assert.False(Get<Animator>(Seasons + "NormalStages/Season2/LockedScreen").enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("LastHellSeason"));
        Run("frames 130");
        Assert.False(Active(Seasons + "HellStages/HellSeason2/LockedScreen"));
    }
}
