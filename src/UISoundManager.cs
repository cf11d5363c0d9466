using UnityEngine;

public class UISoundManager : MonoBehaviour
{
    public static UISoundManager instance;

    public AudioSource audioSource;
    public AudioClip buyClip;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>Plays the buy clip when the "Effects" pref is 1.</summary>
    public void PlayBuySoundException()
    {
        if (PlayerPrefs.GetInt("Effects") == 1)
        {
            audioSource.PlayOneShot(buyClip);
        }
    }
}
