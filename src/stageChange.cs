using UnityEngine;

public class stageChange : MonoBehaviour
{
    public GameObject normalStages;
    public GameObject hellStages;

    /// <summary>Shows the hard mode's stages in place of the normal ones.</summary>
    public void OpenHell()
    {
        normalStages.SetActive(false);
        hellStages.SetActive(true);
    }
}
