/*
 * Drives a car body by writing steer angle, motor torque and brake torque into its child
 * WheelColliders every frame. Input comes either from keyboard axes or, when isMobile is set, from
 * public button methods that set vites, gasinput, angleinput and handBrake. Update also moves each
 * wheel's first child to the simulated wheel pose and turns its second child to match the yaw,
 * toggles the stop and reverse lights, and switches friction stiffness by gear and brake.
 * Collisions open GameManagement's retry panel, and ramp triggers set an extraTorque multiplier.
 * Two editor context menus rebuild the rim and caliper children and the per-corner lists that
 * OpenRim and OpenCaliper switch between.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WheelDrive : MonoBehaviour
{
    [Tooltip("If you need the visual wheels to be attached automatically, drag the wheel shape here.")]
    public GameObject wheelShape;

    public GameObject wheelShapeRight;

    /// <summary>
    /// GetCarTechnicValues overwrites these three defaults with values stored per car.
    /// </summary>
    [Tooltip("Maximum steering angle of the wheels")] public float maxAngle = 30f;
    [Tooltip("Maximum torque applied to the driving wheels")] public float maxTorque = 300f;
    [Tooltip("Maximum brake torque applied to the driving wheels")] public float brakeTorque = 30000f;

    /// <summary>
    /// Update gives rear wheels torque unless this is FrontWheelDrive and front wheels unless it is
    /// RearWheelDrive, so any other value drives every wheel.
    /// </summary>
    [Tooltip("The vehicle's drive type: rear-wheels drive, front-wheels drive or all-wheels drive.")]
    public DriveType driveType;

    /// <summary>
    /// One entry per rim option for each corner, filled by DetermineRimSet from the children of
    /// each wheel's first child; OpenRim indexes all four lists in parallel, so they must have
    /// equal length.
    /// </summary>
    public List<GameObject> frontLeft = new List<GameObject>();
    public List<GameObject> frontRight = new List<GameObject>();
    public List<GameObject> rearLeft = new List<GameObject>();
    public List<GameObject> rearRight = new List<GameObject>();

    /// <summary>
    /// Caliper options per corner, filled by DetermineCaliperSet from each wheel's second child and
    /// indexed in parallel by OpenCaliper.
    /// </summary>
    public List<GameObject> frontLeftCaliper = new List<GameObject>();
    public List<GameObject> frontRightCaliper = new List<GameObject>();
    public List<GameObject> rearLeftCaliper = new List<GameObject>();
    public List<GameObject> rearRightCaliper = new List<GameObject>();

    /// <summary>
    /// Collected from child WheelColliders in Start and by the editor spawners; Update reads
    /// element 0, so at least one wheel must exist.
    /// </summary>
    public WheelCollider[] m_Wheels;

    /// <summary>
    /// Scratch copy because WheelFrictionCurve is a struct: it must be read, changed and assigned
    /// back for the change to reach the collider.
    /// </summary>
    private WheelFrictionCurve sidewaysFriction;

    /// <summary>
    /// Steer angle in degrees applied to wheels in front of the body's local origin.
    /// </summary>
    private float angle;
    /// <summary>
    /// Motor torque for the driven wheels; several branches of Update write it, and the last write
    /// in a frame is the one applied.
    /// </summary>
    public float torque;
    /// <summary>
    /// Brake torque for the rear wheels; any value above 0 lights the stop light.
    /// </summary>
    public float handBrake;

    /// <summary>
    /// Chooses between keyboard axes and the button methods as the input source in Update.
    /// </summary>
    public bool isMobile;

    public GameObject stopLight, backLight, frontLight;

    /// <summary>
    /// Rigidbody speed in m/s, refreshed at the start of every Update.
    /// </summary>
    public float speed;


    public GameObject bodyObject;

    public DataManager dataManager;
    public GameManagement gameManagement;

    public List<GameObject> gameFinishGameObjects = new List<GameObject>();
    public List<GameObject> closingObjectsOnGameFinish = new List<GameObject>();

    public int selectedCarIndex;
    public int selectedRimIndex;

    /// <summary>
    /// While true, keyboard input is ignored and collisions no longer open the retry panel.
    /// </summary>
    public bool isFinishedGame;

    public GameObject shadowObject;

    public CameraRotate cameraRotate;

    /// <summary>
    /// These three values are passed unchanged to ConfigureVehicleSubsteps every frame.
    /// </summary>
    [Tooltip("The vehicle\'s speed when the physics engine can use different amount of sub-steps (in m/s).")]
    public float criticalSpeed = 5f;
    [Tooltip("Simulation sub-steps when the speed is above critical.")]
    public int stepsBelow = 5;
    [Tooltip("Simulation sub-steps when the speed is below critical.")]
    public int stepsAbove = 1;

    [Header("Direction Arrow Object For GameManagement.cs")]
    public Transform DirectionArrow;

    public GameObject rearViewCamera;
    
    [Header("Plates")]
    public GameObject frontPlate;
    public GameObject backPlate;

    //DATA MANAGER RELATED.
    public DataManager.Car.CarClass currentCarClass;
    public DataManager.Car.CarType carType;

    [Header("Just For Editor.")]
    public GameObject rimParent;

    [Header("Just For Editor.")]
    public GameObject caliperParent;



    /// <summary>
    /// Set in Start to the active scene's name.
    /// </summary>
    public string levelName;

    /// <summary>
    /// True when the active scene name contains "MainMenu"; Update then holds a fixed pose instead
    /// of reading input.
    /// </summary>
    private bool isMenu;

    /// <summary>
    /// Stops the car at the finish: front colliders found by name are disabled, the body is made
    /// kinematic with zero velocity, and after one second Close disables this component so Update
    /// stops running.
    /// </summary>
    public void OnGameFinished()
    {
        for (int i = 0; i < m_Wheels.Length; i++)
        {
            if (m_Wheels[i].name.Contains("FrontLeft") || m_Wheels[i].name.Contains("FrontRight"))
            {
                m_Wheels[i].enabled = false;
            }
        }

        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        gasinput = 0;
        isFinishedGame = true;

        gameManagement.carArrowObject.gameObject.SetActive(false);

        Invoke("Close", 1.0f);
    }
    /// <summary>
    /// Undoes OnGameFinished except for velocity, which was zeroed; the body becomes dynamic again,
    /// and Open re-enables Update after one second.
    /// </summary>
    public void OnGameRetry()
    {
        for (int i = 0; i < m_Wheels.Length; i++)
        {
            if (m_Wheels[i].name.Contains("FrontLeft") || m_Wheels[i].name.Contains("FrontRight"))
            {
                m_Wheels[i].enabled = true;
            }
        }
        GetComponent<Rigidbody>().isKinematic = false;
        isFinishedGame = false;

        gameManagement.carArrowObject.gameObject.SetActive(false);
        // Invoke still fires while this component is disabled, which is what lets Open turn Update
        // back on.
        Invoke("Open", 1.0f);
    }

    void Open()
    {
        enabled = true;
    }
    void Close()
    {
        enabled = false;
    }

    /// <summary>
    /// Scene-dependent setup; runs before the first Update, which depends on myBody and m_Wheels
    /// set here.
    /// </summary>
    void Start()
    {
        isMenu = SceneManager.GetActiveScene().name.Contains("MainMenu");
        // Find with a plain name searches only direct children; if the projector is missing,
        // reading gameObject throws.
        shadowObject = transform.Find("BlobShadowProjector").gameObject;
        if (isMenu)
        {
            shadowObject.SetActive(false);
        }

        m_Wheels = GetComponentsInChildren<WheelCollider>();
        gameManagement = GameManagement.instance;

        PlayerPrefs.GetInt("SelectedLevel");

        dataManager = DataManager.instance;   
        gameManagement = GameManagement.instance;
        torque = 0f;

      

        // In the menu the camera rig is found by object name, otherwise on the main camera.
        if (isMenu)
        {
            cameraRotate = GameObject.Find("CameraRotate").GetComponent<CameraRotate>();
        }
        else
        {
            cameraRotate = Camera.main.GetComponent<CameraRotate>();
        }

        myBody = GetComponent<Rigidbody>();
        levelName = SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Keys are the prefix plus the car name, for example "EngineTorque" + CarName; a key that was
    /// never saved reads as 0.
    /// </summary>
    public void GetCarTechnicValues(string CarName)
    {
        selectedCarIndex = PlayerPrefs.GetInt("SelectedCar");
        brakeTorque = PlayerPrefs.GetFloat("BrakeTorque" + CarName);
        maxTorque = PlayerPrefs.GetFloat("EngineTorque" + CarName);
        maxAngle = PlayerPrefs.GetFloat("SteerAngle" + CarName);
    }

    /// <summary>
    /// Hides every rim option on all four corners, then shows the one at index. The loop runs to
    /// frontLeft.Count, so the other lists must be at least that long, and index must be below
    /// every Count. With three options, OpenRim(1) leaves only option 1 visible on each wheel.
    /// </summary>
    public void OpenRim(int index)
    {
        for (int i = 0; i < frontLeft.Count; i++)
        {
            frontLeft[i].SetActive(false);
            rearLeft[i].SetActive(false);
            rearRight[i].SetActive(false);
            frontRight[i].SetActive(false);
        }

        frontLeft[index].SetActive(true);
        frontRight[index].SetActive(true);
        rearLeft[index].SetActive(true);
        rearRight[index].SetActive(true);
    }


    /// <summary>
    /// Same show-one-hide-rest switch as OpenRim, applied to the four caliper lists.
    /// </summary>
    public void OpenCaliper(int index)
    {
        for (int i = 0; i < frontLeftCaliper.Count; i++)
        {
            frontLeftCaliper[i].SetActive(false);
            frontRightCaliper[i].SetActive(false);
            rearLeftCaliper[i].SetActive(false);
            rearRightCaliper[i].SetActive(false);
        }

        frontLeftCaliper[index].SetActive(true);
        frontRightCaliper[index].SetActive(true);
        rearLeftCaliper[index].SetActive(true);
        rearRightCaliper[index].SetActive(true);
    }


    /// <summary>
    /// Editor tool: replaces each wheel's "Rims" child with a fresh copy of rimParent, then
    /// rebuilds the rim lists. Every wheel must already have a "Rims" child, otherwise Find returns
    /// null and the destroy step throws.
    /// </summary>
    [ContextMenu("Execute Rim Spawner")]
    void SpawnAllRims()
    {
        m_Wheels = GetComponentsInChildren<WheelCollider>();
        foreach (var wheel in m_Wheels)
        {
            DestroyImmediate(wheel.transform.Find("Rims").gameObject);
        }
        for (int i = 0; i < m_Wheels.Length; i++)
        {
            WheelCollider wheelCollider = m_Wheels[i];

            // Only wheels tagged LeftWheel or RightWheel get a copy; a wheel with neither tag is
            // left without rims.
            if (wheelCollider.CompareTag("LeftWheel"))
            {
                GameObject rimObject = Instantiate(rimParent, wheelCollider.transform);
                rimObject.transform.localPosition = Vector3.zero;
                rimObject.transform.localEulerAngles = Vector3.zero;
                rimObject.transform.localScale = new Vector3(1, 1, 1);
                rimObject.name = "Rims";
                // Keeps the rims at child index 0, the index DetermineRimSet and Update read.
                rimObject.transform.SetAsFirstSibling();
            }

            if (wheelCollider.CompareTag("RightWheel"))
            {
                GameObject rimObject = Instantiate(rimParent, wheelCollider.transform);
                rimObject.transform.localPosition = Vector3.zero;
                rimObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                // A negative x scale mirrors the rim set for the right-hand side.
                rimObject.transform.localScale = new Vector3(-1, 1, 1);
                rimObject.name = "Rims";
                rimObject.transform.SetAsFirstSibling();

            }
        }
        DetermineRimSet();
    }
    /// <summary>
    /// Editor tool: replaces each wheel's "Calipers" child with a copy of caliperParent, then
    /// rebuilds the caliper lists. Instantiate appends the copy as the last child, so it lands at
    /// index 1 only when the rims at index 0 are the wheel's only other child.
    /// </summary>
    [ContextMenu("Execute Caliper Spawner")]
    void SpawnAllCalipers()
    {
        m_Wheels = GetComponentsInChildren<WheelCollider>();
        foreach (var wheel in m_Wheels)
        {
            DestroyImmediate(wheel.transform.Find("Calipers").gameObject);
        }
        for (int i = 0; i < m_Wheels.Length; i++)
        {
            WheelCollider wheelCollider = m_Wheels[i];

            if (wheelCollider.CompareTag("LeftWheel"))
            {
                GameObject caliperObject = Instantiate(caliperParent, wheelCollider.transform);
                caliperObject.transform.localPosition = Vector3.zero;
                caliperObject.transform.localEulerAngles = Vector3.zero;
                caliperObject.transform.localScale = new Vector3(1, 1, 1);
                caliperObject.name = "Calipers";
            }

            if (wheelCollider.CompareTag("RightWheel"))
            {
                GameObject caliperObject = Instantiate(caliperParent, wheelCollider.transform);
                caliperObject.transform.localPosition = Vector3.zero;
                caliperObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                caliperObject.transform.localScale = new Vector3(-1, 1, 1);
                caliperObject.name = "Calipers";

            }
        }
        DetermineCaliperSet();
    }
    /// <summary>
    /// Rebuilds the four rim lists: a wheel whose object name is exactly FrontLeft, FrontRight,
    /// RearLeft or RearRight contributes each child of its child 0 as one option, in sibling order.
    /// Wheels with any other name are skipped.
    /// </summary>
    void DetermineRimSet()
    {
        m_Wheels = GetComponentsInChildren<WheelCollider>();

        frontLeft.Clear();
        frontRight.Clear();
        rearLeft.Clear();
        rearRight.Clear();

        for (int i = 0; i < m_Wheels.Length; i++)
        {
            WheelCollider wheelCollider = m_Wheels[i];

            switch (wheelCollider.name)
            {
                case "FrontLeft":

                    for (int j = 0; j < wheelCollider.transform.GetChild(0).childCount; j++)
                    {
                        frontLeft.Add(wheelCollider.transform.GetChild(0).GetChild(j).gameObject);
                    }

                    break;
                case "FrontRight":
                    for (int j = 0; j < wheelCollider.transform.GetChild(0).childCount; j++)
                    {
                        frontRight.Add(wheelCollider.transform.GetChild(0).GetChild(j).gameObject);
                    }
                    break;
                case "RearLeft":
                    for (int j = 0; j < wheelCollider.transform.GetChild(0).childCount; j++)
                    {
                        rearLeft.Add(wheelCollider.transform.GetChild(0).GetChild(j).gameObject);
                    }

                    break;

                case "RearRight":
                    for (int j = 0; j < wheelCollider.transform.GetChild(0).childCount; j++)
                    {
                        rearRight.Add(wheelCollider.transform.GetChild(0).GetChild(j).gameObject);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Same as DetermineRimSet but reads child 1 of each wheel into the caliper lists.
    /// </summary>
    void DetermineCaliperSet()
    {
        m_Wheels = GetComponentsInChildren<WheelCollider>();

        frontLeftCaliper.Clear();
        frontRightCaliper.Clear();
        rearLeftCaliper.Clear();
        rearRightCaliper.Clear();

        for (int i = 0; i < m_Wheels.Length; i++)
        {
            WheelCollider wheelCollider = m_Wheels[i];

            switch (wheelCollider.name)
            {
                case "FrontLeft":

                    for (int j = 0; j < wheelCollider.transform.GetChild(1).childCount; j++)
                    {
                        frontLeftCaliper.Add(wheelCollider.transform.GetChild(1).GetChild(j).gameObject);
                    }

                    break;
                case "FrontRight":
                    for (int j = 0; j < wheelCollider.transform.GetChild(1).childCount; j++)
                    {
                        frontRightCaliper.Add(wheelCollider.transform.GetChild(1).GetChild(j).gameObject);
                    }
                    break;
                case "RearLeft":
                    for (int j = 0; j < wheelCollider.transform.GetChild(1).childCount; j++)
                    {
                        rearLeftCaliper.Add(wheelCollider.transform.GetChild(1).GetChild(j).gameObject);
                    }

                    break;

                case "RearRight":
                    for (int j = 0; j < wheelCollider.transform.GetChild(1).childCount; j++)
                    {
                        rearRightCaliper.Add(wheelCollider.transform.GetChild(1).GetChild(j).gameObject);
                    }
                    break;
            }
        }
    }
  

    /// <summary>
    /// Per-frame order matters: creep torque first, then the input source may overwrite it, then
    /// values go to the colliders, and park or brake friction is applied last.
    /// </summary>
    void Update()
    {
        speed = myBody.velocity.magnitude;

        //CRITICAL SPEED ADAPTATION FOR MULTI OBJECTS.
        m_Wheels[0].ConfigureVehicleSubsteps(criticalSpeed, stepsBelow, stepsAbove);

        if (gameManagement)
        {
            // Camera re-centering is switched off while reverse gear is selected.
            if (gameManagement.isGearR())
            {
                gameManagement.cameraManager.DisableReCentering();
            }
            else
            {
                gameManagement.cameraManager.EnableReCentering();
            }
        }

        if (gameManagement)
        {


            // Creep logic runs only after gas() has been pressed once, and only while no gas
            // button is held.
            if (gameManagement.isFirstGas)
            {
                if (!isPressedGas)
                {
                    // With a gear engaged, timer counts down by frame time; torque stays 0 until
                    // it reaches 0. At 60 fps a timer of 1 lasts about 60 frames.
                    if (vites != 0 )
                    {
                        timer -= Time.deltaTime;
                        if (timer <= 0)
                        {
                            if (gameManagement.isGearD())
                            {
                                // Forward gear: creeps at torque 10, or maxTorque with the pedal
                                // flag; on a ramp it is 0, or 3 × maxTorque with the pedal, for
                                // example 900 for a maxTorque of 300.
                                if (!isCollideWithRamp)
                                {
                                    if (!gameManagement.isGasPedalPushing)
                                    {
                                        torque = 10;
                                        gasinput = 1;
                                    }
                                    else
                                    {
                                        torque = maxTorque;
                                        gasinput = 1;
                                    }
                                }
                                else
                                {
                                    if (!gameManagement.isGasPedalPushing)
                                    {
                                        torque = 0;
                                        gasinput = 0;
                                    }
                                    else
                                    {
                                        torque = maxTorque * 3;
                                        gasinput = 1;
                                    }
                                }
                            }
                            // Reverse mirrors the forward branch with negated torque and gasinput.
                            if (gameManagement.isGearR())
                            {
                                if (!isCollideWithRamp)
                                {
                                    if (!gameManagement.isGasPedalPushing)
                                    {
                                        torque = -10;
                                        gasinput = -1;
                                    }
                                    else
                                    {
                                        torque = -maxTorque;
                                        gasinput = -1;
                                    }
                                }
                                else
                                {
                                    if (!gameManagement.isGasPedalPushing)
                                    {
                                        torque = 0;
                                        gasinput = 0;
                                    }
                                    else
                                    {
                                        torque = -maxTorque * 3;
                                        gasinput = -1;
                                    }
                                }
                            }

                        }
                        else
                        {
                            torque = 0;
                        }

                    }
                    else if (vites == 0)
                    {
                        if (gameManagement.isGearN())
                        {
                            torque = 0.5f;
                        }
                        else
                        {
                            torque = 0;
                            gasinput = 0;
                        }



                    }
                }
            }

           
        }
        // The keyboard path overwrites torque each frame while playing, so creep torque from above
        // does not reach the wheels on desktop.
        if (!isMobile)
        {

            if (isMenu == false)
            {
                if (isFinishedGame == false)
                {
                    // Axis values run from -1 to 1: maxAngle 30 and an axis of 0.5 give 15
                    // degrees; maxTorque 300, Vertical 1 and a ramp extraTorque of 3 give 900.
                    angle = maxAngle * Input.GetAxis("Horizontal");
                    torque = maxTorque * Input.GetAxis("Vertical") * extraTorque;
                    handBrake = Input.GetKey(KeyCode.Space) ? brakeTorque : 0;
                }


            }
            else
            {
                // In the menu scene the front wheels are held at 25 degrees and the rear wheels
                // get brake torque 1, whatever the input.
                angle = 25;
                handBrake = 1;
            }

        }
        else
        {
            // Torque is overwritten only while a gas button is held; gasinput carries the gear's
            // sign, so gear -1 with maxTorque 300 gives -300.
            if (isPressedGas)
            {
                torque = maxTorque * gasinput * extraTorque;
            }
            if (isMenu == false)
            {
                // Moves a fraction deltaTime × 4 of the remaining gap each frame: at 60 fps about
                // 6.7%, so steering from 0 toward 30 first reaches 2 degrees.
                angle = Mathf.Lerp(angle, angleinput, Time.deltaTime * 4f);
            }
            else
            {
                angle = 25;
                handBrake = 1;
            }

        }


        // Uses handBrake as it stands before the park step below, so a brake set by park shows
        // here on the next frame.
        if (handBrake > 0f)
        {
            stopLight.SetActive(true);
        }
        else
        {
            stopLight.SetActive(false);
        }

        if (vites == -1)
        {
            backLight.SetActive(true);
        }
        else
        {
            backLight.SetActive(false);
        }


        // Front and rear are told apart by the sign of each wheel's local z. Only z > 0 steers,
        // but z = 0 still counts as front for drive.
        for (int i = 0; i < m_Wheels.Length; i++)
        {
            if (m_Wheels[i].transform.localPosition.z > 0)
            {
                m_Wheels[i].steerAngle = angle;
            }

            if (m_Wheels[i].transform.localPosition.z < 0)
            {
                m_Wheels[i].brakeTorque = handBrake;
            }

            if (m_Wheels[i].transform.localPosition.z < 0 && driveType != DriveType.FrontWheelDrive)
            {
                m_Wheels[i].motorTorque = torque;
            }

            if (m_Wheels[i].transform.localPosition.z >= 0 && driveType != DriveType.RearWheelDrive)
            {
                m_Wheels[i].motorTorque = torque;
            }

            Quaternion quat;
            Vector3 position;
            // The pose includes spin, steering and suspension travel from the simulation.
            m_Wheels[i].GetWorldPose(out position, out quat);

            // Child 0 (rims) copies the full pose. Child 1 (calipers) takes only the pose's yaw
            // and keeps its own x and z, so it turns with steering without spinning.
            var wheelObject = m_Wheels[i].transform.GetChild(0);
            var wheelRotate = m_Wheels[i].transform.GetChild(1);

            wheelObject.position = position;
            wheelObject.rotation = quat;


            wheelRotate.eulerAngles = new Vector3(wheelRotate.eulerAngles.x, wheelObject.eulerAngles.y, wheelRotate.eulerAngles.z);
            wheelRotate.position = position;
        }

        

        
        // Park forces full brake torque and stiffness 1. Outside park, stiffness is 1 without
        // brake and 2 while braking. The forward curve is replaced by the changed sideways curve,
        // so both end up identical.
        if (gameManagement)
        {
            if (gameManagement.isGearP())
            {
                for (int i = 0; i < m_Wheels.Length; i++)
                {

                    sidewaysFriction = m_Wheels[i].sidewaysFriction;
                    sidewaysFriction.stiffness = 1f;
                    m_Wheels[i].sidewaysFriction = sidewaysFriction;
                    m_Wheels[i].forwardFriction = sidewaysFriction;
                    // Written after the wheel loop above, so this brake reaches the colliders on a
                    // later frame, unless input overwrites handBrake first.
                    handBrake = brakeTorque;
                }
            }
            else
            {


                if (handBrake == 0)
                {
                    for (int i = 0; i < m_Wheels.Length; i++)
                    {
                        sidewaysFriction = m_Wheels[i].sidewaysFriction;
                        sidewaysFriction.stiffness = 1f;
                        m_Wheels[i].sidewaysFriction = sidewaysFriction;
                        m_Wheels[i].forwardFriction = sidewaysFriction;
                    }
                }
                else
                {
                    for (int i = 0; i < m_Wheels.Length; i++)
                    {
                        sidewaysFriction = m_Wheels[i].sidewaysFriction;
                        sidewaysFriction.stiffness = 2f;
                        m_Wheels[i].sidewaysFriction = sidewaysFriction;
                        m_Wheels[i].forwardFriction = sidewaysFriction;
                    }
                }
            }
        }

       

    }


    /// <summary>
    /// Copies the current gear into gasinput, so gear -1 gives -1.
    /// </summary>
    public void bosVites()
    {
        gasinput = vites;
    }

    /// <summary>
    /// Gear 1 gives gas() a positive gasinput and turns the reverse light off.
    /// </summary>
    public void ileriVites()
    {
        vites = 1;
    }
    /// <summary>
    /// Gear -1 turns on the reverse light and makes gas() drive backwards.
    /// </summary>
    public void geriVites()
    {
        vites = -1;
    }

    /// <summary>
    /// Releasing gas stops the mobile torque overwrite in Update and lets the creep branch take
    /// over again.
    /// </summary>
    public void gasKes()
    {
        isPressedGas = false;
        gasinput = 0;
        gameManagement.isGasPedalPushing = false;
    }
    /// <summary>
    /// gasinput takes the gear's sign, so in gear 0 pressing gas yields zero torque; setting
    /// isFirstGas enables the creep logic.
    /// </summary>
    public void gas()
    {
        isPressedGas = true;
        gasinput = vites;
        gameManagement.isFirstGas = true;
        gameManagement.isGasPedalPushing = true;
    }

    /// <summary>
    /// Full brake torque on the rear wheels until frenKes sets it back to 0.
    /// </summary>
    public void fren()
    {
        handBrake = brakeTorque;
    }

    public void frenKes()
    {
        handBrake = 0;
    }

    /// <summary>
    /// sag and sol set the steering target to plus or minus maxAngle, and duz recentres it; Update
    /// eases angle toward the target.
    /// </summary>
    public void sag()
    {
        angleinput = maxAngle;
    }
    public void sol()
    {
        angleinput = -maxAngle;
    }

    public void duz()
    {
        angleinput = 0;
    }

    public int vites = 0; // -1, 0, 1 ... (-1 = reverse, 0 = neutral, +1 = forward gear)

    /// <summary>
    /// Sign multiplier for maxTorque in the mobile path, kept to -1, 0 or 1 by the button methods.
    /// </summary>
    public int gasinput = 0;
    public float angleinput = 0;

    public bool isPressedGas;

    /// <summary>
    /// Loading by name requires the scene to be included in the build settings.
    /// </summary>
    public void reset()
    {
        SceneManager.LoadScene("sahne1");
    }

    public void menu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    private Rigidbody myBody;

    /// <summary>
    /// Reads the selected level's crash count; throws if selectedLevelIndex is outside levelList.
    /// </summary>
    public int CrashCount
    {
        get
        {
            return dataManager.levelData.levelList[gameManagement.selectedLevelIndex].crashCount;
        }
    }

    /// <summary>
    /// Contacts with the Player layer are ignored. Any other contact during play marks a crash and
    /// opens the retry panel.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            return;
        }

        if (collision.transform.gameObject.CompareTag("CrashObject"))
        {
            // A crash object named "Duba" gets a Rigidbody on contact, so physics moves it after
            // the hit.
            if (collision.transform.gameObject.name == "Duba")
            {
                collision.transform.gameObject.AddComponent<Rigidbody>();
            }
        }

        if (gameManagement)
        {
            
            // Both finish flags must be false, so the retry panel opens only during active play.
            if (gameManagement.isFinished == false && isFinishedGame == false)
            {
               
                isCollided = true;
                gameManagement.OpenRetryPanel();
            }
        }
    }

    
    /// <summary>
    /// Same crash handling as OnCollisionEnter, without the layer or tag checks.
    /// </summary>
    public void CollisionFromTrailer()
    {
        if (gameManagement)
        {
            if (gameManagement.isFinished == false && isFinishedGame == false)
            {
          
                isCollided = true;
                gameManagement.OpenRetryPanel();
            }
        }
    }

    private int localCrashCount = 0;
    public bool isCollided;

    [Header("Car Collider")]
    public Collider carCollider;
    public Vector3 carColliderStartPos;
    public Vector3 carColliderTriggerPos;

    public bool isCollideWithRamp;

    /// <summary>
    /// localEulerAngles.x lies between 0 and 360, so a nose-up pitch shows as 300–355 and a
    /// nose-down pitch as 0–50. Forward driving up a nose-up ramp, or reversing while nose-down,
    /// gets triple torque; angles outside both ranges leave extraTorque unchanged.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Ramp") )
        {
            isCollideWithRamp = true;
            if (transform.localEulerAngles.x > 300 && transform.localEulerAngles.x < 355)
            {
                if (!gameManagement.isGearR())
                {
                    extraTorque = 3f;
                }
                else if (gameManagement.isGearR())
                {
                    extraTorque = 1f;
                }
            }

            if (transform.localEulerAngles.x > 0 && transform.localEulerAngles.x < 50 )
            {
                if (!gameManagement.isGearR())
                {
                    extraTorque = 1f;
                    return;
                }
                else if (gameManagement.isGearR())
                {
                    extraTorque = 3f;
                }
            }
        }
    }

    /// <summary>
    /// Creep delay in seconds, counted down in Update.
    /// </summary>
    public float timer = 1;
    public float MAX_TIMER = 1;

    /// <summary>
    /// Multiplies keyboard and mobile torque: set to 1 or 3 on a ramp and reset to 1 on leaving it.
    /// </summary>
    public float extraTorque = 1f;
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ramp"))
        {
            isCollideWithRamp = false;
            extraTorque = 1f;
        }
    }
}
