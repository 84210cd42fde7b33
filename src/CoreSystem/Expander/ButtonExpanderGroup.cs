using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander {
	/// <summary>
	/// ボタンExpanderの確認グループ用
	/// </summary>
	[AddComponentMenu("Core/Expander/Button/ButtonExpanderGroup")]
	public class ButtonExpanderGroup : MonoBehaviour {
		/// <summary>
		/// 追加リスト
		/// </summary>
		List<ButtonExpander> Lists = new List<ButtonExpander>();
		/// <summary>
		/// 追加
		/// </summary>
		/// <param name="o">オ.</param>
		public void Add(ButtonExpander o) {
			// Duplicates are not checked, so adding the same button twice puts it in the list
			// twice.
			Lists.Add(o);
		}
		/// <summary>
		/// 更新チェック
		/// </summary>
		/// <param name="n">N.</param>
		public void UpdateCheck(int n) {
			// Only the button whose buttonIndex equals n is checked; all others are unchecked.
			foreach (ButtonExpander o in Lists) {
				o.SetActiveCheck(o.buttonIndex == n);
			}
		}

		/// <summary>
		/// 選択時のアクティブ
		/// </summary>
		/// <param name="e">eは ButtonEventData型.</param>
		public void OnUpdateCheck(ButtonEventData e) {
			foreach (ButtonExpander o in Lists) {
				o.SetActiveCheck(o.buttonIndex == e.buttonIndex);
			}
		}
	}
}
