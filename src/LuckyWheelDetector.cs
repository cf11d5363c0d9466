/*
 * Turns the wheel segment that this object's 2D trigger touches into a coin or car reward, shows
 * the matching reward panel, and grants it when a claim method is called. While the wheel spins,
 * contacts with "dot" colliders play a tick sound and set the wheel's lerp value instead. Opening
 * a panel stores the pending reward in Amount or CarIndex. GetRewardCoin or GetRewardCar then
 * grants it and clears it, so the panel must be opened before its claim method.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheelDetector : MonoBehaviour
{
    public List<DataManager.Car> availableCars = new List<DataManager.Car>();
    public LuckyWheel luckyWheel;

    public GameObject rewardPanel, carRewardPanel, coinRewardPanel;
    public Text coinRewardText, carRewardText;
    public Image carRewardImage;
    public bool isCarAvailable;
    public GameObject carObject, nonCarObject;

    public AudioSource audioSource;
    public AudioClip sounds;

    /// <summary>
    /// Pending rewards between panel and claim: 0 in Amount means no coins are waiting, and -1 in
    /// CarIndex means the car reward was already granted.
    /// </summary>
    float Amount = 0; int CarIndex = 0;

    MenuManagement menuManagement;
    DataManager dataManager;
    GAManager gAManager;
    // Start is called before the first frame update
    void Start()
    {
        menuManagement = MenuManagement.instance;
        dataManager = DataManager.instance;
        gAManager = GAManager.instance;

        CheckCar();
    }

    /// <summary>
    /// Fills availableCars from the player's not-owned list, keeps only FreeCar entries and swaps
    /// the car and non-car wheel objects to match.
    /// </summary>
    public void CheckCar() { 
        availableCars = dataManager.playerData.userNotOwnedCars;

        // Runs from the end so a removal never shifts an entry that has not been checked yet.
        for (int i = availableCars.Count - 1; i >= 0; i--)
        {
            if (availableCars[i].carType != DataManager.CARTYPES.FreeCar)
                availableCars.Remove(availableCars[i]);
        }

        if (availableCars.Count == 0)
        {
            isCarAvailable = false;
            print("there is no more car..");
            nonCarObject.SetActive(true); carObject.SetActive(false);
        }
        else {
            isCarAvailable = true;
            nonCarObject.SetActive(false); carObject.SetActive(true);
            print("user can win random car..");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Rewards are only resolved after the spin has stopped and the button was pressed;
        // clearing isButtonPressed below makes later contacts leave the reward alone.
        if (!luckyWheel.isStart && luckyWheel.isButtonPressed)
        {
            // The reward is looked up by the name of the segment collider that was hit.
            LuckyWheel.Rewards.RewardType rewardType = luckyWheel.UserEarnedReward(collision.transform.name).rewardType;

            switch (rewardType)
            {
                case LuckyWheel.Rewards.RewardType.Coin:
                    int CoinAmount = luckyWheel.UserEarnedReward(collision.transform.name).rewardAmount;
                    Amount = CoinAmount;
                    OpenRewardPanel(luckyWheel.UserEarnedReward(collision.transform.name).rewardType, null, 0, CoinAmount); 
                    break;

                case LuckyWheel.Rewards.RewardType.Car:

                    if (isCarAvailable == true)
                    {
                        int indexRandom = Random.Range(0, availableCars.Count);
                        CarIndex = indexRandom;
                        OpenRewardPanel(LuckyWheel.Rewards.RewardType.Car, availableCars[indexRandom], indexRandom);
                    }
                    else {
                        // With no free car left, a car segment pays the coin reward found under
                        // the name "5000" instead.
                        int CoinAmount2 = luckyWheel.UserEarnedReward("5000").rewardAmount;
                        Amount = CoinAmount2;
                        OpenRewardPanel(LuckyWheel.Rewards.RewardType.Coin, null, 0, CoinAmount2);
                    }

                    break;
            }

            menuManagement.UpdateUserUI();
            luckyWheel.isButtonPressed = false;

        }
        else if (luckyWheel.isStart == true && collision.transform.name.Contains("dot"))
        {
            // Each dot contact during the spin sets the wheel's lerp value to 80 and plays one
            // tick.
            luckyWheel.lerpValue = 80f;

            audioSource.PlayOneShot(sounds);
        }
    }

    /// <summary>
    /// The Amount check stops a second call from paying again. Resetting it to 0 after logging the
    /// currency source makes the claim one-shot.
    /// </summary>
    public void GetRewardCoin() {
        if (Amount != 0) {
            dataManager.playerData.GainCoin(Amount);

            gAManager.LogCurrencySource((int)Amount, GAManager.CurrencySource.LuckyWheel, GAManager.Currency.Coin);
            menuManagement.UpdateUserUI();
            Amount = 0;
        }
    }

    public void GetRewardCar() {
        // Removes the granted car from availableCars and switches to the non-car object when none
        // remain.
        if (CarIndex != -1)
        {
            menuManagement.carUpgradesAndPurchase.GiveCarReward(CarIndex, availableCars[CarIndex].carClass, availableCars);
            menuManagement.WriteCarGasolineValues();
            
            menuManagement.UpdateUserUI();


            availableCars.Remove(availableCars[CarIndex]);

            if (availableCars.Count == 0)
            {
                isCarAvailable = false;
                print("there is no more car..");
                nonCarObject.SetActive(true); carObject.SetActive(false);
            }

            CarIndex = -1;
        }
    }

    private void Update()
    {
        // Pressing G opens a random car reward without spinning, as long as a free car is
        // available.
        if (Input.GetKeyDown(KeyCode.G) && isCarAvailable)
        {
            int indexRandom = Random.Range(0, availableCars.Count);
            CarIndex = indexRandom;
            OpenRewardPanel(LuckyWheel.Rewards.RewardType.Car, availableCars[indexRandom], indexRandom);
        }
    }

    /// <summary>
    /// Shows the reward panel and only one of its coin and car sub-panels.
    /// </summary>
    public void OpenRewardPanel(LuckyWheel.Rewards.RewardType RewardType, DataManager.Car Car = null, int CarIndex = 0, int RewardedCoin = 0) { 
        rewardPanel.SetActive(true);

        switch(RewardType)
        {
            case LuckyWheel.Rewards.RewardType.Coin:
                carRewardPanel.SetActive(false); coinRewardPanel.SetActive(true);

                coinRewardText.text = "You earned " + RewardedCoin + " C !";

                break;
            case LuckyWheel.Rewards.RewardType.Car:
                coinRewardPanel.SetActive(false); carRewardPanel.SetActive(true);

                // The sprite and name are read from availableCars at the CarIndex parameter.
                // Rerunning CheckCar then refreshes which wheel object is shown.
                carRewardImage.sprite = availableCars[CarIndex].carSprite;
                carRewardText.text = availableCars[CarIndex].carName + " Unlocked And Purchased!";
                CheckCar();
                break;
        }
    }
}
