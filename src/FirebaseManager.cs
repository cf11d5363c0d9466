/*
 * The first FirebaseManager becomes instance, and LogCarPurchase sends a car_purchase event to
 * Firebase Analytics with the car's name and price.
 */
using Firebase.Analytics;
using UnityEngine;

public class FirebaseManager : MonoBehaviour
{
    public static FirebaseManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void LogCarPurchase(string carName, float price)
    {
        FirebaseAnalytics.LogEvent("car_purchase", new Parameter("car_name", carName), new Parameter("price", price));
    }
}
