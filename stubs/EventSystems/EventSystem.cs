// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: current system, selection, and the host's clicks and drags.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseInputModule m_CurrentInputModule;
        BaseEventData m_DummyData;

        // The most recently enabled EventSystem; it stays current while disabled (its enabled flag says whether it works).
        public static EventSystem current { get { return s_Current; } set { s_Current = value; } }

        public bool sendNavigationEvents { get; set; } = true;
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Current = this;
        }

        protected override void OnDestroy()
        {
            if (s_Current == (object)this) s_Current = null;
            base.OnDestroy();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_DummyData == null) m_DummyData = new BaseEventData(this);
            m_DummyData.Reset();
            SetSelectedGameObject(selected, m_DummyData);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        // Each frame the current system lets its first active input module process input.
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = null;
            foreach (var m in GetComponents<BaseInputModule>())
                if (m.isActiveAndEnabled && m.IsModuleSupported()) { module = m; break; }
            if (module == null) return;
            // Unlike Unity, which calls UpdateModule on every module and skips Process in the
            // frame the module changes, only the chosen module is updated here and it processes at
            // once.
            if (module != m_CurrentInputModule)
            {
                if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = module;
                module.ActivateModule();
            }
            module.UpdateModule();
            module.Process();
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + currentSelectedGameObject;
        }

        // ---- host input (Host.Click and tests) ----

        static string Describe(GameObject go)
        {
            if (go == null) return "null";
            string path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        // Why a pointer would not reach the object, or null when it would.
        static string BlockedReason(GameObject target)
        {
            if (target == null) return "no target";
            if (current == null) return "no EventSystem";
            if (!current.isActiveAndEnabled) return "EventSystem disabled";
            if (!target.activeInHierarchy) return "object inactive";
            // Unlike Unity, which raycasts a screen position so that overlapping graphics and
            // raycastTarget flags matter, only the nearest GraphicRaycaster's enabled flag and the
            // CanvasGroups on the target and its parents are checked here.
            for (var t = target.transform; t != null; t = t.parent)
            {
                var raycaster = t.GetComponent<GraphicRaycaster>();
                if (raycaster != null)
                {
                    if (!raycaster.enabled) return "GraphicRaycaster on " + Describe(t.gameObject) + " disabled";
                    break;
                }
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.blocksRaycasts) return "CanvasGroup on " + Describe(t.gameObject) + " does not block raycasts";
                    if (group.ignoreParentGroups) stop = true;
                }
                var canvas = t.GetComponent<Canvas>();
                if (stop || (canvas != null && canvas.overrideSorting)) break;
            }
            return null;
        }

        static void LogBlocked(string what, GameObject target, string reason)
        {
            Console.Error.WriteLine("[EventSystem] " + what + " " + Describe(target) + " not delivered: " + reason);
        }

        // A press and release of the given mouse button (0 left, 1 right, 2 middle) on the object, as the input module sends it.
        public static bool HostClick(GameObject target, int button)
        {
            string reason = BlockedReason(target);
            if (reason != null) { LogBlocked("click on", target, reason); return false; }

            var es = current;
            var ped = new PointerEventData(es);
            ped.button = (PointerEventData.InputButton)button;
            ped.pointerId = -1 - button;
            // pointerEnter is only set: no enter or exit event is sent, unlike a real mouse, so a
            // Selectable's pointer-inside flag stays false.
            ped.pointerEnter = target;
            ped.eligibleForClick = true;
            ped.clickCount = 1;
            ped.clickTime = Time.realtimeSinceStartup;

            // A press on something that is not the selected object's selectable clears the selection.
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, ped);

            var pressed = ExecuteEvents.ExecuteHierarchy(target, ped, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            ped.pointerPress = pressed;
            ped.rawPointerPress = target;

            ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            bool delivered = false;
            if (ped.pointerPress != null && ped.pointerPress == clickHandler && ped.eligibleForClick)
                delivered = ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerClickHandler);
            ped.eligibleForClick = false;
            ped.pointerPress = null;
            ped.rawPointerPress = null;
            if (!delivered) LogBlocked("click on", target, clickHandler == null ? "no click handler" : "press went to " + Describe(pressed));
            return delivered;
        }

        // A drag of source dropped on dropTarget: begin drag and drag to source, drop to dropTarget (bubbling up), end drag to source.
        // Returns whether the drop was delivered.
        public static bool HostDrag(GameObject source, GameObject dropTarget, int button)
        {
            string reason = BlockedReason(source);
            if (reason != null) { LogBlocked("drag of", source, reason); return false; }

            var ped = new PointerEventData(current);
            ped.button = (PointerEventData.InputButton)button;
            ped.pointerId = -1 - button;
            ped.eligibleForClick = true;
            ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source);
            if (ped.pointerDrag == null) { LogBlocked("drag of", source, "no drag handler"); return false; }

            // No pointer down, up or click is sent around the drag and there is no drag threshold,
            // unlike a real mouse drag, so selection and press state stay as they were.
            ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.beginDragHandler);
            ped.dragging = true;
            ped.eligibleForClick = false;
            ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.dragHandler);

            bool dropped = false;
            reason = dropTarget == null ? "no drop target" : BlockedReason(dropTarget);
            ped.pointerEnter = dropTarget;
            if (reason == null) dropped = ExecuteEvents.ExecuteHierarchy(dropTarget, ped, ExecuteEvents.dropHandler) != null;
            if (!dropped) LogBlocked("drop on", dropTarget, reason ?? "no drop handler");

            ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.endDragHandler);
            ped.dragging = false;
            ped.pointerDrag = null;
            return dropped;
        }
    }
}
