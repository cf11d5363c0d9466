/*
 * Builds each scene's objects in code whenever a scene loads; Host registers Build for
 * sceneLoaded. MainMenu gets the menu, garage, seasons and lucky wheel, and any other scene name
 * gets a single parking level. Root, Child, Add, Label and NewButton create and name the objects;
 * names matter because Host finds objects by slash paths. Build collects the inactive roots in a
 * shared list and switches them all on once everything is wired. Car is shared by both builders,
 * and its rim and caliper sets go under an inactive Prefabs holder that is made fresh for each
 * build.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when the scene manager loads it, as the scene files would hold it,
/// Inspector values included. Every root is filled while inactive and then switched on, so the
/// scripts wake with their references set, as the engine does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled by Root during a single Build, then switched on and cleared at its end, so the next
    /// scene load starts with an empty list.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// A new holder is made on each Build and is never added to roots, so the rim and caliper sets
    /// built under it stay inactive.
    /// </summary>
    static GameObject prefabs;

    /// <summary>The build settings: the scenes that can be loaded.</summary>
    public static readonly string[] Names = { "MainMenu", "sahne1" };

    public static void Build(Scene scene, LoadSceneMode mode)
    {
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        if (scene.name == "MainMenu") BuildMenu();
        else BuildLevel();
        // Roots are switched on in the order Root created them. A root that is already active,
        // such as DataManager, is not changed.
        foreach (var root in roots) root.SetActive(true);
        roots.Clear();
    }

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// Every child gets a RectTransform, car parts included. An inactive child stays off even after
    /// its root is switched on.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static Text Label(GameObject parent, string name, bool active = true) { return Add<Text>(parent, name, active); }

    /// <summary>A button with its label as child 0.</summary>
    static Button NewButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick = null)
    {
        // The label child is named "Text" and shows the button's own name, so show lists it under
        // the button. A listener is added only when one is given.
        var button = Add<Button>(parent, name);
        Label(button.gameObject, "Text").text = name;
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>Sets a private serialized field, as the Inspector does.</summary>
    static void Inspector(object target, string field, object value)
    {
        // An unknown field name makes GetField return null, and SetValue then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void BuildMenu()
    {
        var dataManager = Root("DataManager");
        dataManager.AddComponent<DataManager>();
        // The car loop below reads DataManager.instance while building, so this root is switched
        // on at once rather than with the others at the end of Build.
        dataManager.SetActive(true);
        var managers = Root("Managers");
        managers.AddComponent<GAManager>();
        managers.AddComponent<FirebaseManager>();
        var uiSound = managers.AddComponent<UISoundManager>();
        uiSound.audioSource = managers.AddComponent<AudioSource>();
        uiSound.buyClip = Clip("buy");

        var cameraRotate = Root("CameraRotate");
        cameraRotate.AddComponent<CameraRotate>();
        var mainCamera = Root("Main Camera");
        // The MainCamera tag is what Camera.main looks up.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 2, -8);
        var freeLook = Root("FreeLookCam").AddComponent<CinemachineFreeLook>();
        var virtualCams = new List<CinemachineVirtualCamera>();
        // Two orbital virtual cameras are made; the camera panel receives them at the Inspector
        // call below.
        for (int i = 0; i < 2; i++)
        {
            var virtualCam = Root("VirtualCam" + i).AddComponent<CinemachineVirtualCamera>();
            virtualCam.AddCinemachineComponent<CinemachineOrbitalTransposer>();
            virtualCams.Add(virtualCam);
        }

        var cars = new List<GameObject>();
        // One car is built per entry in the car data. The cars are created inactive and never
        // added to roots, so Build does not switch them on; MenuManagement gets them as
        // spawnedCars.
        for (int i = 0; i < DataManager.instance.carData.cars.Count; i++)
        {
            var car = new GameObject("Car" + i);
            car.SetActive(false);
            cars.Add(Car(car));
        }

        var canvas = Root("Canvas");
        var menuPanel = Child(canvas, "MenuPanel");
        // The garage starts hidden. GarageButton swaps it with the menu panel.
        var garage = Child(canvas, "GaragePanel", false);

        var cameraPanel = Child(garage, "CameraPanel");
        cameraPanel.AddComponent<Image>();
        var rotate = cameraPanel.AddComponent<RotateCinemachineFreeLookCam>();
        rotate.ActiveFreeLookCam = freeLook;
        Inspector(rotate, "allVirtualCams", virtualCams);

        var shop = managers.AddComponent<CarUpgradesAndPurchase>();
        shop.menuPanel = menuPanel;
        shop.garagePanel = garage;
        shop.buyButton = NewButton(garage, "BuyButton", shop.PurchaseCar);
        shop.buyImage = Child(garage, "BuyImage");
        shop.nextImage = Child(garage, "NextImage");
        shop.UnlockedImageCarClass = Add<Image>(garage, "UnlockedImageCarClass");
        shop.carLockedSeasonText = Label(shop.UnlockedImageCarClass.gameObject, "CarLockedSeasonText");
        shop.choosedCarImage = Add<Image>(garage, "ChoosedCarImage");
        // The back button runs GoBack and then ReturnToMenu, in that order.
        NewButton(garage, "BackButton", () => { shop.GoBack(); shop.ReturnToMenu(); });

        var upgrades = Child(garage, "Upgrades");
        shop.engineUpgradeSlider = Add<Slider>(upgrades, "EngineSlider");
        shop.brakeUpgradeSlider = Add<Slider>(upgrades, "BrakeSlider");
        shop.steerUpgradeSlider = Add<Slider>(upgrades, "SteerSlider");
        shop.engineUpgradeButton = NewButton(upgrades, "EngineUpgradeButton", shop.UpgradeEngineTorque);
        shop.brakeUpgradeButton = NewButton(upgrades, "BrakeUpgradeButton", shop.UpgradeBrakePower);
        shop.steerUpgradeButton = NewButton(upgrades, "SteerUpgradeButton", shop.UpgradeSteerAngle);
        shop.engineUpgradeFinishImage = Add<Image>(upgrades, "EngineFinishImage");
        shop.brakeUpgradeFinishImage = Add<Image>(upgrades, "BrakeFinishImage");
        shop.steerUpgradeFinishImage = Add<Image>(upgrades, "SteerFinishImage");
        shop.engineUpgradePriceText = Label(upgrades, "EnginePriceText");
        shop.brakeUpgradePriceText = Label(upgrades, "BrakePriceText");
        shop.controlUpgradePriceText = Label(upgrades, "SteerPriceText");
        shop.engineBuyPanel = Child(upgrades, "EngineBuyPanel", false);
        shop.brakeBuyPanel = Child(upgrades, "BrakeBuyPanel", false);
        shop.steerBuyPanel = Child(upgrades, "SteerBuyPanel", false);
        // All three buy buttons are named BuyButton. Their parent panels tell them apart in paths,
        // e.g. Canvas/GaragePanel/Upgrades/EngineBuyPanel/BuyButton. Canvas/GaragePanel/BuyButton
        // is the car purchase button.
        shop.buyEngineUpgradeButton = NewButton(shop.engineBuyPanel, "BuyButton", shop.BuyEngineUpgrade);
        shop.buyBrakeUpgradeButton = NewButton(shop.brakeBuyPanel, "BuyButton", shop.BuyBrakeUpgrade);
        shop.buySteerUpgradeButton = NewButton(shop.steerBuyPanel, "BuyButton", shop.BuySteerUpgrade);
        NewButton(shop.engineBuyPanel, "CloseButton", shop.CloseEngineBuyPanel);
        NewButton(shop.brakeBuyPanel, "CloseButton", shop.CloseBrakeBuyPanel);
        NewButton(shop.steerBuyPanel, "CloseButton", shop.CloseSteerAngle);

        var rims = managers.AddComponent<RimUpgrades>();
        var rimPanel = Child(garage, "Rims");
        for (int i = 0; i < 4; i++)
        {
            // A for loop shares one i across all iterations, so each lambda needs its own copy.
            // Without it, every rim button would open rim 4.
            int rim = i;
            var rimButton = NewButton(rimPanel, "Rim" + i, () => rims.OpenRim(rim));
            Add<Image>(rimButton.gameObject, "Icon");
            Add<Image>(rimButton.gameObject, "Frame");
            Add<Image>(rimButton.gameObject, "Marker");
            rims.rimButtons.Add(rimButton);
            // Rim prices come out as 0, 1000, 2000 and 3000, so rim 0 is free.
            rims.rimPrices.Add(i * 1000);
        }
        rims.buyPanel = Child(rimPanel, "RimBuyPanel", false);
        // No listener is added to the rim buy button here.
        rims.buyButton = NewButton(rims.buyPanel, "BuyButton");
        rims.closeButton = NewButton(rims.buyPanel, "CloseButton", () => rims.BuyPanel(false));

        var sensors = managers.AddComponent<SensorUpgrades>();
        var sensorPanel = Child(garage, "Sensors");
        sensors.frontSensorBuyButton = NewButton(sensorPanel, "FrontSensorButton", sensors.OpenFrontSensorPanel);
        sensors.rearSensorBuyButton = NewButton(sensorPanel, "RearSensorButton", sensors.OpenRearSensorPanel);
        sensors.frontSensorPriceText = Label(sensorPanel, "FrontSensorPriceText");
        sensors.rearSensorPriceText = Label(sensorPanel, "RearSensorPriceText");
        sensors.frontSensorPurchasedImage = Add<Image>(sensorPanel, "FrontSensorPurchasedImage");
        sensors.rearSensorPurchasedImage = Add<Image>(sensorPanel, "RearSensorPurchasedImage");
        sensors.frontSensorBuyPanel = Child(sensorPanel, "FrontSensorBuyPanel", false);
        sensors.rearSensorBuyPanel = Child(sensorPanel, "RearSensorBuyPanel", false);
        NewButton(sensors.frontSensorBuyPanel, "BuyButton", sensors.BuyFrontSensor);
        NewButton(sensors.rearSensorBuyPanel, "BuyButton", sensors.BuyRearSensor);

        var plates = managers.AddComponent<PlateUpgrades>();
        var platePanel = Child(garage, "Plates");
        plates.plateUi = Add<InputField>(platePanel, "PlateInput");
        plates.plateUi.placeholder = Label(plates.plateUi.gameObject, "Placeholder");
        // The input text is read when the button is clicked, not when the button is built.
        plates.changeButton = NewButton(platePanel, "ChangeButton", () => plates.plateSaved(plates.plateUi.text));
        plates.OnBttn = NewButton(platePanel, "OnButton", () => plates.plateStatus(1));
        plates.OffBttn = NewButton(platePanel, "OffButton", () => plates.plateStatus(0));

        BuildSeasons(managers, canvas);
        BuildLuckyWheel(canvas);

        var menu = managers.AddComponent<MenuManagement>();
        menu.carUpgradesAndPurchase = shop;
        menu.rimUpgrades = rims;
        menu.sensorUpgrades = sensors;
        menu.plateUpgrades = plates;
        menu.spawnedCars = cars;
        menu.priceText = Label(garage, "PriceText");
        menu.coinText = Label(canvas, "CoinText");
        menu.gasolineSlider = Add<Slider>(garage, "GasolineSlider");
        NewButton(menuPanel, "GarageButton", () => { menuPanel.SetActive(false); garage.SetActive(true); });
        // The index wraps around. With 3 cars, Next from index 2 gives 0, and Previous from 0
        // gives (0 + 3 - 1) % 3 = 2. Adding cars.Count keeps the left operand of % from going
        // negative.
        NewButton(garage, "NextCarButton", () => menu.ChooseCar((menu.selectedCarIndex + 1) % cars.Count));
        NewButton(garage, "PreviousCarButton", () => menu.ChooseCar((menu.selectedCarIndex + cars.Count - 1) % cars.Count));
    }

    static void BuildSeasons(GameObject managers, GameObject canvas)
    {
        var seasonManager = managers.AddComponent<SeasonManager>();
        var stage = managers.AddComponent<stageChange>();
        seasonManager.stage = stage;
        seasonManager.GameModesPanel = Child(canvas, "GameModesPanel");
        var seasonPanel = seasonManager.SeasonPanel = Child(canvas, "SeasonPanel", false);
        stage.normalStages = Child(seasonPanel, "NormalStages");
        stage.hellStages = Child(seasonPanel, "HellStages", false);

        // Season i takes the class named by letter i of this string, so Season 1 needs E and
        // Season 5 needs A.
        var classes = "EDCBA";
        for (int i = 0; i < 5; i++)
        {
            var panel = Child(stage.normalStages, "Season" + (i + 1));
            // Star requirements run 0, 25, 50, 75 and 100. Each season's GarageButton is an
            // inactive child named by its index, "0" to "4".
            var season = new SeasonManager.Season
            {
                seasonName = "Season " + (i + 1),
                requirementStarToUnlock = i * 25,
                reqCarClass = (SeasonManager.Season.ReqCarClass)Enum.Parse(typeof(SeasonManager.Season.ReqCarClass), classes[i].ToString()),
                lockedScreen = Child(panel, "LockedScreen"),
                seasonStarText = Label(panel, "StarText"),
                requireStarText = Label(panel, "RequireStarText"),
                requireCarClassText = Label(panel, "RequireCarClassText"),
                carDoneImage = Add<Image>(panel, "CarDoneImage"),
                starDoneImage = Add<Image>(panel, "StarDoneImage"),
                GarageButton = Child(panel, i.ToString(), false),
            };
            // With the Animator disabled, show prints nothing for it.
            season.lockedScreen.AddComponent<Animator>().enabled = false;
            // The chained assignment gives both images the same color, at alpha 0.3.
            season.carDoneImage.color = season.starDoneImage.color = new Color(1, 1, 1, 0.3f);
            seasonManager.seasons.Add(season);

            var hellPanel = Child(stage.hellStages, "HellSeason" + (i + 1));
            // Level counts run 1, 11, 21, 31 and 41, and only the first hell season starts open.
            // The class is cast by underlying value from the season enum, so both enums must list
            // their classes in the same order.
            var hellSeason = new SeasonManager.HellSeason
            {
                seasonName = "Hard Season " + (i + 1),
                maxLevelCount = i * 10 + 1,
                isOpened = i == 0,
                reqCarClass = (SeasonManager.HellSeason.ReqCarClass)season.reqCarClass,
                lockedScreen = Child(hellPanel, "LockedScreen"),
                requireText = Label(hellPanel, "RequireText"),
                carDoneImage = Add<Image>(hellPanel, "CarDoneImage"),
                starDoneImage = Add<Image>(hellPanel, "StarDoneImage"),
                GarageButton = Child(hellPanel, i.ToString(), false),
            };
            hellSeason.lockedScreen.AddComponent<Animator>().enabled = false;
            seasonManager.hellSeasons.Add(hellSeason);

            // Multiplication binds tighter than concatenation, so the level names are "Level10",
            // "Level20" and so on up to "Level50".
            seasonManager.bonusModes.Add(new SeasonManager.BonusModes { levelName = "Level" + (i + 1) * 10, bonusModeName = "Bonus " + (i + 1), bonusModeLevelName = "Bonus" + (i + 1) });
        }

        var progress = Child(canvas, "Progress");
        seasonManager.progressSlider = Add<Slider>(progress, "ProgressSlider");
        seasonManager.progressText = Label(progress, "ProgressText");
        seasonManager.totalStarText = Label(progress, "TotalStarText");
        var hellLock = Child(progress, "HellModeLock");
        hellLock.AddComponent<Animator>().enabled = false;
        seasonManager.hellModeLockedImage = Add<Image>(hellLock, "HellModeLockedImage");
        seasonManager.hellModeLockedText = Label(hellLock, "HellModeLockedText");
        seasonManager.hellModeLockedText.text = "LOCKED";
        // The hell slider and the level total start hidden, while the hell lock starts shown.
        seasonManager.progressHellSlider = Add<Slider>(progress, "ProgressHellSlider", false);
        seasonManager.progressHellText = Label(progress, "ProgressHellText");
        seasonManager.totalLvlText = Label(progress, "TotalLvlText", false);
        NewButton(seasonManager.GameModesPanel, "HellModeButton", seasonManager.OpenHellModeButton);
    }

    static void BuildLuckyWheel(GameObject canvas)
    {
        var root = Child(canvas, "LuckyWheel");
        var wheel = root.AddComponent<LuckyWheel>();
        wheel.wheel = Child(root, "Wheel").transform;
        // Each slice and its "dot" twin get a Collider2D. Coin amounts are parsed from the slice
        // name, so "2500" pays 2500, which means every slice name not starting with "Car" must be
        // a number. "Car" and "Car2" both count as car rewards with amount 0.
        string[] slices = { "5000", "1000", "Car", "2500", "500", "Car2" };
        foreach (var slice in slices)
        {
            Child(wheel.wheel.gameObject, slice).AddComponent<Collider2D>();
            Child(wheel.wheel.gameObject, "dot" + slice).AddComponent<Collider2D>();
            bool isCar = slice.StartsWith("Car");
            wheel.rewards.Add(new LuckyWheel.Rewards { sliceName = slice, rewardType = isCar ? LuckyWheel.Rewards.RewardType.Car : LuckyWheel.Rewards.RewardType.Coin, rewardAmount = isCar ? 0 : int.Parse(slice) });
        }

        var pointer = Child(root, "Pointer");
        wheel.pointer = pointer.transform;
        // The detector sits on the pointer. A trigger2d command from Pointer to a slice, e.g.
        // Canvas/LuckyWheel/Pointer and Canvas/LuckyWheel/Wheel/5000, passes that slice's
        // collider.
        var detector = pointer.AddComponent<LuckyWheelDetector>();
        detector.luckyWheel = wheel;
        detector.audioSource = pointer.AddComponent<AudioSource>();
        detector.sounds = Clip("tick");
        detector.carObject = Child(root, "CarSliceImage");
        // The car slice image starts shown and the coin slice image starts hidden.
        detector.nonCarObject = Child(root, "CoinSliceImage", false);
        NewButton(root, "SpinButton", wheel.Spin);

        // The reward panel starts hidden. Each claim button grants its reward first and then hides
        // the panel.
        var rewardPanel = detector.rewardPanel = Child(canvas, "RewardPanel", false);
        rewardPanel.AddComponent<AudioSource>().clip = Clip("popup");
        rewardPanel.AddComponent<PopupSoundManager>();
        detector.carRewardPanel = Child(rewardPanel, "CarRewardPanel");
        detector.coinRewardPanel = Child(rewardPanel, "CoinRewardPanel");
        detector.carRewardImage = Add<Image>(detector.carRewardPanel, "CarRewardImage");
        detector.carRewardText = Label(detector.carRewardPanel, "CarRewardText");
        detector.coinRewardText = Label(detector.coinRewardPanel, "CoinRewardText");
        NewButton(detector.carRewardPanel, "ClaimButton", () => { detector.GetRewardCar(); rewardPanel.SetActive(false); });
        NewButton(detector.coinRewardPanel, "ClaimButton", () => { detector.GetRewardCoin(); rewardPanel.SetActive(false); });
    }

    /// <summary>
    /// A car: body, lights, plates, the direction arrow, the shadow, and four wheels with their rim
    /// sets (child 0) and caliper sets (child 1).
    /// </summary>
    static GameObject Car(GameObject car)
    {
        // The caller supplies the object. Menu cars are inactive non-roots, while the level car is
        // a root that Build switches on.
        car.AddComponent<Rigidbody>();
        var drive = car.AddComponent<WheelDrive>();
        drive.bodyObject = Child(car, "Body");
        // The stop and back lights start off, and so does the direction arrow.
        drive.stopLight = Child(car, "StopLight", false);
        drive.backLight = Child(car, "BackLight", false);
        drive.frontLight = Child(car, "FrontLight");
        Child(car, "BlobShadowProjector");
        drive.DirectionArrow = Child(car, "DirectionArrow", false).transform;
        drive.frontPlate = Child(car, "FrontPlate");
        drive.backPlate = Child(car, "BackPlate");
        // The plate texts are TextMesh children named "Text", which show lists as plate=.
        Add<TextMesh>(drive.frontPlate, "Text");
        Add<TextMesh>(drive.backPlate, "Text");

        // Each car gets its own rim set (4 rims) and caliper set (3 calipers) under the Prefabs
        // holder. Only index 0 of each set is active.
        drive.rimParent = RimSet("RimParent", "Rim", 4);
        drive.caliperParent = RimSet("CaliperParent", "Caliper", 3);
        string[] wheelNames = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
        // These arrays hold the WheelDrive's own list references, so adding to rimLists[w] fills
        // drive.frontLeft and the others.
        List<GameObject>[] rimLists = { drive.frontLeft, drive.frontRight, drive.rearLeft, drive.rearRight };
        List<GameObject>[] caliperLists = { drive.frontLeftCaliper, drive.frontRightCaliper, drive.rearLeftCaliper, drive.rearRightCaliper };
        for (int w = 0; w < 4; w++)
        {
            var wheel = Child(car, wheelNames[w]);
            wheel.AddComponent<WheelCollider>();
            // Even indices are the left wheels. The positions follow from the index, e.g. w = 3
            // (RearRight) gives x = 0.8, y = 0.3, z = -1.3, and front wheels (w < 2) sit at z =
            // 1.3.
            wheel.tag = w % 2 == 0 ? "LeftWheel" : "RightWheel";
            wheel.transform.localPosition = new Vector3(w % 2 == 0 ? -0.8f : 0.8f, 0.3f, w < 2 ? 1.3f : -1.3f);
            var rims = Child(wheel, "Rims");
            // On each wheel, Rim0 and Caliper0 start active and the rest start inactive.
            for (int i = 0; i < 4; i++) rimLists[w].Add(Child(rims, "Rim" + i, i == 0));
            var calipers = Child(wheel, "Calipers");
            for (int i = 0; i < 3; i++) caliperLists[w].Add(Child(calipers, "Caliper" + i, i == 0));
        }
        return car;
    }

    /// <summary>The prefab that the editor's spawners copy onto each wheel; prefabs are not in the scene.</summary>
    static GameObject RimSet(string name, string partName, int count)
    {
        var set = Child(prefabs, name);
        for (int i = 0; i < count; i++) Child(set, partName + i, i == 0);
        return set;
    }

    static void BuildLevel()
    {
        var gameManager = Root("GameManagement");
        var game = gameManager.AddComponent<GameManagement>();
        game.audioSource = gameManager.AddComponent<AudioSource>();
        game.parkSpotClip = Clip("parkspot");
        game.cameraManager = gameManager.AddComponent<CameraManager>();
        game.cameraManager.followCamera = Root("FollowCam").AddComponent<CinemachineFreeLook>();
        game.TotalRushModeParkCount = 1;

        var mainCamera = Root("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraRotate>();
        mainCamera.transform.position = new Vector3(0, 3, -10);

        var canvas = Root("Canvas");
        var sensorPanel = Child(canvas, "SensorPanel");
        // Front and Rear each get 4 columns of 4 bars, 32 bars in all, and every bar starts
        // hidden.
        foreach (var side in new[] { "Front", "Rear" })
        {
            var sidePanel = Child(sensorPanel, side);
            for (int column = 0; column < 4; column++)
            {
                var columnPanel = Child(sidePanel, "Column" + column);
                for (int bar = 0; bar < 4; bar++) Child(columnPanel, "Bar" + bar, false);
            }
        }
        // This countdown object holds a CanvasGroup, a Fill image and a Text label. It is handed
        // to the park spot as sensorGeriSayim.
        var countdown = Child(canvas, "sensorOnay");
        countdown.AddComponent<CanvasGroup>();
        Add<Image>(countdown, "Fill");
        Label(countdown, "Text");
        var steerSlider = Add<Slider>(canvas, "SteerSlider");
        game.parkGearHelp = Child(canvas, "ParkGearHelp", false);
        game.retryPanel = Child(canvas, "RetryPanel", false);
        game.finishPanel = Child(canvas, "FinishPanel", false);
        var tutorialParkedPanel = Child(canvas, "TutorialParkedPanel", false);

        // Unlike the menu cars, this car is a root, so Build switches it on.
        var car = Car(Root("Car"));
        game.carObjectP = car;
        var drive = car.GetComponent<WheelDrive>();
        drive.carCollider = car.AddComponent<Collider>();
        car.layer = LayerMask.NameToLayer("Player");
        car.AddComponent<SliderWheel>().sliderUi = steerSlider;
        var sensors = car.AddComponent<ParkSensorManager>();
        sensors.audioSource = car.AddComponent<AudioSource>();
        // Each of the eight arrays has four entries.
        sensors.OnSolDis = new bool[4]; sensors.OnSolIc = new bool[4]; sensors.OnSagDis = new bool[4]; sensors.OnSagIc = new bool[4];
        sensors.ArkaSolDis = new bool[4]; sensors.ArkaSolIc = new bool[4]; sensors.ArkaSagDis = new bool[4]; sensors.ArkaSagIc = new bool[4];
        sensors.ParkSensorObj = Child(car, "ParkSensor");
        foreach (var side in new[] { "Front", "Rear" })
        {
            var sideObject = Child(sensors.ParkSensorObj, side);
            for (int zone = 0; zone < 4; zone++)
            {
                // Front zones take SensorKonum values 0 to 3 and Rear zones take 4 to 7; Rear zone
                // 2, for example, is value 6. Each zone object is named after its enum value and
                // holds four trigger ParkSensors named "0" to "3".
                var konum = (ParkSensor.SensorKonum)((side == "Rear" ? 4 : 0) + zone);
                var zoneObject = Child(sideObject, konum.ToString());
                for (int band = 0; band < 4; band++)
                {
                    var sensor = Add<ParkSensor>(zoneObject, band.ToString());
                    sensor.gameObject.AddComponent<Collider>().isTrigger = true;
                    sensor.sensorManager = sensors;
                    sensor.sensorKonum = konum;
                }
            }
        }
        // Four colliders, sensor1 to sensor4, sit directly under the car, apart from the
        // ParkSensor tree.
        for (int i = 1; i <= 4; i++) Add<Collider>(car, "sensor" + i);

        // A foreach variable is fresh on each iteration, so each button keeps its own letter. The
        // buttons are named GearP, GearR, GearN and GearD.
        foreach (var button in new[] { "P", "R", "N", "D" }) NewButton(canvas, "Gear" + button, () => game.ShiftGear(button));
        // Retry hides its panel before calling OnGameRetry.
        NewButton(game.retryPanel, "RetryButton", () => { game.retryPanel.SetActive(false); drive.OnGameRetry(); });
        NewButton(game.retryPanel, "RestartButton", drive.reset);
        NewButton(game.retryPanel, "MenuButton", drive.menu);
        NewButton(game.finishPanel, "MenuButton", drive.menu);

        // The park spot is a trigger at z = 12, with a rendered Marker child.
        var spot = Root("ParkSpot");
        spot.transform.position = new Vector3(0, 0, 12);
        spot.AddComponent<Collider>().isTrigger = true;
        Child(spot, "Marker").AddComponent<Renderer>();
        var park = spot.AddComponent<ParkOnay>();
        park.sensorOnay = new bool[4];
        park.sensorGeriSayim = countdown;
        park.arrow = Root("SpotArrow");
        park.tutorialParkedPanel = tutorialParkedPanel;

        int level = LayerMask.NameToLayer("Level");
        // Every obstacle is on the Level layer, and only Ramp is a trigger. Duba is tagged
        // CrashObject and Ramp is tagged Ramp, while Wall, Container and RoadBump stay Untagged.
        foreach (var name in new[] { "Wall", "Container", "RoadBump", "Duba", "Ramp" })
        {
            var obstacle = Root(name);
            obstacle.layer = level;
            obstacle.AddComponent<Collider>().isTrigger = name == "Ramp";
            obstacle.tag = name == "Duba" ? "CrashObject" : name == "Ramp" ? "Ramp" : "Untagged";
        }
    }
}
