/*
 * Shows a list of texts one at a time in a bubble that follows a role every frame. Open stores the
 * lines and the end callback, points the bubble's click at Next and shows the first line. Each
 * click moves to the next line. After the last line the bubble hides and the callback runs once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Speech bubbles over a role: one text at a time, a click shows the next; after the last,
/// onEnd runs.
/// </summary>
public class UIBubbing : MonoBehaviour
{
    [SerializeField] private GameObject bubble;
    [SerializeField] private UILabel labText;

    private RoleBase role;
    private List<string> texts;
    private int index;
    private Action onEnd;

    public void Open(RoleBase speaker, List<string> lines, Action end)
    {
        role = speaker;
        // lines must hold at least one text, because ShowLine reads the first one at once.
        texts = lines;
        onEnd = end;
        index = 0;
        // Assigning rather than adding replaces any earlier handler, so an Open called twice still
        // moves one line per click.
        UIEventListener.Get(bubble).onClick = go => Next();
        ShowLine();
    }

    void Update()
    {
        if (role != null)
        {
            transform.position = role.transform.position;
        }
    }

    private void ShowLine()
    {
        bubble.SetActive(true);
        labText.text = texts[index];
    }

    private void Next()
    {
        index++;
        if (texts != null && index < texts.Count)
        {
            ShowLine();
            return;
        }
        bubble.SetActive(false);
        Action end = onEnd;
        // Clearing before the call means a callback that calls Open again keeps its new end
        // action, and a later Next runs nothing twice.
        onEnd = null;
        if (end != null)
        {
            end();
        }
    }
}
