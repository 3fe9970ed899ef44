using System.Collections;
using UnityEngine;

/// <summary>
/// One floating tip: made hidden, it shows its text for a moment when activated, then runs
/// onFinish and removes itself.
/// </summary>
public class UITips_panel : MonoBehaviour
{
    public const float ShowTime = 1.5f;

    [SerializeField]
    private UILabel labContent;

    private EventDelegate onFinish;

    public void SetContent(string text, EventDelegate finish)
    {
        labContent.text = text;
        onFinish = finish;
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        StartCoroutine(ShowIn());
    }

    IEnumerator ShowIn()
    {
        yield return new WaitForSeconds(ShowTime);
        if (onFinish != null)
        {
            onFinish.Execute();
        }
        Destroy(gameObject);
    }
}
