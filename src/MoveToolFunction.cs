/// <summary>
/// A choice between sine and cosine for a movement tool's function.
/// </summary>
public enum MoveToolFunction
{
    Sin,
    Cos
}
