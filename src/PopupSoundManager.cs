/*
 * Each time the object is enabled, plays the attached AudioSource's clip once, but only when the
 * "Effects" preference is 1.
 */
using UnityEngine;

public class PopupSoundManager : MonoBehaviour
{
    private AudioSource audioSource;
    void Start()
    {
        
    }
    
    bool isEffectsOpen()
    {
        // A missing key reads as 0, so effects stay silent until the preference is set.
        return PlayerPrefs.GetInt("Effects") == 1;
    }

    void OnEnable()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        

        if (isEffectsOpen())
        {
            audioSource.PlayOneShot(audioSource.clip);    
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
}
