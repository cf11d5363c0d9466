using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Feeds the slider into WheelDrive.angleinput, with the slider range following maxAngle each
/// frame.
/// </summary>
public class SliderWheel : MonoBehaviour
{
    public Slider sliderUi;
    /// <summary>
    /// True while the slider is held; on release the wheel centres.
    /// </summary>
    bool basildi = true;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (basildi == true)
        {
            // Range is -maxAngle to maxAngle: maxAngle 30 gives -30 to 30.
            sliderUi.minValue = -transform.GetComponent<WheelDrive>().maxAngle;
            sliderUi.maxValue = transform.GetComponent<WheelDrive>().maxAngle;
            transform.GetComponent<WheelDrive>().angleinput = sliderUi.value;
        }
        else
        {
            transform.GetComponent<WheelDrive>().angleinput = 0;
            sliderUi.value = transform.GetComponent<WheelDrive>().angleinput;
        }
    
    }

    public void bas()
    { 
        basildi = true;
    }

       public void cek()
    {
        basildi = false;
    }
}
