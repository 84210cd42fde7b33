/*
 * Extends a Button with an optional panel, an "on" indicator object and an on/off sprite, plus
 * radio-style grouping. A toggle names a group owner through _ToggleGroup (another
 * ButtonToggleExpander). At wake it registers itself in that owner's set, and on click it asks the
 * owner to switch on only itself. Awake also applies the inspector's panel and on states.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander {
	/// <summary>
	/// ボタンExpander
	/// </summary>
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class ButtonToggleExpander : ExpanderBase<Button> {
		/// <summary>
		/// スイッチフォーカス
		/// </summary>
		GameObject goFocusSelect = null;

		[SerializeField]
		GameObject _Panel;

		[SerializeField]
		bool _IsPanel;

		/// <summary>
		/// パネルプロパティ
		/// </summary>
		public bool IsPanel {
			get { return _IsPanel; }
		}

		[SerializeField]
		GameObject _Toggle;

		/// <summary>
		/// Sprite captured at wake and restored whenever the toggle turns off while _swap is set.
		/// </summary>
		private Sprite _swapOrig;

		[SerializeField]
		Sprite _swap;

		[SerializeField]
		bool _IsOn;

		public bool IsOn {
			get { return _IsOn; }
		}

		[SerializeField]
		ButtonToggleExpander _ToggleGroup;

		public ButtonToggleExpander SelectToggleGroup;

		/// <summary>
		/// Group members registered by AddSelect; being a set, registering the same toggle again
		/// adds nothing.
		/// </summary>
		private HashSet<ButtonToggleExpander> _ToggleGroupList = new HashSet<ButtonToggleExpander>();

		public void AddSelect(ButtonToggleExpander s) {
			_ToggleGroupList.Add(s);
		}

		override protected void Awake() {

			// Must be captured before SetActiveOn below, which may already replace the sprite with
			// _swap.
			_swapOrig = m_ButtonTarget.image.sprite;
			if (_ToggleGroup != null) {
				_ToggleGroup.AddSelect(this);
			}

			SetActivePanel(_IsPanel);
			SetActiveOn(_IsOn);


		}

		protected override void Start() {
		}

		public void SetActivePanel(bool b) {
			_IsPanel = b;
			if (_Panel != null) {
				_Panel.SetActive(_IsPanel);
			}

		}

		public void SetActiveOn(bool b) {
			_IsOn = b;
			if (_Toggle != null) {
				_Toggle.SetActive(_IsOn);
			}

			if (_swap != null) {
				if (b) {
					m_ButtonTarget.image.sprite = _swap;
				}else {
					m_ButtonTarget.image.sprite = _swapOrig;
				}
			}

		}

		public void ResetToggleGroup() {
			foreach (ButtonToggleExpander bte in _ToggleGroupList) {
				bte.SetActiveOn(false);
			}
		}

		public void SetToggleGroup(ButtonToggleExpander s) {
			SelectToggleGroup = s;
			foreach (ButtonToggleExpander bte in _ToggleGroupList) {
				// Every member ends up on only if it is the selected one; the owner itself changes
				// only if it registered into its own set.
				bte.SetActiveOn(bte == SelectToggleGroup);
			}
		}

		public override void OnPointerClick(PointerEventData eventData) {
			// The base click handling runs first, then the group selection is updated.
			base.OnPointerClick(eventData);
			if (_ToggleGroup != null) {
				_ToggleGroup.SetToggleGroup(this);
			}
		}
	}
}
