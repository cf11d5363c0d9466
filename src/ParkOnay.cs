/*
 * Decides when the car counts as parked in this spot: four named car sensors must all be inside
 * this trigger while the gear is P for one second. The trigger callbacks keep the sensorOnay flags
 * and the isStart switch up to date. FixedUpdate reads them to run the countdown on the shared
 * sensorGeriSayim UI, tint the spot, and hand the finished spot to GameManagement.FinishGame. The
 * same step steers this spot's arrow and the car's off-screen arrow on GameManagement. A finished
 * spot is deactivated in Rush mode and destroyed in other modes.
 */
using Cinemachine;

using UnityEngine;
using UnityEngine.UI;

public class ParkOnay : MonoBehaviour
{
    /// <summary>
    /// One flag per car sensor, with indexes 0 to 3 standing for sensor1 to sensor4. It needs at
    /// least four entries because every check reads all four.
    /// </summary>
    public bool[] sensorOnay;

    public GameObject sensorGeriSayim;

    /// <summary>
    /// Seconds left before the park is accepted. It starts at 1 and goes back to 1 whenever the
    /// gear leaves P or not all sensors are inside.
    /// </summary>
    private float sure = 1f;
    public GameManagement gameManagement;
    public GameObject arrow;
    private Camera mainCam;
    /// <summary>
    /// Armed by any trigger entry and cleared once not all four sensors are inside. While it is
    /// false, FixedUpdate skips the countdown but still runs the arrow logic at the bottom.
    /// </summary>
    public bool isStart = false;

    private Transform camLook;

    /// <summary>
    /// Original tint of the spot's first child, restored when the car leaves after the spot was
    /// shown green.
    /// </summary>
    private Color ilkColor;
    public GameObject tutorialParkedPanel;

    /// <summary>
    /// Looks the countdown up before any spot's Start hides it, since Find skips inactive objects.
    /// </summary>
    private void Awake()
    {
        if (sensorGeriSayim == null)
        {
            sensorGeriSayim = GameObject.Find("sensorOnay");
        }
    }

    private void Start()
    {

       
        gameManagement = GameManagement.instance;

        sensorGeriSayim.gameObject.SetActive(false);

        camLook = Camera.main.transform;
        mainCam = Camera.main;

        // Renderer.material gives this renderer its own material instance, so the later green tint
        // changes only this spot.
        ilkColor = transform.GetChild(0).transform.GetComponent<Renderer>().material.GetColor("_Color");
    }

    /// <summary>
    /// Tests the target collider's world bounds against the main camera's frustum planes. True
    /// means the box lies inside or crosses the view, not that nothing hides it. The target must
    /// carry a Collider.
    /// </summary>
    bool CanISeeObject(GameObject Target)
    {
        if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(mainCam), Target.GetComponent<Collider>().bounds))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void FixedUpdate()
    {
        if (isStart)
        {
            if (sensorOnay[0] && sensorOnay[1] && sensorOnay[2] && sensorOnay[3])
            {
                if (gameManagement.isGearP())
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step, so one second of
                    // physics time takes sure from 1 to 0.
                    sure -= Time.deltaTime;
                    gameManagement.isTimerStarted = false;
                    // The fill grows as time runs out: at sure 0.75 the image is a quarter full,
                    // and it is full at 0.
                    sensorGeriSayim.transform.GetChild(0).transform.GetComponent<Image>().fillAmount = 1 - sure;
                    if (sure > 0)
                    {
                        sensorGeriSayim.SetActive(true);
                        sensorGeriSayim.GetComponent<CanvasGroup>().alpha = 1f;
                        if (sure > 2)
                        {
                            sensorGeriSayim.transform.GetChild(1).transform.GetComponent<Text>().text = "3";
                        }
                        else if (sure > 1)
                        {
                            sensorGeriSayim.transform.GetChild(1).transform.GetComponent<Text>().text = "2";
                        }

                        else if (sure > 0)
                        {
                            sensorGeriSayim.transform.GetChild(1).transform.GetComponent<Text>().text = "";
                        }
                    }

                    else if (sure < -1)
                    {
                        sensorGeriSayim.GetComponent<CanvasGroup>().alpha = 0f;
                        sensorGeriSayim.SetActive(false);
                    }
                    else if (sure < 0)
                    {
                        // In Rush the spot is only deactivated and its flags cleared, so it can be
                        // reused. If the game has already finished, the spot is destroyed instead.
                        if (GameManagement.currentGameMode == MenuManagement.CurrentGameMode.Rush)
                        {
                            if (!gameManagement.isFinished)
                            {

                                gameManagement.FinishGame(this);
                                // Deactivating does not stop the rest of this call, so the cleanup
                                // below still runs; OnDisable also hides the arrow.
                                gameObject.SetActive(false);
                                arrow.SetActive(false);
                                gameManagement.OpenParkGearHelp(false);

                                sensorGeriSayim.GetComponent<CanvasGroup>().alpha = 0f;
                                sensorGeriSayim.SetActive(false);
                                // Clears the flags so the spot does not count as filled when it is
                                // activated again. OnTriggerStay sets them anew only while sensors
                                // still overlap.
                                for (int i = 0; i < sensorOnay.Length; i++)
                                {
                                    sensorOnay[i] = false;
                                    arrow.SetActive(false);
                                }
                            }
                            else
                            {
                                Destroy(gameObject);
                            }



                        }
                        else
                        {
                            // Outside Rush, the spot and its arrow are removed for good after
                            // finishing.
                            gameManagement.FinishGame(this);
                            Destroy(gameObject);
                            Destroy(arrow);
                            gameManagement.OpenParkGearHelp(false);
                            sensorGeriSayim.GetComponent<CanvasGroup>().alpha = 0f;
                            sensorGeriSayim.SetActive(false);
                        }

                    }
                }
                else
                {

                    // Not in P: the level timer runs again and sure returns to 1, so each return
                    // to P restarts the full second.
                    gameManagement.isTimerStarted = true;
                    gameManagement.OpenParkGearHelp(true);
                    sure = 1f;
                    sensorGeriSayim.SetActive(false);
                }

                // Runs on every step that all four sensors are inside, in any gear.
                transform.GetChild(0).transform.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
                gameManagement.PlayParkSpotClip();
                if (InGameTutorial.isInGameTutorial)
                {
                    tutorialParkedPanel.SetActive(true);
                    // In the tutorial the car is stopped while the parked panel shows.
                    gameManagement.carObjectP.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    gameManagement.carObjectP.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

                }

            }
            else
            {
                // Disarms the spot until the next OnTriggerEnter, restores the original tint and
                // clears the clip-played flag.
                isStart = false;
                sure = 1f;
                sensorGeriSayim.GetComponent<CanvasGroup>().alpha = 0f;
                transform.GetChild(0).transform.GetComponent<Renderer>().material.SetColor("_Color", ilkColor);

                gameManagement.OpenParkGearHelp(false);
                gameManagement.isParkSpotClipPlayed = false;
                if (InGameTutorial.isInGameTutorial)
                {
                    tutorialParkedPanel.SetActive(false);


                }
            }


            if (arrow)
            {
                // Turns the arrow only about the vertical axis, toward the camera, by keeping the
                // look target at the arrow's own height.
                arrow.transform.LookAt(new Vector3(camLook.transform.position.x, arrow.transform.position.y, camLook.transform.position.z));

            }

        }



        // Runs whether or not isStart is set. With no sensor inside, the spot's arrow is shown
        // outside Rush, and the car arrow may be toggled.
        if (!sensorOnay[0] && !sensorOnay[1] && !sensorOnay[2] && !sensorOnay[3])
        {
            if (GameManagement.currentGameMode != MenuManagement.CurrentGameMode.Rush)
            {
                arrow.SetActive(true);

                // While parkSpotCount exceeds the number of parkSpots and the game is running, the
                // car arrow shows only when this spot is outside the camera view.
                if (gameManagement.parkSpotCount > gameManagement.parkSpots.Count && !gameManagement.isFinished)
                {
                    if (CanISeeObject(gameObject))
                    {
                        gameManagement.carArrowObject.gameObject.SetActive(false);
                    }
                    else
                    {
                        gameManagement.carArrowObject.gameObject.SetActive(true);

                    }

                    return;
                }
            }
            else if (GameManagement.currentGameMode == MenuManagement.CurrentGameMode.Rush && !gameManagement.isFinished && gameManagement.TotalRushModeParkCount > 0)
            {
                if (CanISeeObject(gameObject))
                {
                    gameManagement.carArrowObject.gameObject.SetActive(false);
                }
                else
                {
                    gameManagement.carArrowObject.gameObject.SetActive(true);

                }
            }
          

        }
        else
        {
            // With any sensor inside, the spot hides its arrow; outside Rush the car arrow is
            // hidden too.
            if (!gameManagement.isFinished)
            {

                arrow.SetActive(false);
                if (GameManagement.currentGameMode != MenuManagement.CurrentGameMode.Rush)
                {
                    gameManagement.carArrowObject.gameObject.SetActive(false);
                }
              
            }

        }


    }

    /// <summary>
    /// Called on every physics step while overlapping, so a flag cleared elsewhere comes back on
    /// the next step. Only these four exact names count.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.transform.name == "sensor1")
        {
            sensorOnay[0] = true;
        }

        if (other.transform.name == "sensor2")
        {
            sensorOnay[1] = true;
        }

        if (other.transform.name == "sensor3")
        {
            sensorOnay[2] = true;
        }

        if (other.transform.name == "sensor4")
        {
            sensorOnay[3] = true;
        }


    }

    /// <summary>
    /// Any collider arms the spot, not just the sensors; FixedUpdate disarms it again when not all
    /// four are in.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        isStart = true;
    }

    /// <summary>
    /// Clearing one flag breaks the all-four condition, which resets the countdown and tint on the
    /// next FixedUpdate.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name == "sensor1")
        {
            sensorOnay[0] = false;
        }

        if (other.transform.name == "sensor2")
        {
            sensorOnay[1] = false;
        }

        if (other.transform.name == "sensor3")
        {
            sensorOnay[2] = false;
        }

        if (other.transform.name == "sensor4")
        {
            sensorOnay[3] = false;
        }
    }

    /// <summary>
    /// The arrow follows the spot's active state. The check skips an arrow that has been destroyed,
    /// since Unity's bool test is false for destroyed objects.
    /// </summary>
    private void OnDisable()
    {
        if(arrow)
        {
            arrow.SetActive(false);
        }

    }

    private void OnEnable()
    {
        if (arrow)
        {
            arrow.SetActive(true);
        }
    }
}
