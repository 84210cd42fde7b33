using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    /// <summary>
    /// ドラッグ＆ドロップを可能にするExpander
    /// </summary>
    [AddComponentMenu("Core/Expander/DrugDrop/ButtonDrugExpander")]
    [RequireComponent(typeof(ButtonExpander))]
    [RequireComponent(typeof(CanvasGroup))]
    [DisallowMultipleComponent]
    public class ButtonDrugExpander : DrugExpanderBase<ButtonExpander, Button>
            , IBeginDragHandler, IDragHandler, IEndDragHandler
    {
    }
}
