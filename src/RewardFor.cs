public enum RewardFor
{
    /// <summary>
    /// None is 0, so an unset value means no reward is pending.
    /// </summary>
    None,
    Reward2x,
    RewardTryCar,
    RewardEnergy1
}
