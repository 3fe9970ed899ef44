/// <summary>
/// Translates numeric sign-in result codes into localized message text, reached through one lazily
/// created shared instance. Callers pass the raw uint state. GetErrorInfo reinterprets it as a
/// SIGNIN_CODE and returns the text for the matching localization key. The panel's ErrorInfoShow
/// wraps that text for display.
/// </summary>
public class ConnectTips
{
    private static ConnectTips m_Instance;

    public static ConnectTips Instance
    {
        get
        {
            // The object is created on the first read of Instance, and every later read returns
            // that same object.
            if (m_Instance == null)
            {
                m_Instance = new ConnectTips();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// The cast does not validate state, so a value with no matching case below, such as a code
    /// outside the listed members, falls through to the fallback text instead of throwing.
    /// </summary>
    public string GetErrorInfo(uint state)
    {
        switch ((SIGNIN_CODE)state)
        {
            // The success code also maps to a message, so a tip can be shown for a successful
            // result too.
            case SIGNIN_CODE.HANDLE_SUCCESSFUL:
                return Localization.Get("k2023");
            // Each case returns at once. The wording shown to the user comes from Localization.Get
            // for that key, not from this class.
            case SIGNIN_CODE.UNDEFINED_ERROR:
                return Localization.Get("k2024");
            case SIGNIN_CODE.ACCOUNT_fORM_ERROR:
                return Localization.Get("k2025");
            case SIGNIN_CODE.ACCOUNT_LEN_ERROR:
                return Localization.Get("k2026");
            case SIGNIN_CODE.PASSWORD_FORM_ERROR:
                return Localization.Get("k2027");
            case SIGNIN_CODE.PASSWORD_LEN_ERROR:
                return Localization.Get("k2028");
            case SIGNIN_CODE.ACCOUNT_IS_REQISTERED:
                return Localization.Get("k2029");
            case SIGNIN_CODE.ACCOUNT_NOT_REQISTERED:
                return Localization.Get("k2030");
            case SIGNIN_CODE.ACCOUNT_IS_SIGNIN:
                return Localization.Get("k2031");
            case SIGNIN_CODE.ACCOUNT_NOT_SIGNIN:
                return Localization.Get("k2032");
            case SIGNIN_CODE.SERVER_FILLED_UP:
                return Localization.Get("k2033");
            case SIGNIN_CODE.NOT_REQ_OR_NOT_ACT_OR_PWD_ERROR:
                return Localization.Get("k2034");
            case SIGNIN_CODE.NOT_REQ_OR_IS_ACT_OR_IN_CD:
                return Localization.Get("k2037");
            case SIGNIN_CODE.ACTIVATE_CODE_LEN_ERROR:
                return Localization.Get("k2038");
            case SIGNIN_CODE.ACC_ERROR_OR_ACTC_ERROR_OR_ISACT:
                return Localization.Get("k2039");
            case SIGNIN_CODE.NOT_REQ_OR_IN_CD:
                return Localization.Get("k2041");
            case SIGNIN_CODE.CAPTCHA_CODE_LEN_ERROR:
                return Localization.Get("k2098");
            case SIGNIN_CODE.NOT_REQ_OR_CAPTCHA_ERROR_OR_IN_CD:
                return Localization.Get("k2099");
            case SIGNIN_CODE.USER_NOT_EXIST:
                return Localization.Get("k2100");
            case SIGNIN_CODE.ACC_SAVE_NO_DATA:
                return Localization.Get("k2101");
            case SIGNIN_CODE.ACC_SAVE_IN_CD:
                return Localization.Get("k2102");
            case SIGNIN_CODE.USER_NOT_ASSISTPKM:
                return Localization.Get("k2121");
            case SIGNIN_CODE.QUICK_REDO:
                return Localization.Get("k2122");
            case SIGNIN_CODE.USER_NOT_ONLINE:
                return Localization.Get("k2123");
            case SIGNIN_CODE.CHANGELINE_FAILURE:
                return Localization.Get("k2124");
        }
        // This fallback for unmapped codes is returned as it is, without localization.
        return "???";
    }
}
