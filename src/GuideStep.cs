/// <summary>
/// Values of CarGameController.isGuide (saved as "IsGuide"). 0 is a new player.
/// </summary>
public static class GuideStep
{
    public const int guide_drive_step5 = 5;   //驾驶引导完成
    public const int guide_buy_end = 6;       //购买引导(GuidePanelB)完成
}
