/*
 * Menu actions for the remove-ads purchase: buying and restoring both show a native alert and stop
 * when the model reports no connection. Otherwise they call the Purchaser found in Start, unless
 * NO_ADS is already 1. Close hides the overlay.
 */
using NativeAlert;
using UnityEngine;
using GhostBuster;

public class PurchaseManager : MonoBehaviour
{
    private Purchaser purchaser;

    private void Start()
    {
        // Needs a GameObject tagged Purchaser to exist when Start runs.
        purchaser = GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();
    }

    private void NoInternetConnection()
    {
        AndroidNativeAlert.ShowAlert("No Internet Connection",
            "You don't have active internet connection", "Close");
    }

    public void RemoveAds()
    {
        if (!Model.Online)
        {
            NoInternetConnection();
            return;
        }

        if (Model.NO_ADS != 1)
        {
            purchaser.BuyNonConsumable();
        }
        else
        {

        }
    }

    public void RestoreAds()
    {
        if (!Model.Online)
        {
            NoInternetConnection();
            return;
        }

        if (Model.NO_ADS != 1)
        {
            purchaser.RestorePurchases();
        }
        else
        {

        }
    }

    public void CloseHandler()
    {
        GenericOverlay.Hide();
    }
}
