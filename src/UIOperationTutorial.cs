using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The operation tutorial of a new game: its pages, explaining the controls, are turned with
/// btnNext; after the last one the panel closes and the callback runs.
/// </summary>
public class UIOperationTutorial : UISingleton<UIOperationTutorial>
{
    public List<GameObject> pages = new List<GameObject>();
    public GameObject btnNext;

    /// <summary>The page shown, -1 before Begin.</summary>
    public int pageIndex { get; private set; } = -1;

    Action finishCB;

    void Awake()
    {
        _instance = this;
        UIEventListener.Get(btnNext).onClick = go => Next();
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void Begin(Action fl)
    {
        finishCB = fl;
        pageIndex = -1;
        Next();
    }

    /// <summary>Shows the next page, or ends the tutorial after the last.</summary>
    public void Next()
    {
        pageIndex++;
        for (int i = 0; i < pages.Count; i++)
            pages[i].SetActive(i == pageIndex);
        if (pageIndex < pages.Count)
            return;
        Action cb = finishCB;
        finishCB = null;
        GameUIControl.Instance.DeletePanel(gameObject);
        if (cb != null)
            cb();
    }
}
