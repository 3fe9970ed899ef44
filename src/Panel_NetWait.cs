using UnityEngine;

public class Panel_NetWait : MonoBehaviour
{
    [SerializeField]
    private TweenRotation m_TweenRotation;
    [SerializeField]
    private GameObject m_NetWait;
    [SerializeField]
    private ErrorTipspanel m_ErrorTipspanel;

    private float m_StartTime;
    private bool m_bErrorShow;
    private string m_PanelStartName = "other";
    private RemoteCommunicationMar rmMar;
    /// <summary>
    /// Set in Awake. The latest instance to wake replaces any earlier one.
    /// </summary>
    public static Panel_NetWait Instance { get; private set; }
    void Awake()
    {
        Instance = this;
        rmMar = RemoteCommunicationMar.Instance;
    }

    /// <summary>
    /// The start's connection, from the boot scene: the spinner with the start's time-out, then the
    /// server's key and the socket (RemoteCommunicationMar sits before this panel in the scene).
    /// </summary>
    void Start()
    {
        StartRotate("start", ConnectToServer);
    }
	// Update is called once per frame
	void Update () {
        // The timeout is armed only when StartRotate was given "start".
        if (m_bErrorShow)
        {
            // After 10 seconds the error tip is shown once with a reconnect callback, and the
            // spinner stops.
            if (Time.time - m_StartTime > 10f)
            {
                m_StartTime = Time.time;
                m_bErrorShow = false;
                if (m_ErrorTipspanel != null)
                    m_ErrorTipspanel.ErrorInfoShow(Localization.Get("k2040"), delegate() { ConnectToServer(); });
                StopRotate();
            }
        }
	}

    /// <summary>
    /// panelName replaces the stored name on every call. Retries pass nothing, so they never arm the
    /// timeout.
    /// </summary>
    public void StartRotate(string panelName = "", System.Action action = null)
    {
        SetPanelName(panelName);
        if (m_PanelStartName != null && m_PanelStartName.Equals("start"))
        {
            m_bErrorShow = true;
        }
        m_StartTime = Time.time;
        if (!m_NetWait.activeSelf)
            m_NetWait.SetActive(true);
        if (!m_TweenRotation.gameObject.activeSelf)
        {
            m_TweenRotation.gameObject.SetActive(true);
        }
        m_TweenRotation.enabled = true;
        if(action != null)
        {
            action();
        }
    }

    public void StopRotate()
    {
        m_bErrorShow = false;
        m_StartTime = Time.time;
        if (m_NetWait != null)
        {
            m_NetWait.SetActive(false);
            m_TweenRotation.gameObject.SetActive(false);
            m_TweenRotation.enabled = false;
        }
    }

    private void ConnectToServer()
    {
        StartRotate();
        // On reply the spinner stops. State 0 reconnects; any other state shows its error with
        // another retry.
        rmMar.SendRequestFlag((uint state) =>
        {                  
            Instance.StopRotate();
            if (state == 0)
            {
                rmMar.ConnectToServer();
                m_PanelStartName = string.Empty;
            }
            else
                m_ErrorTipspanel.ErrorInfoShow(state, () => { ConnectToServer(); });
        });
    }

    private void SetPanelName(string panelName)
    {
        m_PanelStartName = panelName;
    }
}
