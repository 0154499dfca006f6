/// <summary>
/// Holds string constants naming twenty achievements and eight events, with achievement_ or event_
/// prefixes marking which kind each one is. Because they are const, each value is copied into every
/// compiled call site, so changing one requires rebuilding the code that refers to it, not just
/// this class. The static class has no state and cannot be instantiated, so callers read the
/// constants as GPGSIds members. Nothing here validates the values or ties one constant to another.
/// </summary>
public static class GPGSIds
{
    public const string achievement_purga = "YOUR_ACHIEVEMENT_PURGA_ID";
    public const string event_finish_race = "YOUR_EVENT_FINISH_RACE_ID";
    public const string achievement_ving_2004 = "YOUR_ACHIEVEMENT_VING_2004_ID";
    public const string achievement_hyper = "YOUR_ACHIEVEMENT_HYPER_ID";
    public const string achievement_at_zero = "YOUR_ACHIEVEMENT_AT_ZERO_ID";
    public const string event_open_tuning = "YOUR_EVENT_OPEN_TUNING_ID";
    public const string achievement_2x = "YOUR_ACHIEVEMENT_2X_ID";
    public const string achievement_pittiny = "YOUR_ACHIEVEMENT_PITTINY_ID";
    public const string achievement_finish = "YOUR_ACHIEVEMENT_FINISH_ID";
    public const string event_reward_2x = "YOUR_EVENT_REWARD_2X_ID";
    public const string achievement_fusro_700 = "YOUR_ACHIEVEMENT_FUSRO_700_ID";
    public const string achievement_drifting = "YOUR_ACHIEVEMENT_DRIFTING_ID";
    public const string achievement_drifting_master = "YOUR_ACHIEVEMENT_DRIFTING_MASTER_ID";
    public const string achievement_gcard_master = "YOUR_ACHIEVEMENT_GCARD_MASTER_ID";
    public const string achievement_git_exo = "YOUR_ACHIEVEMENT_GIT_EXO_ID";
    public const string achievement_esla_4k = "YOUR_ACHIEVEMENT_ESLA_4K_ID";
    public const string event_respawn = "YOUR_EVENT_RESPAWN_ID";
    public const string achievement_energy_master = "YOUR_ACHIEVEMENT_ENERGY_MASTER_ID";
    public const string event_open_shop = "YOUR_EVENT_OPEN_SHOP_ID";
    public const string achievement_ving = "YOUR_ACHIEVEMENT_VING_ID";
    public const string event_restart_race = "YOUR_EVENT_RESTART_RACE_ID";
    public const string achievement_start = "YOUR_ACHIEVEMENT_START_ID";
    public const string event_reward_1e = "YOUR_EVENT_REWARD_1E_ID";
    public const string achievement_like_a_bird = "YOUR_ACHIEVEMENT_LIKE_A_BIRD_ID";
    public const string achievement_plus_one = "YOUR_ACHIEVEMENT_PLUS_ONE_ID";
    public const string achievement_new_garage = "YOUR_ACHIEVEMENT_NEW_GARAGE_ID";
    public const string achievement_double_danger = "YOUR_ACHIEVEMENT_DOUBLE_DANGER_ID";
    public const string event_start_race = "YOUR_EVENT_START_RACE_ID";
}
