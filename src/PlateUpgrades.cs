/*
 * Stores the car's licence-plate text and on/off state in PlayerPrefs and mirrors them onto the
 * input field, the toggle buttons and the two plate objects. GetPlatesFromCurrentCar has to supply
 * the plate objects before any text is written, because SetPlateTextToObject uses them without a
 * null check, while SetPlateStatus skips missing plates. GeneralCheck reapplies the stored state
 * and text. plateSaved and SavePlateFromTutorial store new text and then refresh through
 * checkPlate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateUpgrades : MonoBehaviour
{
    public InputField plateUi;

    public Button changeButton;
    public Button OnBttn;
    public Button OffBttn;

    public GameObject frontPlate;
    public GameObject backPlate;

    public void GetPlatesFromCurrentCar(GameObject FrontPlate, GameObject BackPlate)
    {
        frontPlate = FrontPlate;
        backPlate = BackPlate;
    }

    public void GeneralCheck()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with plates
        // off; plateStatus then writes that value back.
        plateStatus(PlayerPrefs.GetInt("PlayerPlateStatus"));
        checkPlate();
    }
    public void plateStatus(int status)
    {
        PlayerPrefs.SetInt("PlayerPlateStatus",status);

        // Values other than 0 or 1 are still saved but change no UI or plate object.
        if (status == 0)
        {
            OffPlate();
        }else if (status == 1)
        {
            OnPlate();
        }
    }

    public void plateSaved(string plateText)
    {
        PlayerPrefs.SetString("PlayerPlate",plateText);
        checkPlate();
    }

    void SetPlateTextToObject(string plate)
    {
        backPlate.GetComponentInChildren<TextMesh>().text = plate;
        frontPlate.GetComponentInChildren<TextMesh>().text = plate;
    }

    void SetPlateStatus(bool Status)
    {
        if (backPlate && frontPlate)
        {
            backPlate.SetActive(Status);
            frontPlate.SetActive(Status);
        }
    }
    
    /// <summary>
    /// Shows both plates without touching the stored status or the buttons.
    /// </summary>
    public void OpenPlateFromTutorial()
    {
        if (backPlate && frontPlate)
        {
            backPlate.SetActive(true);
            frontPlate.SetActive(true);
        }
    }

    public void SavePlateFromTutorial(Text TextField)
    {
        PlayerPrefs.SetString("PlayerPlate", TextField.text);
        checkPlate();
    }
    
    
    public void checkPlate()
    {
        string myPlate = PlayerPrefs.GetString("PlayerPlate");
        plateUi.text = myPlate;
        // The placeholder gets the plate too, so it still shows when the field is emptied.
        plateUi.placeholder.transform.GetComponent<Text>().text = myPlate;
        
        SetPlateTextToObject(myPlate);
    }

    void OffPlate()
    {
        // Off locks the field and change button and shows only the On button, so the player can
        // switch back.
        plateUi.interactable = false;
        changeButton.interactable = false;
        OnBttn.gameObject.SetActive(true);
        OffBttn.gameObject.SetActive(false);
        SetPlateStatus(false);
    }
    void OnPlate()
    {
        plateUi.interactable = true;
        changeButton.interactable = true;
        OnBttn.gameObject.SetActive(false);
        OffBttn.gameObject.SetActive(true);
        SetPlateStatus(true);
    }
}
