/*
 * Adds behaviour to a Button: it joins a ButtonExpanderGroup, swaps the button image's sprite,
 * passes modal requests on, and tints the label, second label and icon by enabled state. Both
 * sprite-swap methods keep the pre-swap sprite in the one backup field. That field also serves as
 * the "currently swapped" flag, so a swap from one method must be undone before either method can
 * swap again. The interactable setters tint a target white when enabled and gray when disabled,
 * and they differ only in which targets they touch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
	/// <summary>
	/// スクロールスワイプイベント
	/// </summary>
	[System.Serializable]
	public class ScrollSwipeEvent : UnityEvent<int>
	{
	}

	/// <summary>
	/// ボタンExpander
	/// </summary>
	[AddComponentMenu("Core/Expander/Button/ButtonExpander")]
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class ButtonExpander : ExpanderBase<Button>
	{
		/// <summary>
		/// スイッチフォーカス
		/// </summary>
		GameObject goFocusSelect = null;

		/// <summary>
		/// スイッチ更新用（紐づけ）
		/// </summary>
		[SerializeField]
		protected ButtonExpanderGroup _CheckGroup;

        /// <summary>
        /// Sprite shown while swapped by SetSwapSprite; while it is null that method does nothing
        /// at all, in either direction.
        /// </summary>
        [SerializeField]
        protected Sprite _SwapSprite;

        /// <summary>
        /// Sprite the image had before the current swap; a non-null value means a swap is in effect
        /// and holds what to restore.
        /// </summary>
        protected Sprite _SwapSpriteBack;

        /// <summary>
        /// 起こしたとき
        /// </summary>
        override protected void Awake()
        {
            // Registration happens once at wake, so the group can drive this button's check state
            // through UpdateCheck and OnUpdateCheck.
            if (_CheckGroup != null)
            {
                _CheckGroup.Add(this);
            }

        }

        /// <summary>
        /// Overrides Start with an empty body, so no base Start logic runs for this component.
        /// </summary>
        protected override void Start()
        {

        }

        /// <summary>
        /// モーダルリレー
        /// </summary>
        public void OnActiveModal(GameObject obj)
        {
            // Forwards to the modal controller singleton, so a UnityEvent set in the inspector
            // with a GameObject argument can open a modal.
            CoreModalControl.Instance.activeModal(obj);
        }

        /// <summary>
        /// String overload of the same relay, for events set up with a text argument.
        /// </summary>
        public void OnActiveModal(string s)
        {
            CoreModalControl.Instance.activeModal(s);

        }

        public void SetSwapSprite(bool b)
        {

            if (_SwapSprite != null)
            {
                if (b)
                {
                    // A second true call is ignored while a swap is active, so the backup keeps
                    // the original sprite rather than the swapped one.
                    if (_SwapSpriteBack == null)
                    {
                        _SwapSpriteBack = this.ButtonTarget.image.sprite;
                       this.ButtonTarget.image.sprite = _SwapSprite;
                    }
                }
                else if (_SwapSpriteBack != null)
                {
                    // Restores the saved sprite and clears the backup, so the next true call can
                    // swap again.
                    this.ButtonTarget.image.sprite = _SwapSpriteBack;
                    _SwapSpriteBack = null;
                }
            }

        }

        /// <summary>
        /// Same save-and-restore pattern, but the sprite shown comes from the button's spriteState
        /// disabled sprite, and it runs even when _SwapSprite is null.
        /// </summary>
        public void SetSwapSpriteDisble(bool b)
        {
            if (b)
            {
                if (_SwapSpriteBack == null)
                {
                    _SwapSpriteBack = this.ButtonTarget.image.sprite;
                    this.ButtonTarget.image.sprite = ButtonTarget.spriteState.disabledSprite;
                }
            }
            else if (_SwapSpriteBack != null)
            {
                this.ButtonTarget.image.sprite = _SwapSpriteBack;
                _SwapSpriteBack = null;
            }
        }


        public void SetInteractableAll(bool b)
        {
            interactable = b;


            // Undoes a SetSwapSprite swap; if _SwapSprite is null this returns early, so a swap
            // made by SetSwapSpriteDisble stays in place.
            SetSwapSprite(false);

            if (m_LabelTarget != null)
            {
                m_LabelTarget.color = interactable ? Color.white : Color.gray;
            }

            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.color = interactable ? Color.white : Color.gray;
            }

            if (m_IconTarget != null)
            {
                m_IconTarget.color = interactable ? Color.white : Color.gray;
            }


        }

        /// <summary>
        /// Tints only; the interactable state is left as it is, so the colours can differ from the
        /// real enabled state.
        /// </summary>
        public void SetInteractableIconText(bool b)
        {

            if (m_LabelTarget != null)
            {
                m_LabelTarget.color = b ? Color.white : Color.gray;
            }

            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.color = b ? Color.white : Color.gray;
            }

            if (m_IconTarget != null)
            {
                m_IconTarget.color = b ? Color.white : Color.gray;
            }

        }


        /// <summary>
        /// 選択可能
        /// </summary>
        /// <param name="b"></param>
        public void SetInteractable(bool b, params bool[] sw)
        {
            // Each optional flag turns on tinting for one target: sw[0] the second label, sw[1]
            // the icon; the main label is never tinted here. Example: SetInteractable(false, true)
            // grays only the second label, and with no flags only interactable changes.
            interactable = b;

            if (sw.Length > 0)
            {
                if (sw.Length > 0 && sw[0])
                {
                    if (m_MLabelTarget != null)
                    {
                        m_MLabelTarget.color = interactable ? Color.white : Color.gray;
                    }
                }


                if (sw.Length > 1 && sw[1])
                {
                    if (m_IconTarget != null)
                    {
                        m_IconTarget.color = interactable ? Color.white : Color.gray;
                    }
                }
            }

        }
        /// <summary>
        /// テキストの選択可能
        /// </summary>
        /// <param name="b"></param>
        public void SetInteractableText(bool b)
        {

            // Matches SetInteractableAll except that it does not restore a swapped sprite.
            interactable = b;



            if (m_LabelTarget != null)
            {
                m_LabelTarget.color = interactable ? Color.white : Color.gray;
            }

            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.color = interactable ? Color.white : Color.gray;
            }
            if (m_IconTarget != null)
            {
                m_IconTarget.color = interactable ? Color.white : Color.gray;
            }
        }
    }
}
