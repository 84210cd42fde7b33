using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using CoreSystem;
using CoreSystem.AdvSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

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
	public class GameDataValue : GameDatasData<GameDataSaveSet>, IGameDataValue, IGameDataSystem
	{
		public GameDataValue(GameDataSaveSet o){ saves = o;header = new GameDataSaveSetHeader ();}
		public void LoadData(string name)
		{
			saves = BinaryLoad.ReadToJsonSaveData (name);
		}
		public void SaveData( string name){ SaveData (name, false); }
		public void SaveData( string name,bool d)
		{
			BinaryLoad.WriteToJsonSaveData (header, saves, name);
		}
		public void LoadDataPf( string name)
		{
			saves = BinaryLoad.GetPlayerPrefs<GameDataSaveSet> (name,saves);
		}
		[DataMember]
		private GameDataSaveSetHeader header;
		public void Start()
		{
			saves.datas.userDataSet.Start ();
			InitializationUserFlags (saves.datas.userDataSet);
		}
		public void Loaded()
		{
			saves.datas.userDataSet.OnLoaded ();
		}
		public void SetAttache( object c)
		{
			header.attache = new UserSavedataAttach ((UserSavedataAttach)c);
		}
		public void SetAttach(string name, object att,byte[] sp)
		{
			header.productName = name;
			header.attache = new UserSavedataAttach ((UserSavedataAttach)att);
			if (sp != null)
				header.image = sp;
			Debug.Log ("SetAttacheData =>" + header.attache);
		}
		public void SetSaveInfomationData(object at, bool pt)
		{
			var attach = (UserSavedataAttach)at;
			saves.datas.userDataSet.SetSaveInfomationData (attach, pt);
		}
		public object GetAttach()
		{
			header.attache = header.attache ?? new UserSavedataAttach ();
			Debug.Log ("get = " + header.attache);
			return header.attache;
		}


		public void Stor()
		{
			saves.backup = BinaryLoad.ObjectToJson (saves.datas, false);
			Debug.Log ("Stor = "+saves.backup.Length);
		}
		public void Restor()
		{
			Debug.Log ("Restor = "+(saves.backup != null ? saves.backup.Length : 0));
			if (saves.backup != null) {
				if (saves.backup.Length > 0) {
					saves.datas = BinaryLoad.JsonToObject<GameDataSaveSet.SaveSet> (saves.backup);
				}
			}
		}
		public object GetSaveDataAttach(string filename)
		{
			GameDataSaveSetHeader data =null;
			GameDatas.SaveLoadAttach saveAttach = null;
			try
			{
				data = BinaryLoad.ReadToJsonSaveHead(filename);
				if(CheckSaveUnique(data.productName)|| Debug.isDebugBuild)
				{
					saveAttach = new GameDatas.SaveLoadAttach(new UserSavedataAttach(data.attache),data.image);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning ("セーブデータの破損または差異("+filename+")"+e);
			}
			return saveAttach ;
		}

		public object GetSaveDataAttachNew()
		{
			return new GameDatas.SaveLoadAttach(new UserSavedataAttach(header.attache),header.image);
		}

		public bool CheckSaveUnique(string name)
		{
			return name == UnityEngine.Application.productName;
		}

		/// <summary>
		/// 保存データの初期化(ゲーム外で進行に必要なフラグを設定するので,ニューゲーム時実行)
		/// </summary>
		public void InitializationUserFlags(UserDataSet us)
		{
			Debug.Log(StringExtensions.Cyan("InitializationUserFlags"));
			Type type = null;
			type = System.Type.GetType ("CoreSystem.AdvSystem.AdvEventUser");
			if (type != null) {
				AdvEventUserBase advEventUser = Activator.CreateInstance (type) as AdvEventUserBase;
				advEventUser.InitializationUserFlags (saves.datas.userControlDataSet.Flg,us);
			}
			type = System.Type.GetType ("CoreSystem.RootManager.DefaultNodeEventClass");
			if (type != null) {
				CoreSystem.RootManager.RootManagerEvent event_class = Activator.CreateInstance (type) as CoreSystem.RootManager.RootManagerEvent;
				event_class.InitializationUserFlags (saves.datas.userControlDataSet.Flg,us);
			}
		}

		void IGameDataSystem.SaveDataPf (string name, bool d)
		{
			SaveDataPf (name, d);
		}
	}
	/// <summary>
	/// Game starter.
	/// </summary>
	[AddComponentMenu("Core/GameStarter")]
	[DefaultExecutionOrder(-500)]
	public class GameStarter : CoreMonoBehaviour
	{
		[SerializeField,SetComponent("this")]private CoreModalControl _modal;
		[SerializeField]private RootManager.RootManager _root;
		[SerializeField]private bool _start=false;
		private bool _startedit=false;
		[SerializeField]private bool _NetworkMode = false;
		[SerializeField]private string _Url= string.Empty;
		[SerializeField]private bool _LoadScreen = true;
		[SerializeField]private float _logoTime;
		[SerializeField] UnityEngine.UI.Image _logoImage;

		private void OnDestroy () 
		{
		}

		//! 起動
		private void Awake ()
		{
			Debug.Log(StringExtensions.Magenta("GameStarter.Awake"));
			if (_logoImage != null) {
				_logoImage.color = new Color (1f, 1f, 1f, 0.0f);
			}
			_startedit = !_start && GameDatas.Instance==null;
			AssetLoad.AddAssetLoad ();
			CoreSystem.SoundManager.SoundManager5.AddSoundManager ();
			if (_LoadScreen) {
				if (_start) {
					LoadScreen.AddLoadScreen ();
					UnityEngine.Debug.logger.logEnabled=true;
				}
			} else {
				UnityEngine.Debug.logger.logEnabled=false;
			}
			if (GameDatas.Instance == null) {
				Debug.Log (StringExtensions.Cyan ("GameStarter.GameDatas.Instance"));
				GameDatas.GetInstance (new GameDataSystem (new SystemDataSet ()), new GameDataValue (GameDataSaveSet.GetInstance ()));
			}
		}

		private IEnumerator Start ()
		{
			yield return Startup ();
		}
		private IEnumerator Startup ()
		{
			Debug.Log(StringExtensions.Magenta("GameStarter.Start"));
			FullScreenSet.Check ();
			float starttime = 0;
			if (_start||_startedit) 
			{	
				if (_logoImage != null) {
					_logoImage.DOFade (1f, 1f).SetEase (Ease.Linear);
					yield return new WaitForSecondsRealtime (1f);
					starttime = Time.time;
				}
				Debug.Log(StringExtensions.Cyan("GameDatas.userDataSet.Awake"));
				GameDataSaveSet.GetInstance().datas.userDataSet.Awake();
				GameDatas.Instance.GameDatasInit();
				while(!Caching.ready)
				{
					yield return null;
				}
				Debug.Log("GameStarter.Caching.ready= " + Caching.ready);

				AssetLoad.SetStorageMode (_NetworkMode, _Url);
				Debug.Log(StringExtensions.Cyan("GameDatas.userDataSet.MoundAsset"));
				yield return GameDataSaveSet.GetInstance().datas.userDataSet.MoundAsset();
				Debug.Log(StringExtensions.Cyan("GameDatas.userDataSet.Start"));
				GameDatas.Instance.ProcessInit();

				var call = FindObjectOfInterfaces<IGameStarterCallback> ();
				for (int i = 0; i < call.Length; i++) {
					Debug.Log (StringExtensions.Yellow(StringExtensions.Params("IGameStarterCallback = {0}",call[i])));
					call [i].StartCallBack ();
				}
				Debug.Log(StringExtensions.Magenta("GameDatas.Ready"));
			}

			if (_logoImage !=null) {
				while (Time.time - starttime < _logoTime) {
					yield return null;
				}
				_logoImage.DOFade (0, 1f).SetEase (Ease.Linear);
				yield return new WaitForSecondsRealtime (1f);
			}
			if (_root != null) {
				Debug.Log("RootManager.Load");
				string resources_path = "nodedatas";
				var data = RootManager.RootManager.ReadData(resources_path);
				Debug.Log(StringExtensions.Magenta("RootManager.Start"));
				Type type = System.Type.GetType ("CoreSystem.RootManager.DefaultNodeEventClass");
				CoreSystem.RootManager.RootManagerEvent event_class = null;
				if (type != null) {
					event_class = Activator.CreateInstance (type) as CoreSystem.RootManager.RootManagerEvent;
				} else {
					event_class = new CoreSystem.RootManager.RootManagerEvent ();
				}
				_root.StartRootManager (data, event_class, new CoreSystem.RootManager.DefaultRootClass {},SetClassData());
			} else {
				Debug.Log(StringExtensions.Magenta("GameStarter.CoreModalControl.Start"));
				yield return null;
				CoreModalControl.IsReady = true;
			}
		}
		private void Update()
		{
		}

		public HashSet<EventClassBase> SetClassData()
		{
			HashSet<EventClassBase> events = new HashSet<EventClassBase> ();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies ();
			foreach (Assembly assembly in assemblies) {
				foreach (Type attrType in assembly.GetTypes()) {
					if (attrType.GetCustomAttributes (typeof(RootManager.RootManagerEventAttribute), true).Length > 0) {
						events.Add((EventClassBase)Activator.CreateInstance (attrType));
					}
				}
			}
			Debug.Log ("SetClassData= "+events.Count);
			return events;
		}

		public T[] FindObjectOfInterfaces<T>() where T:class
		{
			List<T> list = new List<T>();
			MonoBehaviour[] scripts = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
			foreach (var script in scripts)
			{
				if(script is T) list.Add(script as T);
			}
			return list.ToArray();
		}
	}
}
