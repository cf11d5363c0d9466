using UnityEngine;

public class InGameTutorial : MonoBehaviour
{
    /// <summary>True while the level is played as the tutorial.</summary>
    public static bool isInGameTutorial;
}
