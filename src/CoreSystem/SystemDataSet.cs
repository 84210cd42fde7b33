using System;
using System.Runtime.Serialization;
using CoreSystem;
using CoreSystem.AdvSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

#if DEBUG
#endif
#if UNITY_WSA
using CoreSystem.SoundManager5;
using UnityEngine.CrossPlatformInput;
#endif
#if UNITY_EDITOR
using UnityEditor;
#endif
using CoreSystem.SoundManager;
#if USD_DOTWEEN
using DG.Tweening;
#endif
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif
#if UNITY_UI
using UnityEngine.UI;
using CoreSystem.UI;
#endif
#if UNITY_TIMELINE
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Experimental.Director;
#endif
namespace CoreSystem
{
	[DataContract]
	public class SystemDataSet
	{
		[DataMember]public AdvDataControlSystem advDataControl;

		[DataMember]public DataFlagSet Flg;
		/// <summary>
		/// Gets or sets the save.
		/// </summary>
		/// <value>The save.</value>
		[IgnoreDataMember]static public SystemDataSet Save{get;set;}
		#region 関数
		public SystemDataSet()
		{
			Update ();
			advDataControl = new AdvDataControlSystem ();
			Flg = new DataFlagSet ();

			Type type = null;
			type = System.Type.GetType ("CoreSystem.AdvSystem.AdvEventUser");
			if (type != null) {
				AdvEventUserBase advEventUser = Activator.CreateInstance (type) as AdvEventUserBase;
				advEventUser.InitializationSystemFlags (Flg,this);
			}
			type = System.Type.GetType ("CoreSystem.RootManager.DefaultNodeEventClass");
			if (type != null) {
				CoreSystem.RootManager.RootManagerEvent event_class = Activator.CreateInstance (type) as CoreSystem.RootManager.RootManagerEvent;
				event_class.InitializationSystemFlags (Flg,this);
			}
		}
		public SystemDataSet(SystemDataSet d)
		{
			advDataControl = new AdvDataControlSystem (d.advDataControl);
			Flg = new DataFlagSet (d.Flg);
		}
		public object OnTestOutPut()
		{
			return this;
		}
		public void Update()
		{
			Save = this;
		}
		#endregion
	}
}
