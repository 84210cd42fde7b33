using UnityEngine;
using UnityEngine.UI;

public class SimpleMoveSlider : MonoBehaviour
{
    [SerializeField]
    float slide = 31;

    [SerializeField]
    float time = 2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The sawtooth repeats every period; for example, with a period of 2 and a slide of 31, at
        // 3.0 s the remainder is 1 and x is 15.5. Real time keeps it moving while the time scale
        // is zero.
        float remainder = Time.realtimeSinceStartup % time;  
        float moveRatio = remainder / time;

        var it = GetComponent<RectTransform>().anchoredPosition;
        it.x = slide*moveRatio;
        GetComponent<RectTransform>().anchoredPosition = it;
        

    }
}
