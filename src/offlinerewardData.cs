/// <summary>
/// Offline reward row (Resources/offlinerewardData.json): minutes away from min_time up to
/// max_time pay revenue_multiple times the output.
/// </summary>
public class offlinerewardData
{
    public int id { get; set; }
    public int min_time { get; set; }
    public int max_time { get; set; }
    public double revenue_multiple { get; set; }
}
