/*
 * Shows a window and its background when opened; on close it hides both before running the stored
 * callback, so the caller can restore its own UI.
 */
using System;
using UnityEngine;

public class RebindWindow : WindowUI
{
    [SerializeField]
    private GameObject background;

    private Action functionOnClose;

    public override void Open(Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;

        gameObject.SetActive(true);
        background.SetActive(true);
    }

    [ContextMenu("Close")]
    public void Close()
    {
        gameObject.SetActive(false);
        background.SetActive(false);

        functionOnClose?.Invoke();
    }
}
