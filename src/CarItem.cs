/// <summary>
/// One row of the car table "che" (made by SlotManager.ParseItemTxt). Only the values the game
/// uses are kept.
/// </summary>
public class CarItem
{
    public int ID;
    public string SpritePath;       //图标
    public string car_path;         //赛车模型
    public int bonusCar_level;      //金币不足时赠送的车
    public decimal OutputGold_second;   //每秒产出
    public decimal Sell_Gold;       //出售价格
    public int Merge_Exp;           //合成经验
    public double price;            //购买基础价格

    public CarItem(int id, string spritePath, float price, float sellGold, float col19, float col20, string carPath, string desc,
        decimal outputGold, int modelId, string col35, int mergeExp, int bonusCarLevel, string name, int col21, int col22)
    {
        ID = id;
        SpritePath = spritePath;
        this.price = price;
        Sell_Gold = (decimal)sellGold;
        car_path = carPath;
        OutputGold_second = outputGold;
        Merge_Exp = mergeExp;
        bonusCar_level = bonusCarLevel;
    }
}
