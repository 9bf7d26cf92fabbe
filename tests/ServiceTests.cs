using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Facebook.Unity;
using GhostBuster;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

// Jobs 11, 13, 14 and 16: sharing, purchases, connection tracking and analytics.
[Collection("Game")]
public class ServiceTests
{
    readonly GameFixture game;

    public ServiceTests(GameFixture game)
    {
        this.game = game;
    }

    void Online(bool on)
    {
        game.Do(on ? "net on" : "net off");
        // Online follows the network only once the game next checks it, so up to 60 s of frames
        // are allowed.
        game.Until(() => Model.Online == on, 60);
    }

    [Fact]
    public void ShareAsksToLogInThenPostsTheScreenshot()
    {
        game.Play(0, 0);
        Online(false);
        game.Do("click Share");
        Assert.Equal("No Internet Connection", NativeAlert.AndroidNativeAlert.Title);
        // An alert pauses the game until it is closed.
        Assert.True(GameManager.Paused);
        game.Do("alert Close");
        Assert.False(GameManager.Paused);

        Online(true);
        // Logged out, Share must log in first and then show the sharing popup with the screenshot.
        FB.IsLoggedIn = false;
        int posted = FB.Posted.Count;
        game.Do("click Share", "wait 1");
        Assert.True(GenericOverlay.isShowing);
        Assert.NotNull(GameObject.Find("Screenshot").GetComponent<UnityEngine.UI.Image>().sprite);
        game.Do("type Message Got them all", "click Share", "wait 1");
        Assert.True(FB.IsLoggedIn);
        FBPost post = FB.Posted.Last();
        Assert.Equal(posted + 1, FB.Posted.Count);
        // The post goes to me/photos, carrying the typed text as its message field.
        Assert.Equal("me/photos", post.Query);
        Assert.Equal("Got them all", post.Fields["message"]);
        Assert.Equal("Success", NativeAlert.AndroidNativeAlert.Title);
        Assert.False(GenericOverlay.isShowing);

        game.Do("click Share", "wait 1", "type Message x");
        // The fake fails the next post; "cancelled" gives a Cancelled alert, while any other
        // failure gives Error and logs its text.
        FB.NextFailure = "cancelled";
        game.Do("click Share", "wait 1");
        Assert.Equal("Cancelled", NativeAlert.AndroidNativeAlert.Title);
        game.Do("alert Close", "click Share", "wait 1");
        FB.NextFailure = "network down";
        game.Do("click Share", "wait 1");
        Assert.Equal("Error", NativeAlert.AndroidNativeAlert.Title);
        Assert.Contains(game.Log, l => l.Contains("network down"));
        game.Do("alert Close", "click Share", "wait 1", "click Cancel", "wait 1");
        Assert.False(GenericOverlay.isShowing);
        // Neither failed post nor the cancelled one is recorded, so the count is still one above
        // the start.
        Assert.Equal(posted + 1, FB.Posted.Count);
    }

    [Fact]
    public void RemoveAdsIsAskedOnlineAndStaysUnpaid()
    {
        game.Open("MainMenu");
        PurchaseManager purchases = null;
        game.Do("click Purchases", "wait 1");
        purchases = Object.FindObjectOfType<PurchaseManager>();
        Online(false);
        // Clears the last title so the check below sees only the alert raised by this click.
        NativeAlert.AndroidNativeAlert.Title = null;
        game.Do("click RemoveAds");
        Assert.Equal("No Internet Connection", NativeAlert.AndroidNativeAlert.Title);
        game.Do("alert Close");
        Online(true);
        game.Do("click RemoveAds", "click Restore");
        // In this environment the purchase fails and restoring is not supported, so ads stay on.
        Assert.Contains(game.Log, l => l.StartsWith("OnPurchaseFailed: FAIL"));
        Assert.Contains(game.Log, l => l.StartsWith("RestorePurchases FAIL. Not supported"));
        Assert.Equal(0, Model.NO_ADS);

        Purchaser purchaser = GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();
        // A product with another ID leaves NO_ADS at 0; only the non-consumable product ID sets it
        // to 1.
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("other", ProductType.Consumable))));
        Assert.Equal(0, Model.NO_ADS);
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(Purchaser.kProductIDNonConsumable, ProductType.NonConsumable))));
        Assert.Equal(1, Model.NO_ADS);
        int asked = game.Log.Count(l => l.StartsWith("Purchasing product"));
        game.Do("click RemoveAds");
        // Once NO_ADS is set, RemoveAds starts no further purchase, so the count of those log
        // lines is unchanged.
        Assert.Equal(asked, game.Log.Count(l => l.StartsWith("Purchasing product")));
        Model.NO_ADS = 0;
        game.Do("click Close", "wait 1");
    }

    [Fact]
    public void OnlineFollowsTheNetworkAndTheProbe()
    {
        Online(false);
        Online(true);
        // With the network up, a page that doesn't answer turns Online off until it answers again.
        Web.Up = false;
        game.Until(() => !Model.Online, 60);
        Web.Up = true;
        game.Until(() => Model.Online, 60);
        WebAsync web = new WebAsync();
        Web.Up = false;
        // Run starts the request coroutine on the global object; with the page down the request
        // completes with an error message.
        GlobalGameObject.Run(web.GetResponse(WebRequest.Create("http://google.com")));
        game.Until(() => web.isResponseCompleted, 60);
        Assert.NotNull(web.requestState.errorMessage);
        Web.Up = true;
        GlobalGameObject.Run(web.GetResponse(WebRequest.Create("http://google.com")));
        game.Until(() => web.isResponseCompleted, 60);
        Assert.Null(web.requestState.errorMessage);
        using (StreamReader reader = new StreamReader(web.requestState.webResponse.GetResponseStream()))
        {
            // Only the first 80 characters of the page are searched for the expected text.
            Assert.Contains("schema.org/WebPage", reader.ReadToEnd().Substring(0, 80));
        }
    }

    [Fact]
    public void AnalyticsEventsAreSentWhenReportingIsOn()
    {
        Dictionary<string, object> data = new Dictionary<string, object> { { "level", 1 } };
        AnalyticsReporter.ReportCustomEvent("level_won", data);
        Assert.Equal("level_won", Analytics.Events.Last().Key);
        Assert.Equal(1, Analytics.Events.Last().Value["level"]);
        // Each reported event is also logged as its name followed by its data.
        Assert.Contains("level_won : {", game.Log);
        Model.ReportAnalytics = false;
        // With reporting switched off, nothing is sent; it is switched back on before the check so
        // later tests report again.
        AnalyticsReporter.ReportCustomEvent("not_sent", data);
        Model.ReportAnalytics = true;
        Assert.DoesNotContain(Analytics.Events, e => e.Key == "not_sent");
    }
}
