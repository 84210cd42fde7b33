using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the screens that CoreModalControl opens and closes. Input is locked and unlocked
/// through CoreModalControl.SetLock, which switches the active screen's raycasts.
/// </summary>
public class ControlBase : ComponentsBase, ICoreModalControl
{
    /// <summary>
    /// Selected when input is first unlocked after opening.
    /// </summary>
    public GameObject firstSelected;

    private FrontView m_FrontView = null;

    /// <summary>
    /// The FrontView at "CoreSystem/FrontView", looked up on first use.
    /// </summary>
    protected FrontView _FrontView
    {
        get
        {
            if (m_FrontView == null)
            {
                GameObject go = GameObject.Find("CoreSystem/FrontView");
                if (go != null)
                {
                    m_FrontView = go.GetComponent<FrontView>();
                }
            }
            return m_FrontView;
        }
    }

    public virtual IEnumerator OnOpen()
    {
        yield break;
    }

    public virtual IEnumerator OnClose()
    {
        yield break;
    }

    public virtual IEnumerator OnLoadAsset()
    {
        yield break;
    }

    public virtual void OnPreOpen(GameObject obj)
    {
    }

    /// <summary>
    /// Switches the GraphicRaycasters on this object and its children, except those under another
    /// dialog nested inside it.
    /// </summary>
    public virtual void SetRaycastEnabled(bool b)
    {
        foreach (GraphicRaycaster r in GetComponentsInChildren<GraphicRaycaster>(true))
        {
            Transform t = r.transform;
            while (t != transform && t.GetComponent<ICoreModalControl>() == null)
            {
                t = t.parent;
            }
            if (t == transform)
            {
                r.enabled = b;
            }
        }
    }

    public virtual void OnKeyUpdate()
    {
    }

    public virtual void OnRightClick()
    {
    }

    public virtual void OnClick()
    {
    }

    public virtual void CallUpdateDrawEvent()
    {
    }

    public virtual void StopPrtocess()
    {
    }

    public void OnlockInput()
    {
        CoreModalControl.Instance.SetLock(false);
    }

    public void OnUnlockInput()
    {
        CoreModalControl.Instance.SetLock(true);
    }

    public void OnUnlockInputFirst()
    {
        CoreModalControl.Instance.SetLock(true, firstSelected);
    }

    public void OnUnlockInputFirst(GameObject select)
    {
        CoreModalControl.Instance.SetLock(true, select);
    }
}
