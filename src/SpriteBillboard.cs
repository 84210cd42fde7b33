/*
 * Each frame turns this object's forward axis toward the camera tagged as main, found once at
 * Start. If there is no such camera, the object is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteBillboard : MonoBehaviour
{
    public Camera targetCamera;

    void Start()
    {
        targetCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
		if (targetCamera!=null&&enabled) {
            var pos = targetCamera.transform.position;
			
			//正面にする
			transform.LookAt(pos);
		}
    }
}
