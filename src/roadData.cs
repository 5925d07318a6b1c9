/// <summary>
/// One level's road (Resources/roadData.json): the grid groups Block1..Block30 in order (0 = empty),
/// the scene colour and the diamonds a win pays. MapCreater reads the blocks as properties.
/// </summary>
public class roadData
{
    public int id { get; set; }
    public int Block1 { get; set; }
    public int Block2 { get; set; }
    public int Block3 { get; set; }
    public int Block4 { get; set; }
    public int Block5 { get; set; }
    public int Block6 { get; set; }
    public int Block7 { get; set; }
    public int Block8 { get; set; }
    public int Block9 { get; set; }
    public int Block10 { get; set; }
    public int Block11 { get; set; }
    public int Block12 { get; set; }
    public int Block13 { get; set; }
    public int Block14 { get; set; }
    public int Block15 { get; set; }
    public int Block16 { get; set; }
    public int Block17 { get; set; }
    public int Block18 { get; set; }
    public int Block19 { get; set; }
    public int Block20 { get; set; }
    public int Block21 { get; set; }
    public int Block22 { get; set; }
    public int Block23 { get; set; }
    public int Block24 { get; set; }
    public int Block25 { get; set; }
    public int Block26 { get; set; }
    public int Block27 { get; set; }
    public int Block28 { get; set; }
    public int Block29 { get; set; }
    public int Block30 { get; set; }
    public int sceneColor { get; set; }
    public int diamonds { get; set; }
}
