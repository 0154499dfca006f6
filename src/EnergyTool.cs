/*
 * Keeps play time and a wall-clock energy timer in PlayerPrefs. FixedUpdate adds to play time and,
 * every checkTime seconds (the first time after 5), runs Check and may open the rate window. Every
 * 240 s it saves play time in minutes, the rate target and the game's points. Check compares the
 * stored timestamp with now, grants energy for each whole period of periodSizeSeconds that has
 * passed and then stamps the current time; with no stamp it only writes one.
 */
using UnityEngine;
using System;

public class EnergyTool : MonoBehaviour
{
    public static EnergyTool main = null;

    public float checkTime = 10;
    private float checkTimer = 5;

    protected float periodSizeSeconds = 1800;

    public float gameTime = 0;
    private float gameTimeSave = 240;

    public float targetRate = 1800;
    private bool rateShowed = false;

    public void Awake()
    {
        main = this;
    }

    public void Start()
    {
        // Play time is stored in minutes but kept here in seconds.
        gameTime = PlayerPrefs.GetFloat("gametime", 0) * 60;
        targetRate = PlayerPrefs.GetFloat("ratetime", 30 * 60);

    }

    public void FixedUpdate()
    {
        gameTime += Time.fixedDeltaTime;

        checkTimer -= Time.fixedDeltaTime;
        gameTimeSave -= Time.fixedDeltaTime;

        if (checkTimer < 0)
        {
            checkTimer = checkTime;

            Check();

            // The rate prompt shows only in the main menu, outside a game, when signed in, at most
            // once per run, and after play time passes targetRate.
            if(GameManager.main.menuMode == MenuState.Main && gameTime > targetRate && !rateShowed && !GameManager.main.inGame && GameManager.main.isAuth)
                ShowRate();
        }

        if(gameTimeSave < 0)
        {
            gameTimeSave = 240;
            PlayerPrefs.SetFloat("gametime", gameTime / 60);
            PlayerPrefs.SetFloat("ratetime", targetRate);
            GameManager.main.SavePoints();
            PlayerPrefs.Save(); //Сохраняем данные
        }
    }

    public void Check() //Проверка
    {
        string tStr = PlayerPrefs.GetString("energy_timer", string.Empty);

        if (tStr != string.Empty)
        {
            DateTime oldDate;
            if (DateTime.TryParse(tStr, out oldDate))
            {
                DateTime nDate = DateTime.Now;
                TimeSpan span = nDate.Subtract(oldDate);
                double timeDiff = span.TotalSeconds;

                if (timeDiff > periodSizeSeconds) //Если прошло больше времени
                {
                    // Example: 4000 s since the stamp with 1800 s periods gives 2 periods. The
                    // stamp is then reset to now, so the leftover 400 s is not carried forward.
                    MakePeriods((int)(timeDiff / periodSizeSeconds), periodSizeSeconds);
                    SaveCheck();
                }
            }
        }
        else
        {
            FirstOpen();
            SaveCheck();
        }
    }

    public void SaveCheck()
    {
        DateTime date = DateTime.Now;

        string timestr = date.ToString("yyyy-MM-dd HH:mm:ss");
        PlayerPrefs.SetString("energy_timer", timestr);
        PlayerPrefs.Save();
    }

    public void FirstOpen()
    {

    }

    public void MakePeriods(int count, float timeDiff)
    {
        // Periods are capped at 50 before being scaled by the settings' energy return.
        int countEnergy = count > 50 ? 50 : count;
        
        countEnergy *= SettingsController.main.GetEnergyReturn();

        GameManager.main.AddEnergy(countEnergy, timeDiff);
    }

    public void ShowRate()
    {
        rateShowed = true;
        // Pushes the next prompt out by two more hours of play time.
        targetRate += 2 * 60 * 60;
        SoundsUI.main.PlayNotify();
        GameManager.main.RateWindowOpen();
    }
}
