using System;
using UnityEngine;

/// <summary>
/// The game's yes/no box (part of the UI root): Show puts up the text; OK hides it and runs
/// confirm, Cancel hides it and runs cancel; after either, always runs.
/// </summary>
public class UIConfirmationBox : UISingleton<UIConfirmationBox>
{
    [SerializeField] private GameObject root;
    [SerializeField] private UILabel labContent;
    [SerializeField] private GameObject btnOk;
    [SerializeField] private GameObject btnCancel;
    [SerializeField] private UILabel labOk;
    [SerializeField] private UILabel labCancel;
    private string okText;
    private string cancelText;

    private Action onConfirm;
    private Action onCancel;
    private Action onAlways;

    public bool showing { get { return root.activeSelf; } }

    void Awake()
    {
        _instance = this;
        root.SetActive(false);
        okText = labOk.text;
        cancelText = labCancel.text;
        UIEventListener.Get(btnOk).onClick = go => Answer(onConfirm);
        UIEventListener.Get(btnCancel).onClick = go => Answer(onCancel);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void Show(string text, Action confirm, Action cancel = null, Action always = null)
    {
        Show(text, okText, cancelText, confirm, cancel, always);
    }

    /// <summary>
    /// As Show, with the buttons labelled okLabel and cancelLabel.
    /// </summary>
    public void Show(string text, string okLabel, string cancelLabel, Action confirm, Action cancel = null, Action always = null)
    {
        labContent.text = text;
        labOk.text = okLabel;
        labCancel.text = cancelLabel;
        onConfirm = confirm;
        onCancel = cancel;
        onAlways = always;
        root.SetActive(true);
    }

    private void Answer(Action choice)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        Action always = onAlways;
        root.SetActive(false);
        onConfirm = null;
        onCancel = null;
        onAlways = null;
        if (choice != null)
        {
            choice();
        }
        if (always != null)
        {
            always();
        }
    }
}
