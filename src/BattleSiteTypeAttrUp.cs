/*
 * Tracks the multipliers for a Light or dark field. The first SiteUp of a type raises its own
 * scale by 0.2, resets the other scale to 1 and sets HpReplyLevel to 1.5 or 0.5 times
 * skill_Up1296. siteKey keeps each type from being applied twice.
 */
using System.Collections.Generic;

public class BattleSiteTypeAttrUp
{
    public bool skill_1296 = false;

    public float LightScale = 1;
    public float HpReplyLevel = 1;
    public float DarkScale = 1;
    public float skill_Up1296 = 1;

    public Dictionary<int, bool> siteKey = new Dictionary<int, bool>();

    public void SiteUp(SitetypeEnum type)
    {
        switch (type)
        {
            case SitetypeEnum.Light:
                {
                    // Example: LightScale 1 becomes 1.2 on the first call, and later Light calls
                    // change nothing because the key stays in siteKey.
                    if (!siteKey.ContainsKey((int)SitetypeEnum.Light))
                    {
                        LightScale += 0.2f;
                        HpReplyLevel = 1.5f * skill_Up1296;
                        DarkScale = 1;
                        siteKey.Add((int)SitetypeEnum.Light, true);
                    }
                }
                break;
            case SitetypeEnum.dark:
                {
                    if (!siteKey.ContainsKey((int)SitetypeEnum.dark))
                    {
                        DarkScale += 0.2f;
                        HpReplyLevel = 0.5f * skill_Up1296;
                        LightScale = 1;
                        siteKey.Add((int)SitetypeEnum.dark, true);
                    }

                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets values only when exactly one type has been applied; with both keys present nothing
    /// changes. siteKey is left as it is, so neither type can be applied again.
    /// </summary>
    public void SiteEnd()
    {
        if (siteKey.Count == 1)
        {
            if (siteKey.ContainsKey((int)SitetypeEnum.dark))
            {
                HpReplyLevel = 1 * skill_Up1296;
                DarkScale = 1;
            }

            if (siteKey.ContainsKey((int)SitetypeEnum.Light))
            {
                HpReplyLevel = 1 * skill_Up1296;
                LightScale = 1;
            }
        }
    }
}
