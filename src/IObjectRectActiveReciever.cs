using UnityEngine;

/// <summary>
/// Told by ObjectRectActiveReciever which rect was selected, so it can bring it into view.
/// </summary>
public interface IObjectRectActiveReciever
{
    void SetScreenFoucas(RectTransform rect);
}
