/*
 * Runs the garage screen: it loads the car and color shop assets, lets the player browse them by
 * index, and shows each car's discounted price, buy or use state and saved look on the car in the
 * scene. The browsed car (p) and the selected car (SelectedCar) are kept apart; only the selected
 * car is written to PlayerPrefs as "car_selected" and reapplied when a scene loads or the info
 * window closes. ApplyName maps a name to an index and hands it to ApplyID, which reads that car's
 * saved color, parts and bought flag before dressing the scene's CarCustomizator. SaleValue is
 * refreshed only when the info window opens, and every price calculation reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class GarageController : MonoBehaviour {

    public static GarageController main = null;

    public string CarShop = "cars_shop";

    public List<CarObject> carObjects;
    public List<ColorObject> colorObjects;

    public Button PlayButton;
    public Button BuyCarButton;
    public Button TunungButton;

    public GameObject BuyButton;
    public GameObject UseButton;
    public GameObject TryButton;

    /// <summary>
    /// Wraps around the list in PrevAuto and NextAuto, and CloseAutoInfo resets it to 0.
    /// </summary>
    public int p; // Car ID in list
    public int c;

    /// <summary>
    /// Holds a car Name; empty means nothing has been chosen yet, and ApplyName then finds no
    /// match.
    /// </summary>
    private string SelectedCar = string.Empty;
    private string LastCar = string.Empty;
    private string SelectedColor = string.Empty;

    private CanvasGroup OpenCarSelectorButton;

    /// <summary>
    /// A value of -1 means no saved choice, so ApplyID leaves the customizator's own part ID
    /// unchanged.
    /// </summary>
    private int SelectedSpoiler = -1;
    private int SelectedExhaust = -1;
    private int SelectedWheel = -1;

    private float TryTimer;

    public GameObject SaleObject;
    public Text SaleText;
    /// <summary>
    /// A discount percentage applied to both prices; it stays 0 until OpenAutoInfo loads it.
    /// </summary>
    private int SaleValue = 0;

    public string CarName
    {
        get { return SelectedCar; }
    }

    void Awake()
    {
        if (main == null)
        {
            main = this;
        }
    }

    void Start()
    {
        // Registers with GameManager before any UI work so that other code can reach the garage
        // through it.
        GameManager.main.garage = this;

        OpenCarSelectorButton = GameObject.Find("ui_open_car_selector").GetComponent<CanvasGroup>();

        carObjects = new List<CarObject>();
        colorObjects = new List<ColorObject>();

        LoadShop();

        SceneManager.sceneLoaded += OnSceneLoaded;

        // On a first run the saved name is empty, so ApplyName disables Play and Tuning until a
        // car is picked.
        SelectedCar = PlayerPrefs.GetString("car_selected", string.Empty);
        SelectedColor = PlayerPrefs.GetString("color_" + SelectedCar + "_selected", string.Empty);

        ApplyName(SelectedCar);

        SaleObject.SetActive(false);
    }
    
    private void LoadShop()
    {
        carObjects.AddRange(Resources.LoadAll<CarObject>(CarShop));

        colorObjects.AddRange(Resources.LoadAll<ColorObject>("colors_shop"));
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Hide all customs
        CarCustomizator carCustomizator = FindObjectOfType<CarController>().gameObject.GetComponent<CarCustomizator>();
        // Hides the previous car's parts before ApplyName puts on the selected car's saved ones.
        carCustomizator.Clear();

        // Apply save data
        ApplyName(SelectedCar);
    }

    public void SetCustomSpoiler(int id)
    {
        SelectedSpoiler = id;
        // Keyed by SelectedCar, so the part is saved for the selected car rather than for the
        // browsed index p.
        PlayerPrefs.SetInt("spoiler_" + SelectedCar + "_selected", id);
    }
    public void SetCustomExhaust(int id)
    {
        SelectedExhaust = id;
        PlayerPrefs.SetInt("exhaust_" + SelectedCar + "_selected", id);
    }
    public void SetCustomWheel(int id)
    {
        SelectedWheel = id;
        PlayerPrefs.SetInt("wheel_" + SelectedCar + "_selected", id);
    }

    public void SetColor(string color_name)
    {
        SelectedColor = color_name;
        PlayerPrefs.SetString("color_" + SelectedCar + "_selected", color_name);

        // Reapplies the selected car so that the new color shows straight away.
        ApplyName(SelectedCar);
    }

    /// <summary>
    /// Looks for the first car whose Name matches. If none matches, ApplyID is not called and both
    /// the Play and Tuning buttons are disabled.
    /// </summary>
    public void ApplyName(string name)
    {
        bool ok = false;
        for (int i = 0; i < carObjects.Count; i++)
        {
            if (carObjects[i].Name == name)
            {
                ApplyID(i);
                ok = true;
                break;
            }
        }

        PlayButton.interactable = ok;
        TunungButton.interactable = ok;
    }

    /// <summary>
    /// Expects id to be a valid index into carObjects. It overwrites the Selected* fields with the
    /// saved values of the car being shown.
    /// </summary>
    public void ApplyID(int id)
    {
        CarObject carObject = carObjects[id];

        BuyButton.SetActive(false);
        UseButton.SetActive(false);
        TryButton.SetActive(false);

        // The cast truncates the result: a MoneyCost of 999 with a 15% sale gives 999 * 0.85 =
        // 849.15, which becomes 849.
        int Cost = (int)(carObject.MoneyCost * (1f - (SaleValue / 100f)));
        int GemCost = (int)(carObject.GemCost * (1f - (SaleValue / 100f)));

        SelectedColor = PlayerPrefs.GetString("color_" + carObject.Name + "_selected", string.Empty);

        SelectedSpoiler = PlayerPrefs.GetInt("spoiler_" + carObject.Name + "_selected", -1);
        SelectedExhaust = PlayerPrefs.GetInt("exhaust_" + carObject.Name + "_selected", -1);
        SelectedWheel = PlayerPrefs.GetInt("wheel_" + carObject.Name + "_selected", -1);

        var carBuyPrefsName = carObject.Name + "_buy";

        bool carIsBuyed = PlayerPrefs.GetInt(carBuyPrefsName, 0) == 1;
        // The buy button is usable only if both the money and the gem balances cover the
        // discounted prices.
        BuyCarButton.interactable = GameManager.main.GetMoney >= Cost && GameManager.main.GetGems >= GemCost;

        // All three buttons were hidden above, so exactly one of Buy or Use is shown here and Try
        // stays hidden.
        BuyButton.SetActive(!carIsBuyed);
        UseButton.SetActive(carIsBuyed);
        // Use is disabled when the browsed car is already the selected one.
        UseButton.GetComponent<Button>().interactable = (SelectedCar != carObject.Name);

        SaleText.text = "-" + SaleValue + "%";
        SaleObject.SetActive(SaleValue > 0);

        CarCustomizator carCustomizator = FindObjectOfType<CarController>().gameObject.GetComponent<CarCustomizator>();
        if (carCustomizator)
        {
            ApplyCar(carObject, carCustomizator);

            if (SelectedColor != string.Empty)
            {
                // Matches on the asset object name, which is the value SelectCar stores from
                // BodyColor.name.
                ColorObject colorObject = colorObjects.Find(color => color.name == SelectedColor);
                if (colorObject != null)
                {
                    carCustomizator.ApplyColor(colorObject);
                }
            }

            if (SelectedSpoiler >= 0)
            {
                carCustomizator.SpoilerID = SelectedSpoiler;
            }
            if (SelectedExhaust >= 0)
            {
                carCustomizator.TubeID = SelectedExhaust;
            }
            if (SelectedWheel >= 0)
            {
                carCustomizator.WheelID = SelectedWheel;
            }
            // Runs once after all saved parts have been set, so each part change does not trigger
            // its own update.
            carCustomizator.UpdateCar();
        }
    }

    public void ApplyCar(CarObject carObject, CarCustomizator carCustomizator)
    {
        Debug.Log("Apply car "+ carObject.Name);

        carCustomizator.ApplyCarObject(carObject);

        // Uses the same discount formula as ApplyID, so the shown prices agree with the buy-button
        // check.
        int Cost = (int)(carObject.MoneyCost * (1f - (SaleValue / 100f)));
        int GemCost = (int)(carObject.GemCost * (1f - (SaleValue / 100f)));

        // Set UI
        Win.FillText("ui_auto_name", carObject.Name);
        Win.FillText("ui_auto_price_money", Cost.ToString());
        Win.FillText("ui_auto_price_gem", GemCost.ToString());

        Win.FillImage("ui_auto_param_speed", carObject.SettingsSpeed);
        Win.FillImage("ui_auto_param_engine", carObject.SettingsEngine);
        Win.FillImage("ui_auto_param_control", carObject.SettingsControl);
    }

    // Open
    public void OpenAutoInfo()
    {
        // Loads the sale first, so that ApplyID(p) shows prices with the current discount.
        SaleValue = SettingsController.main.GetCarsSale();
        Debug.Log("Sale value:" + SaleValue);

        Win.WindowShow("window_autoinfo");
        GameManager.main.CameraPositionId = 31;

        Win.GroupHide(OpenCarSelectorButton);

        ApplyID(p);

        GameManager.main.LogEvent("event_garage_open");

    }
    public void CloseAutoInfo()
    {
        Win.WindowHide("window_autoinfo");
        GameManager.main.CameraPositionId = GameManager.main.CameraDefaultPosition;

        Win.GroupShow(OpenCarSelectorButton);

        CarCustomizator carCustomizator = FindObjectOfType<CarController>().gameObject.GetComponent<CarCustomizator>();
        // Drops whatever preview was on the car, then puts the selected car's saved look back.
        carCustomizator.Clear();

        ApplyName(SelectedCar);

        p = 0;
        GameManager.main.LogEvent("event_garage_close");
    }
    public void ClearModifications()
    {
        // Rebuilds the car from saved prefs, so any part or color not written there is dropped.
        ApplyName(SelectedCar);

    }

    public void PrevAuto()
    {
        // With 5 cars, p = 0 steps back to 4.
        p--;
        if (p < 0)
        {
            p = carObjects.Count - 1;
        }

        ApplyID(p);
    }

    public void NextAuto()
    {
        p++;
        // With 5 cars, p = 4 steps forward to 0.
        if (p > carObjects.Count - 1)
        {
            p = 0;
        }
        ApplyID(p);
    }


    // Car actions
    public void BuyCar()
    {
        // Funds are not checked here. Whether BuyCarButton is interactable, as set in ApplyID, is
        // what gates the purchase.
        CarObject carObject = carObjects[p];

        BuyButton.SetActive(false);
        UseButton.SetActive(true);

        var carBuyPrefsName = carObject.Name + "_buy";

        PlayerPrefs.SetInt(carBuyPrefsName, 1);
        // Marks the car's stock body color as owned under a key of the form Name_color_colorName.
        PlayerPrefs.SetInt(carObject.Name + "_color_" + carObject.BodyColor.name, 1);

        SelectCar();

        int Cost = (int)(carObject.MoneyCost * (1f - (SaleValue / 100f)));
        int GemCost = (int)(carObject.GemCost * (1f - (SaleValue / 100f)));
        // Charges the same discounted amounts that were shown and checked in ApplyID.
        GameManager.main.SpendPoints(Cost, GemCost, 0, true);

        CheckCarsAchievements();

        GameManager.main.LogEvent("event_garage_buy");
    }

    /// <summary>
    /// Makes the browsed car p the selected one, keeps the previous name in LastCar, and saves the
    /// choice immediately.
    /// </summary>
    public void SelectCar()
    {
        SoundsUI.main.PlayCardown();
        CarObject carObject = carObjects[p];

        LastCar = SelectedCar;
        SelectedCar = carObject.Name;
        SelectedColor = carObject.BodyColor.name;

        // ApplyID then reloads SelectedColor from that car's saved prefs.
        ApplyName(SelectedCar);

        PlayerPrefs.SetString("car_selected", SelectedCar);
        PlayerPrefs.Save();


        GameManager.main.LogEvent("event_garage_select");
    }

    public void CheckCarsAchievements()
    {
        // Only runs when GameManager reports the player as signed in; otherwise nothing is
        // unlocked.
        if (GameManager.main.isAuth)
        {
            foreach (CarObject carObject in carObjects)
            {
                var carBuyPrefsName = carObject.Name + "_buy";
                bool carIsBuyed = PlayerPrefs.GetInt(carBuyPrefsName, 0) == 1;

                if (carIsBuyed)
                {
                    // Switches on the asset object name, not the Name property. Cars with no case
                    // unlock nothing, and each call unlocks every bought car that has a case
                    // again.
                    switch (carObject.name)
                    {
                        case "01_ving_2004":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_01");
                            break;
                        case "02_pittiny":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_02");
                            break;
                        case "03_ving":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_03");
                            break;
                        case "06_purga":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_06");
                            break;
                        case "07_esla_4k":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_07");
                            break;
                        case "08_fusro_700":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_08");
                            break;
                        case "09_git_exo":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_09");
                            break;
                        case "10_hyper":
                            PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_CAR_10");
                            break;
                    }
                }
            }
	    }
    }
}
