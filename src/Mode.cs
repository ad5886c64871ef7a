/// <summary>
/// Where the activation page was opened from, so it knows where to go back.
/// </summary>
public enum Mode
{
    fromhome,
    fromar
}
