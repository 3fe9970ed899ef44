/// <summary>
/// Maps each AbnormalState value to three independent strings: a visual effect name, a display name
/// looked up through Localization, and an icon name. The methods share no state and can be called
/// in any order.
/// </summary>
public static class AbnormalStateUtils
{
    public static string GetFxName(AbnormalState abn)
    {
        switch (abn)
        {
            case AbnormalState.Poisoning:
                return "abfxpoisoning";
            case AbnormalState.Burn:
                return "abfxburn";
            case AbnormalState.Palsy:
                return "abfxpalsy";
            case AbnormalState.Sleep:
                return "abfxsleep";
            case AbnormalState.Frozen:
                return "abfxfrozen";
            case AbnormalState.Chaos:
                return "abfxchaos";
            case AbnormalState.Afraid:
                return "abfxafraid";
        }
        // Any value without a case, None included, yields an empty string rather than an error.
        return string.Empty;
    }

    public static string GetName(AbnormalState abn)
    {
        switch (abn)
        {
            // None is the only state with a display name but no effect or icon name.
            case AbnormalState.None:
                return Localization.Get("k5130");
            case AbnormalState.Poisoning:
                return Localization.Get("k130010");
            case AbnormalState.Burn:
                return Localization.Get("k130011");
            case AbnormalState.Palsy:
                return Localization.Get("k130012");
            case AbnormalState.Sleep:
                return Localization.Get("k130013");
            case AbnormalState.Frozen:
                return Localization.Get("k130014");
            case AbnormalState.Chaos:
                return Localization.Get("k130015");
            case AbnormalState.Afraid:
                return Localization.Get("k130016");
        }
        // Unlisted values return empty without calling Localization.
        return string.Empty;
    }

    /// <summary>
    /// Only five states have icons; Chaos, Afraid and None fall through to an empty string.
    /// </summary>
    public static string GetIconName(AbnormalState abn)
    {
        switch (abn)
        {
            case AbnormalState.Palsy:
                return "1 mabi";
            case AbnormalState.Poisoning:
                return "1 zhongdu";
            case AbnormalState.Sleep:
                return "1 shuimian";
            case AbnormalState.Frozen:
                return "1 bingdong";
            case AbnormalState.Burn:
                return "1 shaoshang";
        }
        return string.Empty;
    }
}
