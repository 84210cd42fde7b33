/*
 * On Awake, shows the first window sprite of the assigned image object in this Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvImageObjectSetter : MonoBehaviour
{
	[SerializeField]
	private AdvImageObject _AdvImageObject;

    public AdvImageObjectSetter()
    {
    }

	private void Awake()
	{
		GetComponent<Image>().sprite = _AdvImageObject.windowImage[0];
	}
}
