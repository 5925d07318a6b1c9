/// <summary>
/// The panels UIManager serves; each is a child of "Canvas" named like its value.
/// </summary>
public enum PanelType
{
    AirBagPanel,
    BuyClgTimesPanel,
    ClgResultPanel,
    CompletePanel,
    CurrencyPanel,
    FastSpeedPanel,
    GamePanel,
    LotteryPanel,
    MainPanel,
    NewCarPanel,
    OfflineRewardPanel,
    SelectCarPanel,
    SettingPanel,
    ShopPanel,
    SuperAirPanel,
    TaskPanel,
    TimePropPanel,
    UpSpeedPanel,
    UpgradeCarPanel,
}
