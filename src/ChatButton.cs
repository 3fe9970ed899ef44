using UnityEngine;

/// <summary>
/// 聊天频道的标签按钮: shows its chosen look while its channel is selected.
/// </summary>
public class ChatButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ChooseBg;
    [SerializeField]
    private GameObject m_NormalBg;

    public bool isChoose { get; private set; }

    public void ButtonChoose(bool choose)
    {
        isChoose = choose;
        m_ChooseBg.SetActive(choose);
        m_NormalBg.SetActive(!choose);
    }
}
