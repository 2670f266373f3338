/// <summary>
/// Two screen orientation values: Portrait is 0 and LandScape is 1.
/// </summary>
public enum UniWebViewOrientation
{
    Portrait,
    LandScape,
}
