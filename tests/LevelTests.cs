/*
 * Plays level scenes through the host's key, axis, trigger, collide and frame commands, and checks
 * the car's wheel colliders, lights, cameras, parking spot, sensors and finish state. Input is
 * read back only after at least one frame, because the car applies it on its own update. Some
 * tests first buy parts in the garage and then start a level to check that the level car picks
 * them up. ParkAllFourCorners and StartLevelWithSensors set up the two common starts, and a
 * separate class checks the two-key dictionary.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Wheel order used here: 0 and 1 steer, and 2 and 3 are the rear pair that gets motor and
    /// hand-brake torque.
    /// </summary>
    static WheelCollider[] Wheels { get { return Car.m_Wheels; } }

    /// <summary>
    /// The spot counts the car as parked only after an enter from one corner sensor and a stay from
    /// all four.
    /// </summary>
    void ParkAllFourCorners()
    {
        Run("trigger enter ParkSpot Car/sensor1");
        for (int i = 1; i <= 4; i++) Run("trigger stay ParkSpot Car/sensor" + i);
    }

    [Fact]
    public void TheKeysDriveSteerAndBrakeTheRearWheels()
    {
        StartLevel();
        // Full throttle in D gives 100 rear torque. Half left gives -10, half of a 20 degree lock.
        // Held Space brakes the rear with 40 and raises the front side friction to 2.
        Run("click Canvas/GearD", "axis Vertical 1", "axis Horizontal -0.5", "key Space down", "frames 1");
        Assert.Equal(-10f, Wheels[0].steerAngle);
        Assert.Equal(0f, Wheels[2].steerAngle);
        Assert.Equal(100f, Wheels[2].motorTorque);
        Assert.Equal(0f, Wheels[0].motorTorque);
        Assert.Equal(40f, Wheels[3].brakeTorque);
        Assert.Equal(0f, Wheels[1].brakeTorque);
        Assert.Equal(2f, Wheels[0].sidewaysFriction.stiffness);
        Assert.True(Active("Car/StopLight"));

        // Releasing Space turns off the stop light and puts friction back to 1.
        Run("key Space up", "frames 1");
        Assert.False(Active("Car/StopLight"));
        Assert.Equal(1f, Wheels[0].forwardFriction.stiffness);
    }

    [Fact]
    public void TouchPedalsGearsAndCreepSetTheDrive()
    {
        StartLevel();
        // isMobile switches the car to the on-screen pedals that the calls below press.
        Car.isMobile = true; // as the phone build's scene sets it
        // Reverse sets vites to -1, lights the back light and stops the follow camera recentring;
        // gas then gives -100 torque.
        Run("click Canvas/GearR", "frames 1");
        Assert.Equal(-1, Car.vites);
        Assert.True(Active("Car/BackLight"));
        Assert.False(Get<CinemachineFreeLook>("FollowCam").m_RecenterToTargetHeading.m_enabled);
        Run("call WheelDrive gas", "frames 1");
        Assert.Equal(-100f, Wheels[2].motorTorque);
        Assert.True(GameManagement.instance.isGasPedalPushing);

        // gasKes releases the pedal. In D with no pedal the car creeps at 10 torque, and in N 0.5
        // remains.
        Run("call WheelDrive gasKes", "click Canvas/GearD", "frames 60");
        Assert.False(GameManagement.instance.isGasPedalPushing);
        Assert.Equal(10f, Wheels[2].motorTorque);
        Assert.True(Get<CinemachineFreeLook>("FollowCam").m_RecenterToTargetHeading.m_enabled);
        Run("click Canvas/GearN", "frames 1");
        Assert.Equal(0.5f, Wheels[2].motorTorque);
    }

    [Fact]
    public void ARampTriplesTheTorqueUphillUntilTheCarLeavesIt()
    {
        StartLevel();
        // The boost depends on gear and pitch together: 330 degrees in D and 20 in R give the
        // factor 3, while 330 in R gives 1. At 330 in D, the 100 of full throttle becomes 300.
        Run("click Canvas/GearD", "set Transform@Car localEulerAngles 330,0,0", "trigger stay Car Ramp", "axis Vertical 1", "frames 1");
        Assert.Equal(300f, Wheels[2].motorTorque);
        Run("click Canvas/GearR", "trigger stay Car Ramp");
        Assert.Equal(1f, Car.extraTorque);
        Run("set Transform@Car localEulerAngles 20,0,0", "trigger stay Car Ramp");
        Assert.Equal(3f, Car.extraTorque);
        // Leaving the ramp clears the ramp flag and resets the factor to 1.
        Run("trigger exit Car Ramp");
        Assert.False(Car.isCollideWithRamp);
        Assert.Equal(1f, Car.extraTorque);
    }

    [Fact]
    public void ParkHoldsTheCarWithTheFullBrake()
    {
        StartLevel();
        Car.isMobile = true;
        // In P the rear wheels get the full 40 brake with side friction 1. Shifting to D and
        // releasing the brake pedal drops this to 0.
        Run("frames 2");
        Assert.Equal(40f, Wheels[2].brakeTorque);
        Assert.Equal(1f, Wheels[2].sidewaysFriction.stiffness);
        Run("click Canvas/GearD", "call WheelDrive frenKes", "frames 1");
        Assert.Equal(0f, Wheels[2].brakeTorque);
    }

    [Fact]
    public void TheLevelCarCarriesWhatWasBoughtInTheGarage()
    {
        // 20000 covers the three upgrades, a 2000 rim and a 2500 front sensor, 19500 in all.
        OpenGarage(20000);
        foreach (var part in new[] { "Engine", "Brake", "Steer" })
        {
            Run("click Canvas/GaragePanel/Upgrades/" + part + "UpgradeButton", "click Canvas/GaragePanel/Upgrades/" + part + "BuyPanel/BuyButton");
        }
        Run("click Canvas/GaragePanel/Rims/Rim2", "click Canvas/GaragePanel/Rims/RimBuyPanel/BuyButton", "click Canvas/GaragePanel/Rims/Rim2",
            "click Canvas/GaragePanel/Sensors/FrontSensorButton", "click Canvas/GaragePanel/Sensors/FrontSensorBuyPanel/BuyButton");
        StartLevel();

        // The level car uses the bought values: brake 50, engine 200 at full throttle and 25
        // degrees at full steer.
        Assert.Equal(50f, Car.brakeTorque);
        Run("click Canvas/GearD", "axis Vertical 1", "axis Horizontal 1", "frames 1");
        Assert.Equal(200f, Wheels[2].motorTorque);
        Assert.Equal(25f, Wheels[0].steerAngle);
        Assert.True(Active("Car/FrontLeft/Rims/Rim2"));
        Assert.False(Active("Car/RearRight/Rims/Rim0"));
        Assert.True(GameManagement.instance.isFrontSensorPurchased);
        Assert.True(Get<ParkSensorManager>("Car").isFrontPurchased);
        Assert.False(Get<ParkSensorManager>("Car").isRearPurchased);
        // The level's arrow and spot count come from the loaded car and scene; level 1 has one
        // spot.
        Assert.Same(Car.DirectionArrow, GameManagement.instance.carArrowObject);
        Assert.Equal(1, GameManagement.instance.parkSpotCount);
        Assert.True(GameManagement.instance.isTimerStarted);
    }

    [Fact]
    public void RestartReloadsTheLevelAndMenuLeavesIt()
    {
        StartLevel();
        var firstCar = Car;
        // reset reloads the same scene, so the old car object is destroyed and a new one is found.
        Run("call WheelDrive reset", "frames 1");
        Assert.Equal("sahne1", SceneManager.GetActiveScene().name);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(firstCar == null);
        Assert.NotNull(Car);
        // menu goes back to MainMenu, where the shown car 0 is active with wheels turned to 25 and
        // no blob shadow.
        Run("call WheelDrive menu", "frames 2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(MenuManagement.instance.spawnedCars[0].activeSelf);
        Assert.Equal(25f, Get<WheelDrive>("Car0").m_Wheels[0].steerAngle);
        Assert.False(Host.Find("Car0/BlobShadowProjector").activeSelf);
    }

    [Fact]
    public void TheSteeringSliderCentresWhenLetGo()
    {
        StartLevel();
        var slider = Get<Slider>("Canvas/SteerSlider");
        // bas starts the touch: the slider range becomes plus or minus 20 and the value passes
        // straight to the car's steering input.
        Run("call SliderWheel bas", "set Slider@Canvas/SteerSlider value 20", "frames 1");
        Assert.Equal(20f, Car.angleinput);
        Assert.Equal(-20f, slider.minValue);
        // cek ends the touch: value and input return to 0, and later sets are pulled back to 0
        // until the next bas.
        Run("call SliderWheel cek", "frames 1");
        Assert.Equal(0f, Car.angleinput);
        Assert.Equal(0f, slider.value);
        Run("set Slider@Canvas/SteerSlider value 20", "frames 1");
        Assert.Equal(0f, slider.value);
    }

    [Fact]
    public void ACrashOpensTheRetryPanelAndRetryFreesTheCar()
    {
        StartLevel();
        // Hitting Duba opens the retry panel and makes the car kinematic; 60 frames later the car
        // script is off.
        Run("collide Car Duba");
        Assert.True(Active("Canvas/RetryPanel"));
        Assert.True(Car.isCollided);
        Assert.True(Get<Rigidbody>("Car").isKinematic);
        Assert.NotNull(Get<Rigidbody>("Duba"));
        Run("frames 60");
        Assert.False(Car.enabled);

        // Retry hides the panel and lets physics move the car again; 60 frames later the script is
        // back on and the game is not over.
        Run("click Canvas/RetryPanel/RetryButton");
        Assert.False(Active("Canvas/RetryPanel"));
        Assert.False(Get<Rigidbody>("Car").isKinematic);
        Run("frames 60");
        Assert.True(Car.enabled);
        Assert.False(Car.isFinishedGame);
    }

    [Fact]
    public void HitsFromTheCarItselfOrAfterTheEndDoNotCount()
    {
        StartLevel();
        // A hit from the car on itself is ignored, and so are hits once the level is marked
        // finished.
        Run("collide Car Car");
        Assert.False(Active("Canvas/RetryPanel"));
        GameManagement.instance.isFinished = true;
        Run("collide Car Wall", "call WheelDrive CollisionFromTrailer");
        Assert.False(Active("Canvas/RetryPanel"));
        Assert.False(Car.isCollided);
    }

    [Fact]
    public void ParkingWithAllFourCornersInParkFinishesTheLevel()
    {
        PlayerPrefs.SetInt("Effects", 1);
        StartLevel(level: 4);
        ParkAllFourCorners();
        // After 10 frames the confirm fill is between 0.15 and 0.25, the spot marker is green and
        // the timer has stopped.
        string log = Run("frames 10");
        Assert.Contains("[sound] parkspot", log);
        Assert.True(Active("Canvas/sensorOnay"));
        Assert.InRange(Get<Image>("Canvas/sensorOnay/Fill").fillAmount, 0.15f, 0.25f);
        Assert.Equal(Color.green.g, Get<Renderer>("ParkSpot/Marker").material.GetColor("_Color").g);
        Assert.False(GameManagement.instance.isTimerStarted);

        // The sound plays only once. By 55 frames the level is done, saved under FinishedLevel4
        // rather than the Hell key, and the car is frozen.
        Assert.DoesNotContain("[sound] parkspot", Run("frames 45"));
        Assert.True(GameManagement.instance.isFinished);
        Assert.Equal(1, PlayerPrefs.GetInt("FinishedLevel4"));
        Assert.Equal(0, PlayerPrefs.GetInt("HellModeLevel4"));
        Assert.True(Active("Canvas/FinishPanel"));
        // The test expects Find to throw for the spot, so the spot object must be gone.
        Assert.Throws<ArgumentException>(() => Host.Find("ParkSpot"));
        Assert.True(Get<Rigidbody>("Car").isKinematic);
    }

    [Fact]
    public void TheSpotWaitsForAllFourCornersAndThePark()
    {
        StartLevel();
        // With only three corners in, 60 frames pass without the confirm starting.
        Run("trigger enter ParkSpot Car/sensor1", "trigger stay ParkSpot Car/sensor1", "trigger stay ParkSpot Car/sensor2",
            "trigger stay ParkSpot Car/sensor3", "frames 60");
        Assert.False(Get<ParkOnay>("ParkSpot").isStart);
        Assert.False(GameManagement.instance.isFinished);

        // All four corners are in but the gear is D: the park-gear hint shows and nothing is
        // confirmed.
        Run("trigger enter ParkSpot Car/sensor4", "trigger stay ParkSpot Car/sensor4", "click Canvas/GearD", "frames 60");
        Assert.True(Active("Canvas/ParkGearHelp"));
        Assert.False(Active("Canvas/sensorOnay"));
        Assert.True(GameManagement.instance.isTimerStarted);
        Assert.False(GameManagement.instance.isFinished);

        // Losing a corner hides the hint and clears the played-clip flag.
        Run("trigger exit ParkSpot Car/sensor2", "frames 1");
        Assert.False(Active("Canvas/ParkGearHelp"));
        Assert.False(GameManagement.instance.isParkSpotClipPlayed);
    }

    [Fact]
    public void RushCountsItsSpotsAndLeavesThemInactive()
    {
        // In Rush mode the spot is deactivated and dropped from the list rather than destroyed;
        // with level 1's one spot the count reaches 0 and the level ends.
        StartLevel(MenuManagement.CurrentGameMode.Rush);
        ParkAllFourCorners();
        Run("frames 60");
        Assert.Equal(0, GameManagement.instance.TotalRushModeParkCount);
        Assert.True(GameManagement.instance.isFinished);
        Assert.False(Host.Find("ParkSpot").activeSelf);
        Assert.False(Active("SpotArrow"));
        Assert.Empty(GameManagement.instance.parkSpots);
    }

    [Fact]
    public void HardModeSavesTheLevelUnderItsOwnKey()
    {
        // Hell mode saves under HellModeLevel7 and leaves FinishedLevel7 unset.
        StartLevel(MenuManagement.CurrentGameMode.Hell, 7);
        ParkAllFourCorners();
        Run("frames 60");
        Assert.Equal(1, PlayerPrefs.GetInt("HellModeLevel7"));
        Assert.Equal(0, PlayerPrefs.GetInt("FinishedLevel7"));
    }

    [Fact]
    public void TheTutorialShowsTheParkedPanelAndHoldsTheCar()
    {
        // Set before the level loads so the level starts as the tutorial.
        InGameTutorial.isInGameTutorial = true;
        StartLevel();
        // The car is given speed so the test can see parking in D stop it dead.
        Get<Rigidbody>("Car").velocity = new Vector3(0, 0, 3);
        ParkAllFourCorners();
        Run("click Canvas/GearD", "frames 1");
        Assert.True(Active("Canvas/TutorialParkedPanel"));
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Car").velocity);
        Run("trigger exit ParkSpot Car/sensor1", "frames 1");
        Assert.False(Active("Canvas/TutorialParkedPanel"));
    }

    [Fact]
    public void TheCarArrowShowsOnlyWhileTheSpotIsOutOfSight()
    {
        StartLevel();
        // With the spot in view, the scene's spot arrow shows and the car's own arrow stays
        // hidden. With the spot behind the car or far to one side, the car's arrow shows.
        Run("frames 1");
        Assert.True(Active("SpotArrow"));
        Assert.False(Active("Car/DirectionArrow"));
        Run("set Transform@ParkSpot position 0,0,-50", "frames 1");
        Assert.True(Active("Car/DirectionArrow"));
        Run("set Transform@ParkSpot position 40,0,12", "frames 1");
        Assert.True(Active("Car/DirectionArrow"));
    }

    /// <summary>Buys the car's sensors on the given sides in the garage, then starts level 1.</summary>
    void StartLevelWithSensors(params string[] sides)
    {
        // 2500 coins per side pays for each sensor exactly.
        OpenGarage(2500 * sides.Length);
        foreach (var side in sides)
        {
            Run("click Canvas/GaragePanel/Sensors/" + side + "SensorButton", "click Canvas/GaragePanel/Sensors/" + side + "SensorBuyPanel/BuyButton");
        }
        StartLevel();
    }

    [Fact]
    public void BothSensorsWorkAndTheRearOneBeepsFasterCloser()
    {
        PlayerPrefs.SetInt("Effects", 1);
        StartLevelWithSensors("Front", "Rear");
        var sensors = Get<ParkSensorManager>("Car");
        var audio = Get<AudioSource>("Car");
        // Sensor 1 of the rear ArkaSolDis group touching a wall lights Bar2 of Column0 only; the
        // front panel shows too, as that sensor is owned.
        Run("click Canvas/GearR", "trigger stay Car/ParkSensor/Rear/ArkaSolDis/1 Wall", "frames 1");
        Assert.True(Active("Canvas/SensorPanel/Rear"));
        Assert.True(Active("Canvas/SensorPanel/Front"));
        Assert.True(Active("Car/ParkSensor/Front"));
        Assert.True(sensors.ArkaSolDis[1]);
        Assert.True(Active("Canvas/SensorPanel/Rear/Column0/Bar2"));
        Assert.False(Active("Canvas/SensorPanel/Rear/Column0/Bar1"));
        Assert.False(Active("Canvas/SensorPanel/Rear/Column1/Bar2"));

        var volumes = new List<float>();
        // Over 20 frames the volume moves between 0.2 and 0, which is the beep. With the nearer
        // sensor 0 also touching, it stays at 0.2.
        for (int i = 0; i < 20; i++)
        {
            Run("frames 1");
            volumes.Add(audio.volume);
        }
        Assert.Contains(0.2f, volumes);
        Assert.Contains(0f, volumes);
        Run("trigger stay Car/ParkSensor/Rear/ArkaSolDis/0 Wall", "frames 3");
        Assert.Equal(0.2f, audio.volume);
        Assert.False(audio.mute);
        // Turning effects off during the level mutes the source on the next frame.
        Run("pref int Effects 0", "frames 1");
        Assert.True(audio.mute);

        // With no contact left the volume falls to 0 and the bar goes out; P hides the whole
        // sensor panel.
        Run("trigger exit Car/ParkSensor/Rear/ArkaSolDis/0 Wall", "trigger exit Car/ParkSensor/Rear/ArkaSolDis/1 Wall", "frames 2");
        Assert.Equal(0f, audio.volume);
        Assert.False(Active("Canvas/SensorPanel/Rear/Column0/Bar2"));
        Run("click Canvas/GearP", "frames 1");
        Assert.False(Active("Canvas/SensorPanel"));
    }

    [Fact]
    public void SensorsIgnoreRoadBumpsAndContainersBelowTheRaisedCar()
    {
        StartLevelWithSensors("Front");
        var sensors = Get<ParkSensorManager>("Car");
        Assert.False(Active("Car/ParkSensor/Rear"));
        // A road bump never counts. A container counts only when the car is not raised: at height
        // 1 it is ignored, and at 0 it lights Column3 Bar1.
        Run("trigger stay Car/ParkSensor/Front/OnSagIc/2 RoadBump");
        Assert.False(sensors.OnSagIc[2]);
        Run("set Transform@Car position 0,1,0", "trigger stay Car/ParkSensor/Front/OnSagIc/2 Container");
        Assert.False(sensors.OnSagIc[2]);
        Run("set Transform@Car position 0,0,0", "trigger stay Car/ParkSensor/Front/OnSagIc/2 Container");
        Assert.True(sensors.OnSagIc[2]);
        Assert.True(Host.Find("Canvas/SensorPanel/Front/Column3/Bar1").activeSelf);
    }

    [Fact]
    public void ACarWithoutSensorsHasNone()
    {
        // Without sensors the manager is disabled, the sensor object is gone and the audio is
        // muted.
        StartLevel();
        Run("frames 1");
        Assert.False(Get<ParkSensorManager>("Car").enabled);
        Assert.Throws<ArgumentException>(() => Host.Find("Car/ParkSensor"));
        Assert.True(Get<AudioSource>("Car").mute);
    }

    [Fact]
    public void TheEditorSpawnersGiveEveryWheelFreshRimAndCaliperSets()
    {
        StartLevel();
        // The context commands run the inspector menu items. Right-side rims are mirrored with an
        // x scale of -1, rearLeft holds four rims, and each set sits under its Rims or Calipers
        // parent.
        Run("context WheelDrive@Car Execute Caliper Spawner", "context WheelDrive@Car Execute Rim Spawner");
        Assert.Equal(-1f, Host.Find("Car/FrontRight/Rims").transform.localScale.x);
        Assert.Equal(1f, Host.Find("Car/FrontLeft/Calipers").transform.localScale.x);
        Assert.Equal(4, Car.rearLeft.Count);
        Assert.All(Car.frontLeft, rim => Assert.Equal("Rims", rim.transform.parent.name));
        Assert.All(Car.rearRightCaliper, caliper => Assert.Equal("Calipers", caliper.transform.parent.name));

        // OpenRim and OpenCaliper show the chosen set on the wheels and hide the others.
        Run("call WheelDrive OpenRim 3", "call WheelDrive OpenCaliper 2", "frames 1");
        Assert.True(Active("Car/RearRight/Rims/Rim3"));
        Assert.False(Active("Car/RearRight/Rims/Rim0"));
        Assert.True(Active("Car/FrontLeft/Calipers/Caliper2"));
        Assert.False(Active("Car/FrontLeft/Calipers/Caliper0"));
    }
}

/// <summary>
/// Reading an unknown outer key through the indexer adds an empty inner map, so Courier exists
/// afterwards, while ContainsKey alone adds nothing.
/// </summary>
public class MultiKeyDictionaryTests
{
    [Fact]
    public void TwoKeysFindTheValueAndOnlyReadingAddsAnOuterKey()
    {
        var rims = new MultiKeyDictionary<string, int, string>();
        rims["Pocket"][2] = "chrome";
        Assert.True(rims.ContainsKey("Pocket", 2));
        Assert.Equal("chrome", rims["Pocket"][2]);
        Assert.False(rims.ContainsKey("Pocket", 3));
        Assert.False(rims.ContainsKey("Courier", 2));
        Assert.False(rims.ContainsKey("Courier"));
        Assert.Empty(rims["Courier"]);
        Assert.True(rims.ContainsKey("Courier"));
    }
}
