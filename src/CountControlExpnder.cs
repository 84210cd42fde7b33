/*
 * Multi-digit counter drawn into _count Text digits, with index 0 as the ones digit. Buttons call
 * SetUpDown with a signed digit position: the sign gives the direction and the magnitude picks the
 * digit (1 for ones, 2 for tens). SetUpDown changes value by _mode, clamps it to 0..valueLimit,
 * snaps it to a multiple of step, redraws and invokes _callback. The Set* setters only redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CountControlExpnder :CoreSystem. CoreMonoBehaviour
{

    /// <summary>
    /// 数字
    /// </summary>
    [SerializeField, CoreSystem.SetComponent("value{0}", 7)]
    private Text[] _number = null;



    /// <summary>
    /// Upper bound for every SetUpDown result; when it is 0 or less the click sound is skipped and
    /// each step clamps value to 0.
    /// </summary>
    public int valueLimit;
    public int value;

    public float par = 1f;

    public int step= 1;

    public enum CMODE
    {
        dial = 0,
        clac = 1,
        mix = 2,
    }

    [SerializeField]
    CMODE _mode;

    [Serializable]
    public class CountControlEvent : UnityEngine.Events.UnityEvent<int> { }

    [SerializeField]
    CountControlEvent _callback;


    /// <summary>
    /// Digits drawn and used in dial mode; _number needs at least this many entries.
    /// </summary>
    [SerializeField]
    private int _count = 4;


    [SerializeField]
    UnityEngine.AudioClip _clickAudio;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SetInit(int n)
    {
        value = n;
        UpdateDraw();

    }

    public void SetLimit(int n)
    {
        valueLimit = n;
        UpdateDraw();

    }
    public void SetPar(float n)
    {
        // Turns a fraction into an integer step: 0.25 gives 4, 0.3 gives 3 (1/0.3 truncated), and
        // 1 or more gives 1.
        step = n < 1f ? (int)(1f / n) : 1;

        UpdateDraw();

    }

    public void SetStep(int n)
    {
        step = n;

        UpdateDraw();

    }
    void UpdateDraw()
    {
        var np = GetNumberParse(value, _count);
        for (int i = 0; i < _count; i++)
        {
            if (_number[i] != null)
            {
                if( i == 0)
                {
                    // Leading zeros are grayed: digit i is gray when it is 0 and value is below
                    // 10^i. Example: 42 with 4 digits gives [2,4,0,0] and grays indices 2 and 3;
                    // the ones digit is gray only for value 0.
                    _number[i].color = np[i] == 0 && value == 0 ? Color.gray : Color.white;
                }else
                {
                    _number[i].color = np[i] == 0 && value < Math.Pow(10, i) ? Color.gray : Color.white;
                }
                _number[i].text = np[i].ToString();
            }
        }
    }

    public void OnUpDown(int e)
    {
        SetUpDown(e);
    }

    /// <summary>
    /// Sets 0 directly, skipping the clamp and step snapping, and still notifies the callback.
    /// </summary>
    public void OnReset(CoreSystem.Expander.ButtonEventData e)
    {
        if (valueLimit > 0)
        {
            CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(_clickAudio);
        }
        value = 0;
        UpdateDraw();
        if (_callback != null)
        {
            _callback.Invoke(value);
        }

    }
    public void OnUpDown(CoreSystem.Expander.ButtonEventData e)
    {
        SetUpDown(e.buttonIndex);
    }

    public void SetUpDown(int nx)
    {
        if (valueLimit > 0)
        {

            CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(_clickAudio);
        }

        switch (_mode)
        {
            case CMODE.mix:
                {
                    // Mix mode: an is 10^(|nx|-1). Below an, a decrement adds 10^|nx| - an
                    // instead. Example: value 5 and nx -2 give an 10 and value 5+90=95, which is
                    // then clamped to the limit; nx +2 gives 15.
                    int nextUnit = (int)Math.Pow(10, Math.Abs(nx));
                    int an = Math.Abs(nx) - 1 == 0 ? 1 : (int)Math.Pow(10, Math.Abs(nx) - 1);
                    if (value < an)
                    {
                        value += nx > 0 ? an : nextUnit - an;
                    }
                    else {
                        value += nx > 0 ? an : -an;
                    }
                }
                break;
            case CMODE.dial:
                {
                    // Dial mode changes one digit and wraps it within 0..9 with no carry: 19 with
                    // nx +1 turns ones 9 into 0, giving 10. nx must be nonzero and |nx| no more
                    // than _count, or the index is out of range.
                    int[] np = GetNumberParse(value, _count);
                    np[Math.Abs(nx) - 1] += nx > 0 ? 1 : -1;
                    for (int i = 0; i < _count; i++)
                    {
                        np[i] = np[i] < 0 ? 9 : np[i];
                        np[i] = np[i] > 9 ? 0 : np[i];
                    }
                    value = SetNumberParse(np);
                }
                break;
            case CMODE.clac:
                {
                    // Calc mode: a decrement that would go below zero does nothing. Example: value
                    // 5 and nx -2 stay 5, while nx +2 gives 15.
                    int an = Math.Abs(nx) - 1 == 0 ? 1 : (int)Math.Pow(10, Math.Abs(nx) - 1);
                    if (value < an)
                    {
                        value += nx > 0 ? an : 0;
                    }
                    else {
                        value += nx > 0 ? an : -an;
                    }
                }
                break;
        }

        value = value > valueLimit ? valueLimit : value;
        value = value < 0 ? 0 : value;

        // Snaps off-step values: rounds up on an increment if the next multiple fits the limit,
        // otherwise rounds down. Example: step 5, limit 100, value 7 becomes 10 on an increment
        // and 5 on a decrement.
        if (step > 1 && (value % step) != 0)
        {
            int a = value - (value % step);

            if (nx > 0 && a + step <= valueLimit)
            {
                value = a + step;
            }
            else
            {
                value = a;
            }
        }
        UpdateDraw();
        // Invoked after every SetUpDown, even when clamping left the value unchanged.
        if (_callback != null)
        {
            _callback.Invoke(value);
        }
    }

    /// <summary>
    /// Splits value into digits, index 0 the ones digit. Example: 42 with 4 digits gives
    /// [2, 4, 0, 0].
    /// </summary>
    private int[] GetNumberParse(int value, int digits)
    {
        int[] np = new int[digits];
        for (int i = 0; i < digits; i++)
        {
            np[i] = value % 10;
            value /= 10;
        }
        return np;
    }

    /// <summary>
    /// Joins digits back into a value, index 0 the ones digit.
    /// </summary>
    private int SetNumberParse(int[] np)
    {
        int value = 0;
        for (int i = np.Length - 1; i >= 0; i--)
        {
            value = value * 10 + np[i];
        }
        return value;
    }
}
