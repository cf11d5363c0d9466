/*
 * Each method writes one "[analytics]" line to the Unity log from its arguments. The enums name
 * the sources, currencies and purchase kinds that callers pass.
 */
using UnityEngine;

/// <summary>Game analytics: there is no analytics server here, so each event is logged.</summary>
public class GAManager : MonoBehaviour
{
    public static GAManager instance;

    public enum CurrencySource { Shop, LuckyWheel }
    public enum Currency { Coin }
    public enum PurchaseType { Car, CarSetupEngine, CarSetupBrake, CarSetupSteer, Rim }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void LogCurrencySink(int amount, CurrencySource source, Currency currency, string itemId = null)
    {
        // The item is added only when one is given: LogCurrencySink(500, Shop, Coin, "rim2") logs
        // "[analytics] sink 500 Coin Shop rim2".
        Debug.Log("[analytics] sink " + amount + " " + currency + " " + source + (itemId == null ? "" : " " + itemId));
    }

    public void LogCurrencySource(int amount, CurrencySource source, Currency currency)
    {
        Debug.Log("[analytics] source " + amount + " " + currency + " " + source);
    }

    public void SendPurchases(PurchaseType purchaseType, string itemName)
    {
        Debug.Log("[analytics] purchase " + purchaseType + " " + itemName);
    }
}
