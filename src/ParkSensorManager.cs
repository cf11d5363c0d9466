/*
 * Turns the zone flags written by ParkSensor into a beeping sound, and shows or hides the
 * on-screen sensor panel. Each of the eight arrays holds four entries. The lowest index set in any
 * array picks the beep band: index 0 gives a steady tone, and 1 to 3 give ever slower beeps. Start
 * finds the panel and colliders and applies the purchase flags. Update then sets mute and volume
 * each frame and shows the panel by gear and speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParkSensorManager : MonoBehaviour
{
    //list of booleans for each state of the sensors
    //length has to be exactly 4!!!
    public bool[] OnSolDis;
    public bool[] OnSolIc;
    public bool[] OnSagDis;
    public bool[] OnSagIc;
    public bool[] ArkaSolDis;
    public bool[] ArkaSolIc;
    public bool[] ArkaSagDis;
    public bool[] ArkaSagIc;

    public GameObject sensorUi; //main panel to show sensor system's parts

    public bool isFrontPurchased;
    public bool isRearPurchased;

    public GameObject frontSensor;
    public GameObject rearSensor;

    public GameObject frontSensorCollider;
    public GameObject rearSensorCollider;

    public AudioSource audioSource;

    /// <summary>
    /// Volume chosen by Update, applied to the audio source at the start of the next Update, so one
    /// frame late.
    /// </summary>
    private float Vol;
    GameManagement gameManagement;
    public GameObject ParkSensorObj;

    /// <summary>
    /// Beep cycle timer. It runs in every band, so after a pause the first beep of a new band can
    /// sound at once.
    /// </summary>
    float time = 0f;




    void Start()
    {



        if (!SceneManager.GetActiveScene().name.Contains("Menu"))
        {

            // GameObject.Find returns only active objects, so the panel must be active when this
            // runs; it is hidden right after. Panel child 0 is front and child 1 is rear, matching
            // ParkSensorObj's collider children.
            sensorUi = GameObject.Find("SensorPanel"); //determined game object
            rearSensor = sensorUi.transform.GetChild(1).gameObject;
            frontSensor = sensorUi.transform.GetChild(0).gameObject;

            rearSensorCollider = ParkSensorObj.transform.GetChild(1).gameObject;
            frontSensorCollider = ParkSensorObj.transform.GetChild(0).gameObject;

            sensorUi.SetActive(false); //defaultly, sensor parts wont be seen.
        }



        // A side that was not bought has its collider turned off; with both bought, both stay on.
        if (!GameManagement.instance.isFrontSensorPurchased && !GameManagement.instance.isRearSensorPurchased)
        {
            audioSource.mute = true;
        }
        else if (!GameManagement.instance.isRearSensorPurchased)
        {
            audioSource.mute = false;

            rearSensorCollider.SetActive(false);
        }
        else if (!GameManagement.instance.isFrontSensorPurchased)
        {
            audioSource.mute = false;

            frontSensorCollider.SetActive(false);
        }

        // These local flags are separate from GameManagement's. With neither set, the ParkSensor
        // child is destroyed and this component is disabled, so Update stops running.
        if (!isFrontPurchased && !isRearPurchased)
        {
            Destroy(transform.Find("ParkSensor").gameObject);
            this.enabled = false;
        }


        gameManagement = GameManagement.instance;

    }


    void Update()
    { 
        audioSource.volume = Vol;

        time += Time.deltaTime;
        //sesi açık mı kapalı mı atama

        if (gameManagement) {
            // With effects off the bands below leave Vol as it was, so the beep is muted here.
            if (gameManagement.isFinished || !gameManagement.isTimerStarted || !gameManagement.isEffectsOpen())
            {
                // Recomputed every frame while gameManagement is set, so the mute chosen in Start
                // holds only until the first Update.
                audioSource.mute = true;
            }
            else
            {
                audioSource.mute = false;
            }
        }

        // Index 0 in any zone wins over higher indexes: a steady volume of 0.2 in R or D, and
        // silence in other gears.
        if (OnSolDis[0] || OnSolIc[0] || OnSagDis[0] || OnSagIc[0] || ArkaSolDis[0] || ArkaSolIc[0] || ArkaSagDis[0] || ArkaSagIc[0])
        {
            if (gameManagement.isEffectsOpen())
            {
                if (gameManagement.isGearR() || gameManagement.isGearD())
                {
                    Vol = 0.2f;
                }
                else
                {
                    Vol = 0;
                }

            }

        }

        else if (OnSolDis[1] || OnSolIc[1] || OnSagDis[1] || OnSagIc[1] || ArkaSolDis[1] || ArkaSolIc[1] || ArkaSagDis[1] || ArkaSagIc[1])
        {
            if (gameManagement.isEffectsOpen())
            {
                if (gameManagement.isGearR() || gameManagement.isGearD())
                {
                    // Band 1 example: once time passes 0.1, Vol becomes 0.2; past 0.17, time
                    // resets and Vol drops to 0. That gives about 0.07 s of sound every 0.17 s.
                    if (time > 0.1f)
                    {
                        Vol = 0.2f;
                        if (time > 0.17f)
                        {
                            time = 0;
                            Vol = 0;
                        }
                    }

                }
                else
                {
                    Vol = 0;
                }

            }

        }

        else if (OnSolDis[2] || OnSolIc[2] || OnSagDis[2] || OnSagIc[2] || ArkaSolDis[2] || ArkaSolIc[2] || ArkaSagDis[2] || ArkaSagIc[2])
        {
            if (gameManagement.isEffectsOpen())
            {
                if (gameManagement.isGearR() || gameManagement.isGearD())
                {
                    // Same pattern with a longer gap: about 0.07 s of sound every 0.47 s.
                    if (time > 0.4f)
                    {
                        Vol = 0.2f;
                        if (time > 0.47f)
                        {
                            time = 0;
                            Vol = 0;
                        }
                    }

                }
                else
                {
                    Vol = 0;
                }

            }

        }
        else if (OnSolDis[3] || OnSolIc[3] || OnSagDis[3] || OnSagIc[3] || ArkaSolDis[3] || ArkaSolIc[3] || ArkaSagDis[3] || ArkaSagIc[3])
        {
            if (gameManagement.isEffectsOpen())
            {
                if (gameManagement.isGearR() || gameManagement.isGearD())
                {
                    // Slowest band: about 0.07 s of sound every 0.77 s.
                    if (time > 0.7f)
                    {
                        Vol = 0.2f;
                        if (time > 0.77f)
                        {
                            time = 0;
                            Vol = 0;
                        }
                    }

                }
                else
                {
                    Vol = 0;
                }

            }

        }
        else
        {
            // No zone reports anything, so the beep is silent.
            Vol = 0;
        }



        //ekrandaki SensorPanel objesinin açık kapalı olma halini belirleme
        if (!SceneManager.GetActiveScene().name.Contains("Menu")) {
            // Needs a WheelDrive on this object. The panel is shown in D, or in R below speed 2.
            // Otherwise it is hidden when speed is above 3 or the gear is N or P. In R at speeds
            // from 2 to 3, neither branch runs and the panel keeps its state.
            if ((GetComponent<WheelDrive>().speed < 2 && !GameManagement.instance.isGearN() && !GameManagement.instance.isGearP() && GameManagement.instance.isGearR()) || gameManagement.isGearD())
            {
                if (isRearPurchased || isFrontPurchased)
                {
                    sensorUi.SetActive(true);
                    // Only the halves that were bought are shown inside the panel.
                    rearSensor.SetActive(isRearPurchased);
                    frontSensor.SetActive(isFrontPurchased);
                }

            }
            else if (GetComponent<WheelDrive>().speed > 3 || GameManagement.instance.isGearN() || GameManagement.instance.isGearP())
            {
                sensorUi.SetActive(false);
            }

        }
    }
}
