using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spin button starts the wheel; Update turns it and slows it until it stops. The pointer's
/// LuckyWheelDetector pays the slice it stops on and sets lerpValue at each marker passed, which
/// tips the pointer back and eases out.
/// </summary>
public class LuckyWheel : MonoBehaviour
{
    public bool isStart;
    public bool isButtonPressed;
    public float lerpValue;

    public Transform wheel;
    public Transform pointer;
    public float minSpeed = 600f, maxSpeed = 900f;
    public float deceleration = 300f;
    float speed;

    public List<Rewards> rewards = new List<Rewards>();

    [System.Serializable]
    public class Rewards
    {
        public string sliceName;
        public RewardType rewardType;
        public int rewardAmount;

        public enum RewardType { Coin, Car }
    }

    public void Spin()
    {
        if (isStart)
        {
            return;
        }
        speed = Random.Range(minSpeed, maxSpeed);
        isStart = true;
        isButtonPressed = true;
    }

    void Update()
    {
        if (isStart)
        {
            wheel.localEulerAngles += new Vector3(0, 0, -speed * Time.deltaTime);
            speed -= deceleration * Time.deltaTime;
            if (speed <= 0)
            {
                isStart = false;
            }
        }

        lerpValue = Mathf.Lerp(lerpValue, 0, Time.deltaTime * 10f);
        pointer.localEulerAngles = new Vector3(0, 0, lerpValue);
    }

    /// <summary>The reward of the slice with that name.</summary>
    public Rewards UserEarnedReward(string sliceName)
    {
        return rewards.Find(x => x.sliceName == sliceName);
    }
}
