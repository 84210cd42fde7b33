using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Story UI: the message window, the click-wait and auto marks, the scene-jump banner and the
    /// scene title. The window has two switches: the story shows or hides it per cut, and the
    /// player can hide it (Space, right click, hide button) until the next click.
    /// </summary>
    public class AdventureUiControl : CoreMonoBehaviour
    {
        private enum WaitState
        {
            none,
            text,
            select,
        }

        [SerializeField, SetComponent("CanvasWindow")]
        private WindowHandler _canvasWindow;

        [SerializeField, SetComponent("CanvasWindow/windowImage")]
        private GameObject _windowImage;

        [SerializeField, SetComponent("FixEffect")]
        private Behaviour _canvasFixEffect;

        [SerializeField, SetComponent("AutoBar")]
        private Image _autoBar;

        [SerializeField, SetComponent("SceneJump")]
        private GameObject _sceneJump;

        [SerializeField, SetComponent("SceneJump/Text")]
        private TextMeshProUGUI _sceneJumpText;

        [SerializeField, SetComponent("SceneName")]
        private GameObject _sceneName;

        [SerializeField, SetComponent("SceneName/Text")]
        private TextMeshProUGUI _sceneNameText;

        /// <summary>Selected when the back-log opens (set in the scene, may stay empty).</summary>
        [SerializeField]
        private GameObject _pageButton;

        /// <summary>Seconds the scene title stays up.</summary>
        [SerializeField]
        private float _sceneNameTime = 3f;

        private WaitState _wait = WaitState.none;
        private bool _windowOn;
        private bool _userHidden;
        private string _shownSceneName = string.Empty;
        private Coroutine _sceneNameHide;

        public WindowHandler CanvasWindow
        {
            get { return _canvasWindow; }
        }

        public Behaviour CanvasFixEffect
        {
            get { return _canvasFixEffect; }
        }

        public GameObject PageButton
        {
            get { return _pageButton; }
        }

        public float autoBarFillAmount
        {
            get { return _autoBar.fillAmount; }
            set { _autoBar.fillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>The window is up (shown by the story and not hidden by the player).</summary>
        public bool IsWindowShow
        {
            get { return _windowOn && !_userHidden; }
        }

        void Awake()
        {
            _sceneJump.SetActive(false);
            _sceneName.SetActive(false);
            _autoBar.gameObject.SetActive(false);
        }

        public void SetClear()
        {
            _canvasWindow.SetClear();
            NoneWaits();
            _wait = WaitState.none;
            _userHidden = false;
            _windowOn = false;
            ApplyWindow(true);
            ShowSceneJump(false, string.Empty);
            _shownSceneName = string.Empty;
            _sceneName.SetActive(false);
        }

        #region window
        private void ApplyWindow(bool skip)
        {
            var show = IsWindowShow;
            var was = _windowImage.activeSelf;
            _windowImage.SetActive(show);
            var cg = _windowImage.GetComponent<CanvasGroup>();
            if (show && cg != null)
            {
                if (skip || was)
                {
                    cg.alpha = 1f;
                }
                else
                {
                    cg.alpha = 0f;
                    cg.DOFade(1f, 0.2f);
                }
            }
        }

        /// <summary>Shows the window for the cut; skip shows it without fading in.</summary>
        public void windowShow(bool skip)
        {
            _windowOn = true;
            ApplyWindow(skip);
        }

        public void windowHide()
        {
            _windowOn = false;
            ApplyWindow(true);
        }

        /// <summary>Player toggle (Space / right click).</summary>
        public void windowShowHide()
        {
            _userHidden = !_userHidden;
            ApplyWindow(false);
        }

        /// <summary>'Hide window' button: hidden until the next click.</summary>
        public void OnWindowHide()
        {
            _userHidden = true;
            ApplyWindow(true);
        }

        public void SetWindowAlpha(float a)
        {
            _canvasWindow.SetWindowAlpha(a);
        }

        /// <summary>
        /// Whether a click advances the text: only while waiting for a click. A click while the
        /// player has hidden the window brings it back instead, and gives input back.
        /// </summary>
        public bool GetClickButton()
        {
            if (_userHidden)
            {
                _userHidden = false;
                ApplyWindow(false);
                CoreModalControl.Instance.SetLock(true);
                return false;
            }
            return _wait == WaitState.text;
        }
        #endregion

        #region waits
        public void onClickTextWait()
        {
            _wait = WaitState.text;
            NoneWaits();
        }

        public void onClickSelectWait()
        {
            _wait = WaitState.select;
            NoneWaits();
        }

        /// <summary>Click-wait mark on (b) or, while auto mode runs (b false), the auto bar.</summary>
        public void OnClickWait(bool b)
        {
            _canvasWindow.SetMark(b);
            _autoBar.gameObject.SetActive(!b);
            if (!b)
            {
                _autoBar.fillAmount = 0f;
            }
        }

        public void NoneWaits()
        {
            _canvasWindow.SetMark(false);
            _autoBar.gameObject.SetActive(false);
            _autoBar.fillAmount = 0f;
        }
        #endregion

        #region scene jump / scene title
        public void ShowSceneJump(bool b, string name)
        {
            _sceneJump.SetActive(b);
            _sceneJumpText.text = b ? name : string.Empty;
        }

        public bool IsShowSceneJump()
        {
            return _sceneJump.activeSelf;
        }

        /// <summary>Shows a new scene title for a few seconds; the same title again is ignored.</summary>
        public void ShowSceneJumpName(string name)
        {
            if (name == _shownSceneName)
            {
                return;
            }
            _shownSceneName = name;
            _sceneNameText.text = name;
            _sceneName.SetActive(true);
            if (_sceneNameHide != null)
            {
                StopCoroutine(_sceneNameHide);
            }
            _sceneNameHide = StartCoroutine(HideSceneName());
        }

        private IEnumerator HideSceneName()
        {
            yield return new WaitForSecondsRealtime(_sceneNameTime);
            _sceneName.SetActive(false);
            _sceneNameHide = null;
        }
        #endregion
    }
}
