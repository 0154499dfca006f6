/*
 * Runs a checkpoint race over an ordered array of RaceTrigger checkpoints, showing only the one
 * the player must hit next; each hit advances the index, counts laps and eventually ends the race.
 * FixedUpdate times the run, turns lap, checkpoint and distance into PositionScore, samples the
 * car's path and scores drifts. With bots, recorded paths for the current map are replayed by
 * RecordCar instances and ranked against the player's score. Without bots, the finish time is
 * graded against TargetTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class RaceController : MonoBehaviour
{
    public static RaceController main;

    public int Trigger;
    public int LastTrigger;

    /// <summary>
    /// Checkpoints in driving order; Start makes each array index the checkpoint's id, and index 0
    /// doubles as the start/finish line.
    /// </summary>
    public RaceTrigger[]
        Triggers;
        
    /// <summary>
    /// Progress value compared with bot scores: (Lap − 1) × Triggers.Length × 10, plus Trigger ×
    /// 10, plus a closeness fraction of at most 1.
    /// </summary>
    public float PositionScore;

    Animator uiLap;
    Text uiLapLabel;
    Text uiLapPosText;

    Text uiPosFinished;
    Animator uiLapPos;
    Animator uiFinished;

    protected float LapTime = 0f;
    protected float RaceTime = 0f;
    protected float BestLap = 0f;

    /// <summary>
    /// 1-based lap; it becomes Laps + 1 once the final lap's last checkpoint is passed, which is
    /// what triggers the finish.
    /// </summary>
    public int Lap = 1;
    public int Laps = 2;
    /// <summary>
    /// Target finish in seconds; it grades races without bots and sets the timer colours.
    /// </summary>
    public float TargetTime = 140f;

    /// <summary>
    /// Stays 0 unless LoadBots finds records, in which case UpdateMini recomputes it from scores; 0
    /// makes OnRaceEnd grade by time instead of place.
    /// </summary>
    protected int Position = 0;
    public int Players = 0;

    Text uiMiniPos;
    Text uiMiniLap;

    ApplyImageShaderTool camShader;

    /// <summary>
    /// Countdown to the next path sample; topping it up by PathPeriod instead of resetting it keeps
    /// an average 0.25 s cadence.
    /// </summary>
    float MovementPathUpdate = 0.0f;
    public List<PathPoint> MovementPath;

    public static float PathPeriod = 0.25f;

    List<RecordCar> Bots;

    public bool BotsEnabled = false;

    public Animator Drifting;
    public Text DriftingValue;

    bool drift_show = false;

    float drift_score = 0f;
    float drift_showing = 0f;

    float updater = 0f;

    public float GetRaceTime => RaceTime;

    void Awake()
    {
        main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        MovementPath = new List<PathPoint>();
        Bots = new List<RecordCar>();

        for (int i = 0; i < Triggers.Length; i++)
        {
            Triggers[i].id = i;
            Triggers[i].raceController = this;
            Triggers[i].SetVisible(false);
        }

        Triggers[0].SetVisible(true);
        camShader = FindObjectOfType<ApplyImageShaderTool>();
        Trigger = 0;
        LastTrigger = 0;
        LapTime = 0f;
        RaceTime = 0f;
        BestLap = 0f;

        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelStart);

        // Each lookup is by scene object name, so every name must exist in the scene or Start
        // throws.
        uiLap = GameObject.Find("window_lap").GetComponent<Animator>();
        uiLapPos = GameObject.Find("ui_lap_pos").GetComponent<Animator>();
        uiLapPosText = uiLapPos.GetComponent<Text>();
        uiLapLabel = GameObject.Find("ui_label_lap").GetComponent<Text>();
        uiPosFinished = GameObject.Find("ui_pos_finished").GetComponent<Text>();
        uiFinished = GameObject.Find("window_finished").GetComponent<Animator>();
        uiMiniLap = GameObject.Find("ui_mini_lap").GetComponent<Text>();
        uiMiniPos = GameObject.Find("ui_mini_pos").GetComponent<Text>();

        uiLapPosText.text = string.Empty;

        Drifting = GameObject.Find("window_drift").GetComponent<Animator>();
        DriftingValue = GameObject.Find("ui_drift_value").GetComponent<Text>();

        drift_score = 0f;

        DriftingValue.text = string.Empty;

        // Bots load before UpdateMini so Position and Players are already set for the first
        // minimap text.
        if(BotsEnabled) LoadBots();

        UpdateMini();
    }

    /// <summary>
    /// Returns checkpoints, lap and timers to the start state; with bots it also destroys the
    /// replay cars, clears the path and loads a new random set.
    /// </summary>
    public void RestartRace()
    {
        for (int i = 0; i < Triggers.Length; i++)
        {
            Triggers[i].id = i;
            Triggers[i].raceController = this;
            Triggers[i].SetVisible(false);
        }

        Triggers[0].SetVisible(true);
        Trigger = 0;
        LastTrigger = 0;
        LapTime = 0f;
        RaceTime = 0f;
        BestLap = 0f;
        Lap = 1;

        if (BotsEnabled)
        {
            foreach (RecordCar r in Bots)
            {
                Destroy(r.gameObject);
            }
            Bots.Clear();
            MovementPath.Clear();

            LoadBots();
        }
    }

    /// <summary>
    /// Called by a checkpoint when hit: hides it, shows the next one, and on wrapping from the last
    /// back to 0 counts a lap. Example with 5 checkpoints and Laps = 2: hitting 4 makes Lap 2,
    /// hitting 0 runs OnLapChange, and later hitting 4 makes Lap 3 and hitting 0 ends the race.
    /// </summary>
    public void OnTrigger(RaceTrigger trigger)
    {
        int current = trigger.id;
        int next = trigger.id + 1;

        if(next > Triggers.Length - 1)
        {
            Lap++;
            next = 0;
        }

        Triggers[current].SetVisible(false);
        Triggers[next].SetVisible(true);

        LastTrigger = Trigger;
        Trigger = next;

        Firebase.Analytics.FirebaseAnalytics.LogEvent("trigger_race_point"); 

        if (camShader)
        {
            camShader.EffectSpeed = 1f;
        }

        UpdateMini();

        // Lap handling happens at the start line; with one lap the wrap already pushes Lap past
        // Laps, so the race ends at the last checkpoint.
        if (trigger.id == 0 || (Laps == 1 && Lap > Laps))
        {
            OnLapChange();
        } else
        {

        }

        SoundController.main.Play("hit_drum3");

        CarController.main.SetRespawn(trigger.transform);
    }

    /// <summary>
    /// Ends the race once Lap is past Laps; otherwise the lap-1 call is the real start and zeroes
    /// RaceTime, while later calls put the finished lap into BestLap and the label.
    /// </summary>
    public void OnLapChange()
    {
        if(Lap > Laps)
        {
            SoundController.main.Play("air_horn");
            OnRaceEnd(Position, RaceTime);
            Lap = 1;
            LapTime = 0f;
            RaceTime = 0f;
        } else
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("trigger_race_lap");

            if (Lap > 1)
            {
                // The first finished lap seeds BestLap, because its initial 0 would always win the
                // Min.
                if(Lap == 2)
                {
                    BestLap = LapTime;
                }
                else
                {
                    BestLap = Mathf.Min(LapTime, BestLap);
                }
                
                uiLapLabel.text = LangController.main.Get("game_lap", "Lap") + " " + Lap + "/" + Laps + System.Environment.NewLine + "<size=10>" + LangController.main.Get("game_lap", "Lap") + ": " + FormatTime(LapTime) + " / " + LangController.main.Get("game_best_time", "Best") + ": " + FormatTime(BestLap) + "</size>";
            }
            else
            {
                uiLapLabel.text = LangController.main.Get("game_lap", "Lap") + " " + Lap + "/" + Laps;

                if (GameManager.main.isAuth)
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LAP_1", null);
                }
            }
             

            if (Lap == 1)
            {
                RaceTime = 0f;
            }

            LapTime = 0f;

            uiLap.SetTrigger("show");
            uiLapPos.SetTrigger("changed");
        }

        UpdateMini();
    }

    /// <summary>
    /// Place is 1 plus the number of bots with a higher score; PositionScore 80.8 against bots at
    /// 95, 60 and 81 gives 3. Without bots the slot shows the target time, and texts freeze once
    /// Lap passes Laps.
    /// </summary>
    public void UpdateMini()
    {
        if (Position > 0 && Players > 0)
        {
            int newpos = 1;

            foreach (var bot in Bots)
            {
                if (PositionScore < bot.GetScore())
                {
                    newpos++;
                }
            }

            Position = newpos;
        }

        if(Lap <= Laps)
        {
            uiMiniLap.text = Lap + "/" + Laps;

            if (Position > 0)
            {
                uiMiniPos.text = Position.ToString() + "/" + Players;
            }
            else
            {
                uiMiniPos.text = FormatTime(TargetTime);
            }
        }

        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// pos &gt; 0 reports the place. Otherwise time is graded: under TargetTime gives 3, under it
    /// plus 30 s gives 2, under it plus 60 s gives 1, else 0. With 140: 150 s gives 2, 195 s gives
    /// 1. Grade 0 passes 1 as minutes instead of TargetTime / 60.
    /// </summary>
    public void OnRaceEnd(int pos, float timer)
    {
        string timer_str = FormatTime(timer);

        int target = 0;
        float targetm = TargetTime / 60f;

        if (pos > 0)
        {
            timer_str = pos + " #";
        } else
        {
            if(timer < TargetTime + 60f)
            {
                target = 1;
            }

            if (timer < TargetTime + 30f)
            {
                target = 2;
            }

            if (timer < TargetTime)
            {
                target = 3;
            }
            
            timer_str = FormatTime(timer) + " / " + FormatTime(TargetTime);
        }

        if(GameManager.main != null)
        {
            GameManager.main.is_game_winner = pos == 1 || target == 3;

            if(target < 1)
            {
                targetm = 1f;
            }

            GameManager.main.Finished(timer_str, target, targetm);

            // Both outcomes save the path; ranked races pass −1 as grade and succeed only in first
            // place.
            if (pos <= 0)
            {
                SavePath();
                MapsController.main.MapComplete(target > 0, target, timer_str, timer);
            }
            else
            {
                SavePath();
                MapsController.main.MapComplete(pos == 1, -1, timer_str, timer);
            }
        }

        if (GameManager.main.isAuth)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LAP_2", null);
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelEnd);

        UpdateMini();
    }

    public void FixedUpdate()
    {
        float dist_tc = Vector3.Distance(CarController.main.transform.position, Triggers[Trigger].transform.position);
        // Closeness is 1 on the checkpoint and 0 at 1000 units. Example: 5 checkpoints, lap 2,
        // next checkpoint 3 at 200 units gives 50 + 30 + 0.8 = 80.8.
        float tc_frac = 1f - (dist_tc / 1000f);

        updater -= Time.fixedDeltaTime;

        LapTime += Time.fixedDeltaTime;
        RaceTime += Time.fixedDeltaTime;
        PositionScore = (((Lap - 1) * Triggers.Length) * 10) + (Trigger * 10) + tc_frac;

        if (updater < 0f)
        {
            string col = string.Empty;
            
            // Colour marks how far past TargetTime the run is: up to 30 s, 30 to 60 s, or beyond;
            // at or under the target the timer stays plain.
            if(RaceTime > TargetTime && RaceTime < TargetTime + 30f)
            {
                col = "#FB0";
            }

            if (RaceTime >= TargetTime + 30f && RaceTime < TargetTime + 60f)
            {
                col = "#E80";
            }

            if (RaceTime >= TargetTime + 60f)
            {
                col = "#E00";
            }

            updater = 0.2f;

            if(col == string.Empty)
            {
                uiLapPosText.text = "<size=7>" + FormatTime(RaceTime) + "</size>" + System.Environment.NewLine;
            } else
            {
                uiLapPosText.text = "<size=7><color=" + col + ">" + FormatTime(RaceTime) + "</color></size>" + System.Environment.NewLine;
            }

            

            UpdateMini();
        }

        if(MovementPathUpdate <= 0f)
        {
            // Each sample stores pose, engine pitch, velocity and score; SavePath writes this list
            // and replay cars follow such lists.
            PathPoint point;
            point.position = CarController.main.transform.position;
            point.rotation = CarController.main.transform.rotation;
            point.enginePitch = CarController.main.EngineSound.pitch;
            point.score = PositionScore;
            point.velocity = CarController.main.Velocity;
            MovementPath.Add(point);
            MovementPathUpdate += PathPeriod;
        }

        MovementPathUpdate -= Time.fixedDeltaTime;

        if (drift_show) drift_showing += Time.fixedDeltaTime;
        else drift_showing = 0f;

        // Drift builds on the ground while DriftVector exceeds 0.2, at 5 × DriftVector per second;
        // the window opens only once the score already exceeds 1 and shows it ×10, floored.
        if(CarController.main.DriftVector > 0.2f && CarController.main.inGround)
        {
            if (!drift_show && drift_score > 1f)
            {
                Drifting.SetTrigger("show");
                GameManager.main.LogEvent("event_race_drift_start");
                drift_show = true;
            }

            drift_score += Time.fixedDeltaTime * 5f * CarController.main.DriftVector;

            if(drift_show)DriftingValue.text = Mathf.Floor(drift_score * 10f).ToString();
        } else
        {
            // The window closes only after being up over 5 s, so short breaks keep adding to one
            // score; the score resets only here, so drifts that never opened the window carry
            // over.
            if (drift_show && drift_showing > 5f)
            {
                Drifting.SetTrigger("hide");
                drift_show = false;
                int score = (int)Mathf.Floor(drift_score * 10f);

                if (GameManager.main.isAuth)
                {
                    // Uses the displayed value: over 50 unlocks an achievement, over 10 adds the
                    // whole value as increment steps.
                    if (score > 50)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_RACE_DRIFTING", null);
                    }

                    if (score > 10)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(
                         "YOUR_ACHIEVEMENT_ID_RACE_DRIFTING_KM", score, null);
                    }
                    
                }

                if (score > 50)
                {
                    GameManager.main.LogEvent("event_race_drift_full");
                }

                Debug.Log("Drift ended: " + score);
                drift_score = 0f;
            }
        } 
    }

    public float Round3(float value)
    {
        return Mathf.Round(value * 1000) / 1000;
    }

    public string PadZero(string text)
    {
        if (text.Length == 2) return text;

        return "0" + text;
    }

    /// <summary>
    /// Formats seconds as mm:ss.fff after rounding to milliseconds; 75.5 gives 1 minute, 15 s and
    /// 500 ms, so 01:15.500.
    /// </summary>
    public string FormatTime(float time)
    {
        float rounded = Round3(time);

        int time_minutes = Mathf.FloorToInt(rounded) / 60;
        int time_seconds = Mathf.FloorToInt(rounded) - (time_minutes * 60);
        int time_millis = Mathf.FloorToInt(rounded * 1000) - (time_minutes * 60 * 1000) - (time_seconds * 1000);

        string ret =
            
            PadZero(time_minutes.ToString()) + ":" + 
            PadZero(time_seconds.ToString()) + "." + 
            time_millis.ToString("000");

        return ret;
    }

    public void OnDrawGizmos()
    {
        if(MovementPath.Count > 50)
        {
            for(int i = MovementPath.Count - 1; i > MovementPath.Count - 48; i--)
            {
                Gizmos.color = Color.cyan;
                PathPoint o1 = MovementPath[i];
                PathPoint o2 = MovementPath[i - 1];

                Gizmos.DrawLine(o1.position, o2.position);
            }
        }
    }

    /// <summary>
    /// Writes run time and path as JSON into the per-map Resources/records folder whose name
    /// LoadBots reads; tick counts keep file names distinct.
    /// </summary>
    public void SavePath()
    {
        TrackRecord record = ScriptableObject.CreateInstance<TrackRecord>();
        record.timer = RaceTime;
        record.paths = MovementPath.ToArray();

        string folder = System.IO.Path.Combine(Application.dataPath, "Resources", "records", "track" + MapsController.main.current_id);
        System.IO.Directory.CreateDirectory(folder);
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "record_" + System.DateTime.Now.Ticks + ".json"), JsonUtility.ToJson(record));
    }

    /// <summary>
    /// Draws distinct random indices until up to three records are picked; capping at the record
    /// count lets the loop end. Each pick becomes a RecordCar on that path. Players then counts
    /// bots plus the player, and Position starts in 1..Players because the int Random.Range
    /// excludes its upper bound.
    /// </summary>
    public void LoadBots()
    {
        TrackRecord[] paths = Resources.LoadAll<TrackRecord>("records/track" + MapsController.main.current_id);
        Debug.Log("LOAD RECORDS: " + paths.Length);

        GameObject RobotPrefab = Resources.Load<GameObject>("objects/RecCar");

        List<int> picked = new List<int>();

        int botCount = 3;
        if(botCount > paths.Length) botCount = paths.Length;

        int i = 0;

        while (i < botCount)
        {
            int r = Random.Range(0, paths.Length);
            if (!picked.Contains(r))
            {
                picked.Add(r);
                i++;
            }
        }

        foreach (var n in picked.Take(botCount))
        {
            GameObject r = Instantiate(RobotPrefab);
            RecordCar script = r.GetComponent<RecordCar>();
            script.path = paths[n].paths;
            script.Begin();
            Bots.Add(script);
        }

        if(botCount > 0)
        {
            Players = botCount + 1;
            Position = Random.Range(1, Players + 1);
        }
    }
}
