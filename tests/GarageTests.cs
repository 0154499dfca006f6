/*
 * Drives the garage and tuning windows through Host commands on fresh save files, then checks the
 * prices, the money, gem and energy counts, the saved keys and the parts on the car. Each test
 * seeds the save with Saved before Start. It then alternates Do commands with Host.Frames, so that
 * window changes that land on a later frame are in place before Text, Shown or the car are read.
 */
using System.Linq;
using Firebase.RemoteConfig;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    static CarCustomizator Car => CarController.main.GetComponent<CarCustomizator>();
    /// <summary>
    /// Both properties are looked up again on each use, so Items sees the list that is rebuilt
    /// after a page or tab change.
    /// </summary>
    static Transform Items => GameObject.Find("ui_tuning_container").transform;

    [Fact]
    public void GarageBrowsesBuysSelectsAndRestoresTheSelectedCar()
    {
        Start();
        // With no car bought, the tuning button reports itself off, and Play stays off until a
        // purchase.
        Assert.Equal("ui_button_tuning is off", Do("click ui_button_tuning"));
        Assert.False(GarageController.main.PlayButton.interactable);
        Do("GameManager.OpenGarage");
        Assert.True(Shown("window_autoinfo"));
        Assert.Equal(("VING 2004", "3000", "0"), (Text("ui_auto_name"), Text("ui_auto_price_money"), Text("ui_auto_price_gem")));
        Assert.Equal(0.3f, GameObject.Find("ui_auto_param_speed").GetComponent<Image>().fillAmount);
        Do("GameManager.GaragePrev");
        Assert.Equal("HYPER", Text("ui_auto_name"));
        Assert.Equal("ui_auto_buy is off", Do("click ui_auto_buy"));
        Assert.Equal("10000", Text("ui_money_count"));
        Do("GameManager.GarageNext");
        Do("GameManager.GarageNext");
        Assert.Equal("PITTINY", Text("ui_auto_name"));
        Do("GameManager.GaragePrev");

        // Buying the first car takes its 3000 price from 10000, leaving 7000. It also saves the
        // car as selected, marks it bought and gives it the white colour as owned.
        Do("click ui_auto_buy");
        Assert.Equal("7000", Text("ui_money_count"));
        Assert.Equal("VING 2004", PlayerPrefs.GetString("car_selected"));
        Assert.Equal(1, PlayerPrefs.GetInt("VING 2004_buy"));
        Assert.Equal(1, PlayerPrefs.GetInt("VING 2004_color_01_white"));
        Assert.True(GarageController.main.PlayButton.interactable && GarageController.main.TunungButton.interactable);
        Assert.Contains("ACHIEVEMENT_ID_CAR_01", PlayGamesPlatform.Instance.Unlocked);

        Do("GameManager.GarageNext");
        Do("click ui_auto_buy");
        // The next car takes money from 7000 down to 1000.
        Assert.Equal(("1000", "3"), (Text("ui_money_count"), Text("ui_gem_count")));
        Do("GameManager.GaragePrev");
        // Using the first car again puts it back into car_selected.
        Do("click ui_auto_use");
        Assert.Equal("VING 2004", PlayerPrefs.GetString("car_selected"));

        // Closing while another car is on show hides the window after one frame and leaves the car
        // with the parts checked below.
        Do("GameManager.GarageNext");
        Do("GameManager.CloseGarage");
        Host.Frames(1);
        Assert.False(Shown("window_autoinfo"));
        Assert.Equal((3, 1), (Car.BodyID, Car.WheelID));
        Assert.Equal(Color.white, Car.BaseColor);
        Assert.Equal("custom_body3(Clone)", Car.Custom.GetChild(0).name);
    }

    [Fact]
    public void TuningPagesPreviewsTotalsBuysAndDropsUnboughtPreviews()
    {
        Saved(("car_selected", "VING 2004"), ("VING 2004_buy", 1), ("level", 1));
        Start();
        Do("click ui_button_tuning");
        Host.Frames(1);
        Assert.True(Shown("window_tuning"));
        Assert.Equal("ui_tuning_buy is off", Do("click ui_tuning_buy"));
        // Paging right shows 3 items and paging left brings back the 7 colour items, so each page
        // change rebuilds the list.
        Assert.Equal(7, Items.childCount);
        Assert.Equal(Color.white, Items.GetChild(0).GetComponent<Image>().color);
        Do("click ui_tuning_right");
        Host.Frames(1);
        Assert.Equal(3, Items.childCount);
        Do("click ui_tuning_left");
        Host.Frames(1);
        Assert.Equal(7, Items.childCount);

        // Previewing colour item 2 paints the car at once and shows its cost as 800 money, no gems
        // ("-") and 1 energy.
        Do("click ui_tuning_container 2");
        Assert.Equal(new Color(0.85f, 0.1f, 0.1f), Car.BaseColor);
        Assert.Equal(("800", "-", "1"), (Text("ui_tuning_cost_money_value"), Text("ui_tuning_cost_gems_value"), Text("ui_tuning_cost_energy_value")));
        Do("TuningController.SelectTab 1");
        Host.Frames(1);
        Assert.Equal(new[] { "X", "SP-1", "SP-2", "SP-3", "SP-4", "SP-5" }, Enumerable.Range(0, 6).Select(i => Items.GetChild(i).Find("title").GetComponent<Text>().text));
        Do("click ui_tuning_container 3");
        Assert.Equal(("3", "4"), (Text("ui_tuning_cost_gems_value"), Text("ui_tuning_cost_energy_value")));

        // A single Buy pays for both the colour preview and the spoiler preview, saves both as
        // owned and selected, and then turns Buy off.
        Do("click ui_tuning_buy");
        Assert.Equal(("9200", "1", "16"), (Text("ui_money_count"), Text("ui_gem_count"), Text("ui_energy_count")));
        Assert.Equal(1, PlayerPrefs.GetInt("VING 2004_spoiler_3"));
        Assert.Equal(3, PlayerPrefs.GetInt("spoiler_VING 2004_selected"));
        Assert.Equal("03_red", PlayerPrefs.GetString("color_VING 2004_selected"));
        Assert.False(TuningController.main.ButtonBuyObject.interactable);
        Do("TuningController.CloseTuning");

        // After reopening, the bought colour hides its prices. A new colour preview recolours the
        // car, but closing drops it again and restores red and spoiler 3.
        Do("click ui_button_tuning");
        Host.Frames(1);
        Assert.False(Items.GetChild(2).Find("prices").gameObject.activeSelf);
        Do("click ui_tuning_container 3");
        Assert.Equal(new Color(0.1f, 0.2f, 0.85f), Car.BaseColor);
        Do("TuningController.CloseTuning");
        Assert.Equal(new Color(0.85f, 0.1f, 0.1f), Car.BaseColor);
        Assert.Equal(3, Car.SpoilerID);
    }

    [Fact]
    public void SalePricesAreTruncatedAndTheBuyButtonNeedsBothCurrencies()
    {
        Saved(("gems", 0), ("level", 1));
        Start();
        // The sale is set after Start and before the garage opens, and the prices shown reflect
        // it.
        FirebaseRemoteConfig.Fetched["cars_sale_money"] = 25;
        Do("GameManager.OpenGarage");
        Assert.Equal("-25%", GarageController.main.SaleText.text);
        // With 25 percent off, 3000 becomes 3000 × 0.75 = 2250. The gem price 0 lets Buy stay on
        // even with 0 gems saved.
        Assert.Equal(("2250", "0"), (Text("ui_auto_price_money"), Text("ui_auto_price_gem")));
        Assert.True(GarageController.main.BuyCarButton.interactable);
        Do("GameManager.GarageNext");
        Do("GameManager.GarageNext");
        // The third car shows 11250 money and 2 gems, and with 0 gems saved Buy is off.
        Assert.Equal(("11250", "2"), (Text("ui_auto_price_money"), Text("ui_auto_price_gem")));
        Assert.False(GarageController.main.BuyCarButton.interactable);
    }

    [Fact]
    public void OwnedTuningItemsCostNothingAndUnaffordableTotalsTurnBuyOff()
    {
        Saved(("car_selected", "VING 2004"), ("VING 2004_buy", 1), ("VING 2004_color_03_red", 1), ("VING 2004_spoiler_2", 1), ("gems", 2), ("level", 1));
        Start();
        Do("click ui_button_tuning");
        Host.Frames(1);
        // An owned colour shows "-" for money, and with nothing left to pay Buy is off.
        Do("click ui_tuning_container 2");
        Assert.Equal("-", Text("ui_tuning_cost_money_value"));
        Assert.False(TuningController.main.ButtonBuyObject.interactable);
        Do("TuningController.SelectTab 1");
        Host.Frames(1);
        // Choosing the owned spoiler 2 costs nothing and saves it as selected straight away.
        Do("click ui_tuning_container 2");
        Assert.Equal("-", Text("ui_tuning_cost_gems_value"));
        Assert.Equal(2, PlayerPrefs.GetInt("spoiler_VING 2004_selected"));
        // Spoiler 3 needs 3 gems against the 2 saved, so Buy turns off; going back to item 1 turns
        // it on again.
        Do("click ui_tuning_container 3");
        Assert.Equal("3", Text("ui_tuning_cost_gems_value"));
        Assert.False(TuningController.main.ButtonBuyObject.interactable);
        Do("click ui_tuning_container 1");
        Assert.True(TuningController.main.ButtonBuyObject.interactable);
        Do("TuningController.CloseTuning");
        // Reopening starts with no previews: every cost shows "-" and Buy is off.
        Do("click ui_button_tuning");
        Assert.Equal(("-", "-"), (Text("ui_tuning_cost_gems_value"), Text("ui_tuning_cost_energy_value")));
        Assert.False(TuningController.main.ButtonBuyObject.interactable);
    }
}
