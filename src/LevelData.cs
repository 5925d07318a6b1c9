/// <summary>
/// One row of the user level table "LevelData": the exp needed for the next level and the
/// reward paid when this level is completed.
/// </summary>
public class LevelData
{
    public int user_level;
    public int levelup_exp;
    public int reward_plane;
    public decimal reward_coin;
    public int reward_diamond;

    public LevelData(int userLevel, int levelupExp, int rewardPlane, decimal rewardCoin, int rewardDiamond)
    {
        user_level = userLevel;
        levelup_exp = levelupExp;
        reward_plane = rewardPlane;
        reward_coin = rewardCoin;
        reward_diamond = rewardDiamond;
    }
}
