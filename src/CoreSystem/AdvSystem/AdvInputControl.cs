/*
 * Receives pointer clicks on the adventure screen. A right click is detected but triggers no
 * action, and ResetControlComponents only reruns SetControlComponents, which does nothing here.
 */
using CoreSystem;
using CoreSystem.ButtonHandler;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.AdvSystem {

	public class AdvInputControl : CoreSystem.CoreMonoBehaviour,IPointerClickHandler {
		public AdvInputControl() {
		}
		#region virtual method
		public override void ResetControlComponents() {
			SetControlComponents();
		}
		public override void SetControlComponents() {
		}
		#endregion

		#region judge handler
		void Start() {
			
		}

		void Update() {

		}
		#endregion

		#region method
		/// <summary>
		/// クリック時の処理
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Right) {
			}
		}
		#endregion
	}
}
