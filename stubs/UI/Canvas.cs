// Stand-in for Unity's UnityEngine.Canvas and UnityEngine.CanvasGroup (UI module, UnityEngine namespace).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
    }

    // alpha fades the group; interactable gates its Selectables; blocksRaycasts=false lets pointer events pass through.
    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value < 0f ? 0f : (value > 1f ? 1f : value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
