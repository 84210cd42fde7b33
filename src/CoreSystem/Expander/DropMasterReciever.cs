/*
 * Tracks the object currently being dragged and ends the drag when the pointer is released without
 * a drop. Each frame, if mouse button 0 is up, CoreModalControl.IsTouch is false, a target is set
 * and IsDroping is false, ResetDrag sends the target back through its DrugExpander and deactivates
 * this receiver. SetDrugTarget starts tracking. Deactivation stops the per-frame check until
 * something activates the receiver again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/DrugDrop/DropMasterReciever")]
    [DisallowMultipleComponent]
    public class DropMasterReciever : MonoBehaviour, IDropHandler
    {

        public GameObject DrugTarget;

        public bool IsDroping;


        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

            // All four conditions must hold; setting IsDroping keeps the target in place while a
            // drop is being handled.
            if (!Input.GetMouseButton(0) && !CoreModalControl.IsTouch && DrugTarget != null && !IsDroping)
            {
                ResetDrag();
            }

        }

        public void OnDrop(PointerEventData eventData)
        {

        }
        /// <summary>
        /// 選択時
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        public void ResetDrag()
        {
            // Returns early while inactive, so a second call after deactivation leaves the target
            // alone.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (DrugTarget != null)
            {
                // The target must carry a DrugExpander; if it does not, GetComponent returns null
                // and this line throws.
                DrugTarget.GetComponent<DrugExpander>().ResetPosision();
            }
            DrugTarget = null;
            IsDroping = false;

            gameObject.SetActive(false);


            Debug.Log("coreDropMasterReciever.SetDrugTarget.ResetDrag.IsDroping= " + IsDroping + " DrugTarget=" + DrugTarget);


        }
        public bool activeSelf
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void SetActive(bool b)
        {

            gameObject.SetActive(b);
        }


        public void SetDrugTarget(GameObject obj)
        {
            Debug.Log("coreDropMasterReciever.SetDrugTarget.startDrug= " + obj);
            // Clears IsDroping so that a release during this new drag is caught by Update.
            IsDroping = false;
            DrugTarget = obj;

        }
    }
}
