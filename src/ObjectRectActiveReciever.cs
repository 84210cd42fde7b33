/*
 * Reports UI selection to a registered receiver by passing it this object's RectTransform. Set
 * must be called before the object can be selected, since OnSelect uses the receiver without a
 * null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectRectActiveReciever : MonoBehaviour,ISelectHandler
{
    IObjectRectActiveReciever _objectRectActiveReciever;
    RectTransform _rectTransform;

    public void Set(IObjectRectActiveReciever o) {
        _objectRectActiveReciever = o;
        // The RectTransform is looked up once here, not on every selection.
        _rectTransform = GetComponent<RectTransform>();
    }
    public void OnSelect(BaseEventData eventData)
    {
        _objectRectActiveReciever.SetScreenFoucas(_rectTransform);
    }
}
