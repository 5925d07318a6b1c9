/// <summary>
/// Race weather; CarChallengeControl casts 1..4 to it.
/// </summary>
public enum WeatherType
{
    normal,
    night,
    rain,
    snow,
    wind,
}
