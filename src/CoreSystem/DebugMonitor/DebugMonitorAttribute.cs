using UnityEngine;
using System;  // Attributeクラスがあるので必要

namespace CoreSystem.DebugMonitor
{

    /// <summary>
    /// デバッグメニュー文字列追加属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DebugEventSetAttribute : Attribute
    {

        /// <summary>
        /// プロパティ
        /// </summary>
        public string Memo { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="memo"></param>
        public DebugEventSetAttribute(string memo)
        {
            // Memo is the text shown in the debug menu and also becomes the value stored for the
            // method name.
            this.Memo = memo;
        }

    }

    /// <summary>
    /// スイッチ通知属性(初期化または更新時に発行されます)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DebugSwitchEventCallAttribute : Attribute
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DebugSwitchEventCallAttribute()
        {
        }

    }

    /// <summary>
    /// ファンクション通知属性(手動更新時のみ呼び出されます)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DebugEventCallAttribute : Attribute
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DebugEventCallAttribute()
        {
        }

    }

}
