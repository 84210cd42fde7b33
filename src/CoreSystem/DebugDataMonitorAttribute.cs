using System;
using CoreSystem;
using UnityEngine;
namespace CoreSystem
{
	/// <summary>
	/// Debug data monitor attribute.回帰テスト（バグ検出機能）
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] 
	public class DebugDataMonitorAttribute: Attribute{
		/// <summary>
		/// Marks a field for debug monitoring; carries no settings of its own.
		/// </summary>
		public DebugDataMonitorAttribute()
		{
		}
	}
}
