/*
 * Base class for scenario event handlers called from NCalc expressions. callFunction stores the
 * current view root, stage data, selection index and event type in protected fields, then runs the
 * named function through ExecNcalc, so that function can read them. Flags come from the user save
 * and the system save, and parameter passing copies into or looks up the user flag set.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using CoreScriptFunction;

namespace CoreSystem.AdvSystem {
	/// <summary>
	/// シナリオ処理用クラスのユーザー作成用基底クラス<para></para>
	/// ViewControlビヘイビア。
	/// </summary>
	public class AdvEventUserBase : EventClassBase {
		protected ViewControlRoot _cuts;
		protected ViewControlData _stage;
		protected int _select;
		protected EventType _type;

		public AdvEventUserBase() {
		}
		/// <summary>
		/// フラグ情報
		/// </summary>
		/// <value>The flg.</value>
		protected DataFlagSet _Flg {
			get {
				return BaseDataSet<UserControlDataSet>.Save.Flg;
			}
		}
		/// <summary>
		/// システムフラグ情報
		/// </summary>
		/// <value>The s flg.</value>
		protected DataFlagSet _sFlg {
			get {
				return SystemDataSet.Save.Flg;
			}
		}

		/// <summary>
		/// NCalc用呼び出し処理
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="arg">Argument.</param>
		public override object callFunction(string name, object[] arg) {
			// The argument order is fixed: arg[0] view root, arg[1] stage data, arg[2] int
			// selection, arg[3] event type. A wrong type or a shorter array throws before
			// ExecNcalc runs.
			_cuts = (ViewControlRoot)arg[0];
			_stage = (ViewControlData)arg[1];
			_select = (int)arg[2];
			_type = (EventType)arg[3];

			return ExecNcalc(name);
		}
		/// <summary>
		/// システムフラグを初期化
		/// </summary>
		/// <param name="Flg">Flg.</param>
		/// <param name="dat">Dat.</param>
		public virtual void InitializationSystemFlags(DataFlagSet Flg, SystemDataSet dat) {
		}
		/// <summary>
		/// ユーザーフラグを初期化
		/// </summary>
		/// <param name="Flg">Flg.</param>
		/// <param name="dat">Dat.</param>
		public virtual void InitializationUserFlags(DataFlagSet Flg, UserDataSet dat) {
		}

		#region override method
		public override void ParameterSetter(Dictionary<string, object> pam) {
			UserControlDataSet.Save.Flg.ToObjectCopy(pam);
		}
		public override void ParameterGetter(string name,object value) {
			UserControlDataSet.Save.Flg.ContainsKeyValue(name,value);
		}
		#endregion override method

		#region 共用サブメソッド
		/// <summary>
		/// フラグ判定
		/// </summary>
		public int SetOver(string text) {
			RootManager.RootManager.SetOver(text);
			// Always returns -1 after passing the text on, so the call can stand where an
			// expression expects a number.
			return -1;
		}
		public int SetOverFlag(int n,string text) {
			RootManager.RootManager.SetOverflag(n,text);
			return -1;
		}

		#endregion
	}
}
