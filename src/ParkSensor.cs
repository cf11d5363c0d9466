/*
 * Marks one parking-sensor zone as blocked while an obstacle from the Level layer is inside it.
 * Each instance's object name is read as an integer distance index from 0 to 3. sensorKonum picks
 * which of ParkSensorManager's eight bool arrays receives that index, and which bar of the shared
 * sensorUi panel is shown. OnTriggerStay sets the flag and bar, and OnTriggerExit clears them. The
 * manager then reads the arrays to choose the beep rate and panel state.
 */
using UnityEngine;

public class ParkSensor : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before any trigger event, because it is not looked up here; its sensorUi
    /// and arrays are written on every event.
    /// </summary>
    public ParkSensorManager sensorManager;
    public GameManagement gameManagement;
    public SensorKonum sensorKonum;

    void Start()
    {
        // Taken from the singleton; used only for the car-height check on Container obstacles.
        gameManagement = GameManagement.instance;
    }

    private void OnCollisionEnter(Collision collision)
    {
    }

    private enum HitDirection
    {
        None,
        Top,
        Bottom,
        Forward,
        Back,
        Left,
        Right
    }

    /// <summary>
    /// Casts a ray from ObjectHit's position toward Object and classifies the first hit by its
    /// normal, after passing the normal through TransformDirection. Returns None when nothing is
    /// hit.
    /// </summary>
    private HitDirection ReturnDirection(GameObject Object, GameObject ObjectHit)
    {
        var direction = HitDirection.None;
        RaycastHit hit;
        var rayDir = (Object.transform.position - ObjectHit.transform.position).normalized;
        if (Physics.Raycast(new Ray(ObjectHit.transform.position, rayDir), out hit))
        {
            if (hit.collider != null)
            {
                var normal = hit.normal;
                normal = hit.transform.TransformDirection(normal);
                // Each test uses Unity's approximate Vector3 equality. Later matches overwrite
                // earlier ones, and a normal that lies along none of the six axes leaves None.
                if (normal == hit.transform.up) direction = HitDirection.Top;
                if (normal == -hit.transform.up) direction = HitDirection.Bottom;
                if (normal == hit.transform.forward) direction = HitDirection.Forward;
                if (normal == -hit.transform.forward) direction = HitDirection.Back;
                if (normal == hit.transform.right) direction = HitDirection.Right;
                if (normal == -hit.transform.right) direction = HitDirection.Left;

                return direction;
            }
        }

        return direction;
    }

    void OnTriggerStay(Collider other)
    {
        // Only Level-layer colliders count, and names containing RoadBump are ignored. The layer
        // index is looked up by name on each call.
        if (other.gameObject.layer == LayerMask.NameToLayer("Level") && !other.gameObject.name.Contains("RoadBump"))
        {
            // Obstacles not named Container always count; containers are handled in the else
            // branch under a height condition.
            if (!other.gameObject.name.Contains("Container"))
            {
                if (sensorManager.sensorUi != null)
                {
                    switch (sensorKonum)
                    {
                        //if obstacle is detected, refers to determined object's(sensor ui) specified bool index

                        case SensorKonum.OnSolDis:
                            // The object name must parse as an integer from 0 to 3, the index into
                            // the four-entry arrays; any other name throws. The bar shown is child
                            // 3 minus that index, so sensor 0 lights bar 3 and sensor 3 lights bar
                            // 0. Front positions live under panel child 0 and rear positions under
                            // child 1. Within each, the groups are SolDis, SolIc, SagDis and
                            // SagIc, numbered 0 to 3.
                            sensorManager.OnSolDis[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.OnSolIc:
                            sensorManager.OnSolIc[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.OnSagDis:
                            sensorManager.OnSagDis[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.OnSagIc:
                            sensorManager.OnSagIc[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.ArkaSolDis:
                            sensorManager.ArkaSolDis[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.ArkaSolIc:
                            sensorManager.ArkaSolIc[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.ArkaSagDis:
                            sensorManager.ArkaSagDis[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;
                        case SensorKonum.ArkaSagIc:
                            sensorManager.ArkaSagIc[int.Parse(gameObject.name)] = true;
                            sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                            break;

                        default:

                            break;
                    }
                }

                else
                {
                    print("sensorManager.sensorUi variable is empty!");
                    return;
                }
            }
            else
            {
                // A Container counts only while gameManagement is set and the car's y position is
                // below 0.8. Otherwise it is ignored and nothing is set or shown.
                if (other.gameObject.name.Contains("Container") && gameManagement && gameManagement.carObjectP.transform.position.y < (0.8f))
                {
                    if (sensorManager.sensorUi != null)
                    {
                        switch (sensorKonum)
                        {
                            //if obstacle is detected, refers to determined object's(sensor ui) specified bool index

                            case SensorKonum.OnSolDis:
                                // Same index, array and bar mapping as the switch for ordinary
                                // obstacles, so both kinds light the same bars.
                                sensorManager.OnSolDis[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.OnSolIc:
                                sensorManager.OnSolIc[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.OnSagDis:
                                sensorManager.OnSagDis[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.OnSagIc:
                                sensorManager.OnSagIc[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.ArkaSolDis:
                                sensorManager.ArkaSolDis[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.ArkaSolIc:
                                sensorManager.ArkaSolIc[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.ArkaSagDis:
                                sensorManager.ArkaSagDis[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;
                            case SensorKonum.ArkaSagIc:
                                sensorManager.ArkaSagIc[int.Parse(gameObject.name)] = true;
                                sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(true);
                                break;

                            default:
                                break;
                        }
                    }

                    else
                    {
                        print("sensorManager.sensorUi variable is empty!");
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {


        // Exit clears a flag without the Container and height checks; with no panel, as in the
        // stay handler, nothing was set.
        if (other.gameObject.layer == LayerMask.NameToLayer("Level") && !other.gameObject.name.Contains("RoadBump") && sensorManager.sensorUi != null)
        {
            //if obstacle leaves the sensor area
            switch (sensorKonum)
            {
                case SensorKonum.OnSolDis:
                    // Clears what the stay handler set. If two obstacles are inside and one
                    // leaves, the flag is cleared, and the other's next OnTriggerStay sets it
                    // again.
                    sensorManager.OnSolDis[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.OnSolIc:
                    sensorManager.OnSolIc[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.OnSagDis:
                    sensorManager.OnSagDis[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.OnSagIc:
                    sensorManager.OnSagIc[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(0).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.ArkaSolDis:
                    sensorManager.ArkaSolDis[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(0).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.ArkaSolIc:
                    sensorManager.ArkaSolIc[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(1).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.ArkaSagDis:
                    sensorManager.ArkaSagDis[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(2).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;
                case SensorKonum.ArkaSagIc:
                    sensorManager.ArkaSagIc[int.Parse(gameObject.name)] = false;
                    sensorManager.sensorUi.transform.GetChild(1).transform.GetChild(3).transform.GetChild(3 - int.Parse(gameObject.name)).gameObject.SetActive(false);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Eight zones, four front and four rear. Each has its own bool array in ParkSensorManager and
    /// its own group of four bars in the panel.
    /// </summary>
    public enum SensorKonum
    {
        OnSolDis,
        OnSolIc,
        OnSagDis,
        OnSagIc,
        ArkaSolDis,
        ArkaSolIc,
        ArkaSagDis,
        ArkaSagIc,
    }
}
