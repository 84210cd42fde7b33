using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectedMover : MonoBehaviour, ISelectHandler ,IDeselectHandler
{
    [SerializeField]
    GameObject to;

    [SerializeField]
    UnityEngine.Events.UnityEvent call;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Selection is deferred to the next frame because changing the selection inside a select
        // callback is not taken up by the event system.
        if (togo!=null) {
			EventSystem.current.SetSelectedGameObject(togo, null);
			togo=null;
		}
    }

    GameObject togo = null;
    public void OnDeselect(BaseEventData eventData)
    {
    }

    /// <summary>
    /// Runs the event first, then queues a jump of the focus to the target object.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        call.Invoke();
		togo=to;
    }
}
