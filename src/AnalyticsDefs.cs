/// <summary>
/// Analytics enumerations for A/B variant, deploy mode, platform, ad timing, scene result, screen
/// and pop-up action.
/// </summary>
public enum ABType
{
    A,
    B
}

public enum DeployMode
{
    DEVELOPMENT,
    PRODUCTION,
    TEST
}

public enum Device
{
    IOS,
    ANDROID
};
public enum AdsMode
{
    ON_TIME,
    ON_EVENTS,
    /// <summary>
    /// ALWAYS shares value 0 with ON_TIME, so the two cannot be told apart.
    /// </summary>
    ALWAYS = ON_TIME
}

public enum AnalyticsEndSceneResultType
{
    NONE,
    ABANDON,
    COMPLETE
}

public enum AnalyticsScreen
{
    NONE,
    SHOP,
    RATE,
    CHECKLIST
}

public enum AnalyticsSpecialPopUpAction
{
    VIEW,
    IGNORE,
    CLICK
}
