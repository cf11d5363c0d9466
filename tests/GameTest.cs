using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the example host (no saved prefs, the main menu
/// loaded) and plays it with the host's commands.
/// </summary>
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();
    readonly Host host;

    protected GameTest()
    {
        GameManagement.currentGameMode = MenuManagement.CurrentGameMode.Normal;
        InGameTutorial.isInGameTutorial = false;
        System.Console.SetOut(output);
        Host.Start();
        host = new Host(output);
    }

    /// <summary>Runs host commands and returns what they printed; an error fails the test.</summary>
    protected string Run(params string[] lines)
    {
        int start = output.ToString().Length;
        foreach (var line in lines) host.Execute(line);
        string printed = output.ToString().Substring(start);
        Assert.DoesNotContain("error:", printed);
        return printed;
    }

    protected static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }
    protected static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    protected static string TextOf(string path) { return Host.Find(path).GetComponentInChildren<UnityEngine.UI.Text>().text; }
    protected static PlayerData Player { get { return DataManager.instance.playerData; } }

    /// <summary>Takes the starter car, then opens the garage on it with coins in hand.</summary>
    protected void OpenGarage(float coins)
    {
        Player.coins = coins;
        Run("call CarUpgradesAndPurchase PurchaseCar 0", "click Canvas/MenuPanel/GarageButton", "call MenuManagement ChooseCar 0");
    }

    /// <summary>Starts level 1 with the selected car, in the given mode.</summary>
    protected void StartLevel(MenuManagement.CurrentGameMode mode = MenuManagement.CurrentGameMode.Normal, int level = 1)
    {
        Run("call MenuManagement ChangeMode " + (int)mode, "call MenuManagement StartGame " + level, "frames 1");
    }

    protected static WheelDrive Car { get { return Get<WheelDrive>("Car"); } }
}
