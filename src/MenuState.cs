/// <summary>
/// Three menu states: main, race selection, or hidden.
/// </summary>
public enum MenuState
{
    Main,
    RaceSelect,
    Hidden
}
