/*
 * Drives the garage tuning window, where the player previews colors, spoilers and exhausts on the
 * current car and pays for them together. OpenTuning resets the per-tab state and opens tab 0.
 * SelectTab and the paging buttons go through UpdateLists, which rebuilds the item buttons under
 * Container and then calls CalculateCost. Clicking an item calls ApplyColor or ApplyCustom, which
 * record the choice and its price in TabSelected and the three cost arrays, indexed by Tab, and
 * preview it on the car. BuyObjects marks the chosen items as owned, spends the summed costs and
 * rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TuningController : MonoBehaviour
{
    public static TuningController main = null;
    public Color ActiveTab;

    public Color NotActiveTab;

    public Color ButtonBuy;

    public Color ButtonUse;

    public Color SelectedItem;


    /// <summary>
    /// Filled in Start from the ColorObject assets under the colors_shop resources folder; color
    /// item indices point into this array.
    /// </summary>
    [HideInInspector]
    public ColorObject[] colors;

    public Image[] TabsImages;

    public Transform Container;

    public GameObject ColorItem;

    public GameObject CustomItem;

    public Button ButtonLeft;

    public Button ButtonRight;

    public Button ButtonBuyObject;

    /// <summary>
    /// Index of the first color shown on the current page; moved by count in either direction.
    /// </summary>
    public int offset;

    public int count = 7;


    /// <summary>
    /// Open tab: 0 colors, 1 spoilers, 2 exhausts; it indexes TabSelected and the cost arrays.
    /// </summary>
    [HideInInspector]
    public int Tab;

    public int TabMax;

    /// <summary>
    /// Chosen item index per tab, -1 when nothing is chosen; the cost arrays hold that choice's
    /// price per tab, zero once it is owned.
    /// </summary>
    public int[] TabSelected;

    public int[] MoneyCosts;

    public int[] GemsCosts;

    public int[] EnergyCosts;

    public Text MoneyCostText;



    public GameObject CostMoney;

    public GameObject CostGems;

    public GameObject CostEnergy;


    public Text CostMoneyValue;

    public Text CostGemsValue;

    public Text CostEnergyValue;






    /// <summary>
    /// Backgrounds of the color buttons on the current page only, so entry j here is color offset +
    /// j.
    /// </summary>
    private List<Image> ColorItems;

    public List<Image> CustomItems;





    void Awake()
    {
        // Only the first instance to wake becomes main; later instances leave it unchanged.
        if (main == null)
        {
            main = this;
        }
    }

   


    /// <summary>
    /// The arrays get ten slots so every tab index fits. Until OpenTuning runs, TabSelected entries
    /// are 0, which reads as the first item being chosen.
    /// </summary>
    void Start()
    {
        colors = Resources.LoadAll<ColorObject>("colors_shop");
        ColorItems = new List<Image>();
        CustomItems = new List<Image>();
        TabSelected = new int[10];
        MoneyCosts = new int[10];
        GemsCosts = new int[10];
        EnergyCosts = new int[10];
    }


    //Открыть меню тюнинга
    public void OpenTuning()
    {
        SoundsUI.main.PlayCardown();
        GameManager.main.WindowOpen("window_tuning");
        Win.WindowHide("ui_open_car_selector");
        Win.WindowHide("ui_buttons_main");
        GameManager.main.CameraPositionId = 1;

        // Clears every tab's choice and cost before SelectTab(0) builds the first list, so the buy
        // button starts disabled.
        for (int i = 0; i < TabSelected.Length; i++)
        {
            TabSelected[i] = -1;
            MoneyCosts[i] = 0;
            GemsCosts[i] = 0;
            EnergyCosts[i] = 0;
        }
        SelectTab(0);
        GameManager.main.LogEvent("event_tuning_open");
    }


    //Закрыть меню тюнинга
    public void CloseTuning()
    {
        SoundsUI.main.PlayCardown();
        GameManager.main.WindowClose("window_tuning");
        Win.WindowShow("ui_open_car_selector");
        Win.WindowShow("ui_buttons_main");
        GameManager.main.CameraPositionId = GameManager.main.CameraDefaultPosition;
        GarageController.main.ClearModifications();
        Win.ClearChilds(Container);

        // Only choices and money costs are reset here; OpenTuning resets gem and energy costs on
        // the next open.
        for (int i = 0; i < TabSelected.Length; i++)
        {
            TabSelected[i] = -1;
            MoneyCosts[i] = 0;
        }
        GameManager.main.LogEvent("event_tuning_close");
    }

    //Выбор вкладки, трансформ машины камера и перезагрузка актуального списка
    public void SelectTab(int id)
    {
        offset = 0;

        // Camera preset per tab: tab 0 uses 1, spoilers use 3, exhausts use 2, and any other id
        // falls back to id + 1.
        GameManager.main.CameraPositionId = id + 1;

        if (id == 1)
        {
            GameManager.main.CameraPositionId = 3;

        }

        if (id == 2)
        {
            GameManager.main.CameraPositionId = 2;
        }

        SoundsUI.main.PlayClick();
        for (int i = 0; i < TabsImages.Length; i++)
        {
            TabsImages[i].color = NotActiveTab;
            if (i == id)
            {
                TabsImages[i].color = ActiveTab;
            }
        }
        Tab = id;
        UpdateLists();
        GameManager.main.LogEvent("event_tuning_tab");
    }


    public void LoadColorsList()
    {
        int selected = TabSelected[Tab];
        ColorItems.Clear();

        // The page end is capped at the color count. With 20 colors, offset 14 and count 7, it is
        // 20, so colors 14 to 19 appear.
        int length = offset + count > colors.Length ? colors.Length : offset + count;



        for (int i = offset; i < length; i++)
        {
            ColorObject color = colors[i];

            Transform t = Instantiate(ColorItem, Container).transform;
            Button button = t.GetComponent<Button>();
            Image image = t.GetComponent<Image>();

            ColorItems.Add(image);
            image.color = NotActiveTab;

            // A copy of the loop index, so each listener keeps its own position rather than the
            // loop variable's final value.
            int pos = i;
            button.onClick.AddListener(() => { ApplyColor(color, pos); });
            t.localScale = Win.OneScale;

            // selected is an absolute color index, so it is compared with i, not with the position
            // on the page.
            if (i == selected)
            {
                image.color = SelectedItem;
            }

            t.Find("color_panel").GetComponent<Image>().color = color.color;
            // The gloss and metal badges show only above the fixed thresholds 0.4 and 0.95.
            t.Find("color_gloss").GetComponent<Image>().enabled = color.Glossy > 0.4f;
            t.Find("color_metall").GetComponent<Image>().enabled = color.Metallic > 0.95f;

            // A stored 1 under car name + _color_ + color name means this car already owns the
            // color; owned colors hide their price panel.
            bool open = PlayerPrefs.GetInt(GarageController.main.CarName + "_color_" + color.name, 0) == 1;


            Transform prices = t.Find("prices");
            if (prices)
            {
                if (!open)
                {
                    Transform price_money = prices.Find("price_money");
                    Transform price_gems = prices.Find("price_gems");
                    
                    if (price_money)
                    {
                        price_money.Find("value").GetComponent<Text>().text = color.MoneyCost.ToString();
                    }

                    if (price_gems)
                    {
                        price_gems.Find("value").GetComponent<Text>().text = color.GemCost.ToString();
                    }
                }
                else
                {
                    prices.gameObject.SetActive(false);
                }




            }



        }
    }
    public void LoadSpoilerList()
    {


        int selected = TabSelected[Tab];

        

        CustomItems.Clear();



        // Builds six fixed items, 0 to 5, without using offset. Item 0 is the X entry.
        for (int i = 0; i <= 5; i++)
        {
            Transform t = Instantiate(CustomItem, Container).transform;
            Image image = t.GetComponent<Image>();
            Button button = t.GetComponent<Button>();

            CustomItems.Add(image);
            image.color = NotActiveTab;

            if (i == selected)
            {
                image.color = SelectedItem;
            }

            int pos = i;

            // Ownership is read once here and captured in the listener, so it reflects PlayerPrefs
            // as of when the list was built.
            bool open = PlayerPrefs.GetInt(GarageController.main.CarName + "_spoiler_" + i, 0) == 1;

            button.onClick.AddListener(() => { ApplyCustom("spoiler", pos, open); });
            Text title = t.Find("title").GetComponent<Text>();

            if (pos == 0)
            {
                title.text = "X";
            }
            else
            {
                title.text = "SP-" + pos;
            }


            Transform prices = t.Find("prices");
            if (prices)
            {
                // Item 0 and owned items hide their prices. Otherwise the shown gem price is the
                // item number, matching what ApplyCustom charges.
                if (!open && i > 0)
                {
                    Transform price_gems = prices.Find("price_gems");

                    
                    if (price_gems)
                    {
                        price_gems.Find("value").GetComponent<Text>().text = i.ToString();
                    }
                }
                else
                {
                    prices.gameObject.SetActive(false);
                }


            }



        }
    }


    public void LoadExhaustList()
    {


        int selected = TabSelected[Tab];

        CustomItems.Clear();



        // Same layout as the spoiler list, with EH- titles and _exhaust_ ownership keys.
        for (int i = 0; i <= 5; i++)
        {
            Transform t = Instantiate(CustomItem, Container).transform;
            Image image = t.GetComponent<Image>();
            Button button = t.GetComponent<Button>();

            CustomItems.Add(image);
            image.color = NotActiveTab;

            if (i == selected)
            {
                image.color = SelectedItem;
            }

            int pos = i;
            bool open = PlayerPrefs.GetInt(GarageController.main.CarName + "_exhaust_" + i, 0) == 1;
            button.onClick.AddListener(() => { ApplyCustom("exhaust", pos, open); });


            Text title = t.Find("title").GetComponent<Text>();

            if (pos == 0)
            {
                title.text = "X";
            }
            else
            {
                title.text = "EH-" + pos;
            }

            Transform prices = t.Find("prices");
            if (prices)
            {
                if (!open && i > 0)
                {
                    Transform price_gems = prices.Find("price_gems");


                    if (price_gems)
                    {
                        price_gems.Find("value").GetComponent<Text>().text = i.ToString();
                    }
                }
                else
                {
                    prices.gameObject.SetActive(false);
                }


            }



        }
    }

    /// <summary>
    /// Records id as the current tab's choice and charges id gems and id energy, so EH-3 costs 3 of
    /// each. An owned item costs nothing and is also stored through GarageController. The car
    /// preview is updated for the spoiler, exhaust or wheel tag. The button at list position id is
    /// highlighted, which matches because the custom lists are not paged.
    /// </summary>
    public void ApplyCustom(string tag, int id, bool bought)
    {
        
        TabSelected[Tab] = id;

        MoneyCosts[Tab] = 0;
        GemsCosts[Tab] = id;
        EnergyCosts[Tab] = id;


        if (bought)
        {
            
            MoneyCosts[Tab] = 0;
            GemsCosts[Tab] = 0;
            EnergyCosts[Tab] = 0;

            if (tag == "spoiler")
            {
                GarageController.main.SetCustomSpoiler(id);
            }

            if (tag == "exhaust")
            {
                GarageController.main.SetCustomExhaust(id);
            }

            if (tag == "wheel")
            {
                GarageController.main.SetCustomWheel(id);
            }
        }

        SoundsUI.main.PlayClick();

        CarCustomizator customizator = CarController.main.gameObject.GetComponent<CarCustomizator>();

        if (tag == "spoiler")
        {
            customizator.SpoilerID = id;
            customizator.UpdateCar();
        }


        if (tag == "exhaust")
        {
            customizator.TubeID = id;
            customizator.UpdateCar();

        }


        if (tag == "wheel")
        {
            customizator.WheelID = id;
            customizator.UpdateCar();

        }


        for (int j = 0; j < CustomItems.Count; j++)
        {
            CustomItems[j].color = NotActiveTab;
            if (j == id)
            {
                CustomItems[j].color = SelectedItem;
            }

        }


        CalculateCost();
    }

    /// <summary>
    /// Charges the color's listed prices unless this car already owns it; an owned color is also
    /// stored as the current color through GarageController.
    /// </summary>
    public void ApplyColor(ColorObject color, int id)
    {
        SoundsUI.main.PlayClick();

        bool open = PlayerPrefs.GetInt(GarageController.main.CarName + "_color_" + color.name, 0) == 1;
        TabSelected[Tab] = id;

        MoneyCosts[Tab] = color.MoneyCost;
        GemsCosts[Tab] = color.GemCost;
        EnergyCosts[Tab] = color.EnergyCost;

        if (open)
        {
            MoneyCosts[Tab] = 0;
            GemsCosts[Tab] = 0;
            EnergyCosts[Tab] = 0;
        }



        CarCustomizator customizator = FindObjectOfType<CarController>().gameObject.GetComponent<CarCustomizator>();
        customizator.ApplyColor(color);

        if (open)
        {
            GarageController.main.SetColor(color.name);
        }

        // id is an absolute index while ColorItems holds only the current page, so the highlighted
        // button is id - offset. For example, color 9 on the page starting at 7 lights button 2.
        for (int j = 0; j < ColorItems.Count; j++)
        {
            ColorItems[j].color = NotActiveTab;
            if (j == id - offset)
            {
                ColorItems[j].color = SelectedItem;
            }

        }


        CalculateCost();
    }

    /// <summary>
    /// Advances only while another page exists. With 20 colors and count 7, offset goes 0, 7, 14
    /// and then stays, since 21 is not below 20.
    /// </summary>
    public void OffsetNext()
    {
        SoundsUI.main.PlayClick();

        if (offset + count < TabMax)
        {
            offset += count;
        }



        UpdateLists();


    }

    public void OffsetPrev()
    {
        SoundsUI.main.PlayClick();

        // Going back past the first page clamps offset to 0 instead of leaving it negative.
        offset -= count;


        if(offset < 0)
        {
            offset = 0;
        }


        UpdateLists();

    }

    public void UpdateLists()
    {
        // Every rebuild first destroys the old buttons, so the item lists and highlights are
        // rebuilt from TabSelected each time.
        Win.ClearChilds(Container);

        TabMax = 0;
        if (Tab == 0)
        {
            LoadColorsList();
            TabMax = colors.Length;
        }

        if (Tab == 1)
        {
            LoadSpoilerList();
            // With count at 7, offset + count is never below 5, so the right arrow stays disabled
            // on the custom tabs.
            TabMax = 5;
        }

        if (Tab == 2)
        {
            LoadExhaustList();
            TabMax = 5;
        }

        ButtonLeft.interactable = offset > 0;
        ButtonRight.interactable = offset + count < TabMax;

        CalculateCost();
    }

    private int money_sum;
    private int gems_sum;
    private int energy_sum;


    /// <summary>
    /// Totals each cost array across all tabs, so choices made on several tabs are paid for
    /// together. The buy button needs every balance to cover its total and at least one total above
    /// zero, so a selection of owned items alone cannot be bought. Zero totals show as a dash.
    /// </summary>
    public void CalculateCost()
    {
        money_sum = MoneyCosts.Sum();
        gems_sum = GemsCosts.Sum();
        energy_sum = EnergyCosts.Sum();

        ButtonBuyObject.interactable = GameManager.main.GetMoney >= money_sum && GameManager.main.GetGems >= gems_sum && GameManager.main.GetEnergy >= energy_sum && (gems_sum > 0 || money_sum > 0 || energy_sum > 0);




        CostGemsValue.text = gems_sum > 0 ? gems_sum.ToString() : "-";
        CostMoneyValue.text = money_sum > 0 ? money_sum.ToString() : "-";
        CostEnergyValue.text = energy_sum > 0 ? energy_sum.ToString() : "-";
        


    }

    /// <summary>
    /// Saves each tab's current choice as this car's setup and marks it owned in PlayerPrefs. Only
    /// the color index is range-checked against colors; spoiler and exhaust need only be
    /// non-negative.
    /// </summary>
    public void BuyObjects()
    {

        int color_id = TabSelected[0];

        if (color_id >= 0 && color_id < colors.Length)
        {
            Debug.Log("Buy color: " + colors[color_id].name);
            GarageController.main.SetColor(colors[color_id].name);
            PlayerPrefs.SetInt(GarageController.main.CarName + "_color_" + colors[color_id].name, 1);
        }


        int spoiler_id = TabSelected[1];

        if (spoiler_id >= 0)
        {
            Debug.Log("Buy spoiler: " + spoiler_id);
            GarageController.main.SetCustomSpoiler(spoiler_id);
            PlayerPrefs.SetInt(GarageController.main.CarName + "_spoiler_" + spoiler_id, 1);
        }


        int exhaust_id = TabSelected[2];

        if (exhaust_id >= 0)
        {
            Debug.Log("Buy exhaust: " + exhaust_id);
            GarageController.main.SetCustomExhaust(exhaust_id);
            PlayerPrefs.SetInt(GarageController.main.CarName + "_exhaust_" + exhaust_id, 1);
        }


        // The totals are taken before the cost arrays are zeroed, so money_sum, gems_sum and
        // energy_sum still hold the amounts SpendPoints deducts.
        CalculateCost();

        MoneyCosts = MoneyCosts.Select(val => 0).ToArray();
        GemsCosts = GemsCosts.Select(val => 0).ToArray();
        EnergyCosts = EnergyCosts.Select(val => 0).ToArray();


        GameManager.main.SpendPoints(money_sum, gems_sum, energy_sum, true);
        // This second pass runs after zeroing, so the totals become zero and the labels and buy
        // button refresh. UpdateLists then redraws the items, with owned ones shown without
        // prices.
        CalculateCost();

        UpdateLists();

        GameManager.main.LogEvent("event_tuning_buy");

    }


}
