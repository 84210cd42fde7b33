using System.Collections;
using UnityEngine;

/// <summary>
/// What CoreModalControl calls on a registered dialog.
/// </summary>
public interface ICoreModalControl
{
    IEnumerator OnOpen();

    IEnumerator OnClose();

    IEnumerator OnLoadAsset();

    /// <summary>
    /// The dialog is about to come back; obj is the dialog closing above it.
    /// </summary>
    void OnPreOpen(GameObject obj);

    void SetRaycastEnabled(bool b);

    void OnKeyUpdate();

    void OnRightClick();

    void OnClick();

    void CallUpdateDrawEvent();
}
