/// <summary>
/// Directions a character can look: left-right, up or down.
/// </summary>
public enum LookDir
{
    LR,
    Up,
    Down
}
