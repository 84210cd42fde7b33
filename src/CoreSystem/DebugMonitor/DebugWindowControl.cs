/*
 * Drives the in-game debug panel. F12 toggles the panel, and while it is open each frame writes
 * the current route node's guid into a text field. Opening the panel fills the toggle and button
 * labels from the memos that DebugMonitorFunction collected by reflection, and copies
 * GameDatas.debugLevel and GameDatas.debugSwitch into the widgets. The public handlers are UI
 * event targets: they write debug switches and the debug level back into GameDatas, run registered
 * debug functions by index, or move the route through RootManager by name or number. The open
 * state is a static field, so it is shared by every instance of this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using CoreSystem;
using CoreSystem.DebugMonitor;
using CoreSystem.RootManager;
using HanakoEtude;

namespace CoreSystem.DebugMonitor
{
    public class DebugWindowControl : MonoBehaviour
    {
        /// <summary>
        /// Static, so the open or closed state outlives any one instance of this component; Start
        /// applies it to the panel.
        /// </summary>
        public static bool show = false;

        [SerializeField] GameObject _mainpanel;

        [SerializeField] Text _NodeID;
        [SerializeField] Text _NodeName;
        [SerializeField] InputField _NodeJump;
        [SerializeField] Dropdown _debugLevel;
        [SerializeField] InputField _difficulty;
        [SerializeField] InputField _difficulty2;
        [SerializeField] Toggle[] _debugSwitchs;

        [SerializeField] Text _text;

        /// <summary>
        /// Created in Start, so OnShow and SetDebugEvent depend on Start having run.
        /// </summary>
        DebugMonitorFunction _dm;

        void Start()
        {
            _dm = new DebugMonitorFunction();
            _mainpanel.SetActive(show);
        }

        void Update()
        {

            // デバッグ表示とかもろもろ
            if (Input.GetKeyUp(KeyCode.F12))
            {
                // GetKeyUp fires once on release, so holding F12 toggles the panel only once.
                OnShow();
            }
            if (show)
            {
                // While the panel is open, the node guid is refreshed every frame, but only once
                // GameDatas has an instance.
                if (GameDatas.Instance != null)
                {
                    _NodeID.text = GameDataSaveSet.Instance.rootManagerSaveSet.currentNode.guid;
                }
            }
        }

        /// <summary>
        /// デバッグ中継
        /// </summary>
        public void OnShow()
        {
            show = !show;
            // Activation comes before the GameObject.Find lookups below, since Find only returns
            // active objects; any path that still misses is skipped by the null checks.
            _mainpanel.SetActive(show);
            if (show)
            {
                // A Dropdown value is an option index, so debugLevel is used directly as the
                // selected position.
                _debugLevel.value = GameDatas.debugLevel;

                for (int i = 0; i < _debugSwitchs.Length; i++)
                {
                    // Labels are found by hierarchy path with the toggle's index in the name, so
                    // Toggle3's label shows switch 3's memo; the path must match the scene layout
                    // exactly.
                    string n = string.Format("DebugCanvasPanel/Posision/Toggle{0}/Label", i);
                    GameObject obj = GameObject.Find(n);
                    if (obj != null)
                    {
                        obj.GetComponent<Text>().text = _dm.GetSwitchMemo(i);
                    }
                    // Indexes debugSwitch by toggle position, so the array needs at least as many
                    // entries as there are toggles.
                    _debugSwitchs[i].isOn = GameDatas.debugSwitch[i];
                }


                // All 32 button slots are labelled whatever the event count. GetEventMemo returns
                // an empty string past the registered count, so with 4 events buttons 4 to 31 are
                // blanked.
                for (int i = 0; i < 32; i++)
                {
                    string n = string.Format("DebugCanvasPanel/Posision/Button{0}/Text", i);
                    GameObject obj = GameObject.Find(n);
                    if (obj != null)
                    {
                        obj.GetComponent<Text>().text = _dm.GetEventMemo(i);
                    }
                }
                if (GameDatas.Instance != null)
                {
                }
            }
        }

        void UpdateDraw()
        {

            // Rebuilds the diagnostic text from scratch: screen size, mouse position, touch
            // support and count, then two pairs of axes. GetAxis throws for axis names missing
            // from the Input Manager, so Horizontal2 and Vertical2 must be defined.
            _text.text = string.Empty;

            _text.text += string.Format("Screen={0}x{1}\n", Screen.width, Screen.height);
            _text.text += string.Format("mousePosition={0}x{1}\ntouchSupported={2}\ntouchCount={3}\n"
                , Input.mousePosition.x, Input.mousePosition.y, Input.touchSupported, Input.touchCount);

            _text.text += string.Format("pad={0}x{1}\npad2={2}x{3}"
                , Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")
                , Input.GetAxis("Horizontal2"), Input.GetAxis("Vertical2")
                );
        }


        public void OnResets()
        {
            // Input.ResetInputAxes zeroes all axes and button states until input is read again.
            Input.ResetInputAxes();
        }

        public void OnNext()
        {
            CoreSystem.RootManager.RootManager.GoNode("next");
        }

        public void OnJump()
        {
            CoreSystem.RootManager.RootManager.GoNode("jump");
        }

        public void OnJump(string s)
        {
            CoreSystem.RootManager.RootManager.GoNode(s);
        }

        public void OnJump(int n)
        {
            CoreSystem.RootManager.RootManager.GoNextNode(n);
        }

        public void OnJumpId(string s)
        {
            // int.Parse throws a FormatException on non-numeric text, so the string must be a
            // plain integer.
            CoreSystem.RootManager.RootManager.GoNextNode(int.Parse(s));
        }

        public void OnJumpNext()
        {
            // The name of the currently selected UI object is passed to GoNode as the node name.
            GameObject o = EventSystem.current.currentSelectedGameObject;

            CoreSystem.RootManager.RootManager.GoNode(o.name);
        }

        public void OnJumpName()
        {
            GameObject o = EventSystem.current.currentSelectedGameObject;

            // Same as OnJumpNext, except the selected object's name is parsed as a number, so that
            // name must be an integer.
            CoreSystem.RootManager.RootManager.GoNextNode(int.Parse(o.name));
        }

        public void SetDebugLevel(int n)
        {
            // Stores the dropdown's selected index as the debug level.
            GameDatas.debugLevel=n;
        }

        public void SetDebugSwitch0(bool b)
        {
            // Each wrapper takes only the bool, which is the argument a Toggle's value-changed
            // event passes, and fixes the switch number; the 24 wrappers cover switches 0 to 23.
            SetDebugSwitch(0, b);
        }

        public void SetDebugSwitch1(bool b)
        {
            SetDebugSwitch(1, b);
        }

        public void SetDebugSwitch2(bool b)
        {
            SetDebugSwitch(2, b);
        }

        public void SetDebugSwitch3(bool b)
        {
            SetDebugSwitch(3, b);
        }

        public void SetDebugSwitch4(bool b)
        {
            SetDebugSwitch(4, b);
        }

        public void SetDebugSwitch5(bool b)
        {
            SetDebugSwitch(5, b);
        }

        public void SetDebugSwitch6(bool b)
        {
            SetDebugSwitch(6, b);
        }

        public void SetDebugSwitch7(bool b)
        {
            SetDebugSwitch(7, b);
        }

        public void SetDebugSwitch8(bool b)
        {
            SetDebugSwitch(8, b);
        }

        public void SetDebugSwitch9(bool b)
        {
            SetDebugSwitch(9, b);
        }

        public void SetDebugSwitch10(bool b)
        {
            SetDebugSwitch(10, b);
        }

        public void SetDebugSwitch11(bool b)
        {
            SetDebugSwitch(11, b);
        }

        public void SetDebugSwitch12(bool b)
        {
            SetDebugSwitch(12, b);
        }

        public void SetDebugSwitch13(bool b)
        {
            SetDebugSwitch(13, b);
        }

        public void SetDebugSwitch14(bool b)
        {
            SetDebugSwitch(14, b);
        }

        public void SetDebugSwitch15(bool b)
        {
            SetDebugSwitch(15, b);
        }

        public void SetDebugSwitch16(bool b)
        {
            SetDebugSwitch(16, b);
        }

        public void SetDebugSwitch17(bool b)
        {
            SetDebugSwitch(17, b);
        }

        public void SetDebugSwitch18(bool b)
        {
            SetDebugSwitch(18, b);
        }

        public void SetDebugSwitch19(bool b)
        {
            SetDebugSwitch(19, b);
        }

        public void SetDebugSwitch20(bool b)
        {
            SetDebugSwitch(20, b);
        }

        public void SetDebugSwitch21(bool b)
        {
            SetDebugSwitch(21, b);
        }

        public void SetDebugSwitch22(bool b)
        {
            SetDebugSwitch(22, b);
        }

        public void SetDebugSwitch23(bool b)
        {
            SetDebugSwitch(23, b);
        }

        /// <summary>
        /// デバッグスイッチプッシュ
        /// </summary>
        /// <param name="n">スイッチ番号</param>
        /// <param name="b">スイッチ値</param>
        public void SetDebugSwitch(int n,bool b)
        {
            // Writes the value directly and, unlike DebugMonitorFunction.SwitchCall, does not
            // trigger the switch broadcast.
            GameDatas.debugSwitch[n] = b;
        }

        /// <summary>
        /// デバッグファンクションプッシュ
        /// </summary>
        /// <param name="n">ファンクション番号</param>
        public void SetDebugEvent(int n)
        {
            // n is a position in the event list built by DebugMonitorFunction, the same numbering
            // OnShow uses for the Button labels.
            _dm.EventCall(n);
        }

        /// <summary>
        /// 難易度セット
        /// </summary>
        /// <param name="str"></param>
        public void SetDifficulty(string str)
        {
            if(GameDatas.Instance != null)
            {
            }
        }


        /// <summary>
        /// 難易度セット
        /// </summary>
        /// <param name="str"></param>
        public void SetDifficulty2(string str)
        {
            if (GameDatas.Instance != null)
            {
            }
        }

    }

}
