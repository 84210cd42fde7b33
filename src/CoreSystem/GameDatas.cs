using System;
using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// Central game-data manager: session state (play time, debug switches, load flag), the save
	/// slot list and the save/load operations on the user and system data.
	/// System data and options live in PlayerPrefs; user saves are files (see BinaryLoad).
	/// </summary>
	public class GameDatas
	{
		/// <summary>
		/// Summary of one save slot for the save/load screens.
		/// </summary>
		public class SaveLoadAttach
		{
			public UserSavedataAttach attach;
			/// <summary>Thumbnail PNG bytes, or null.</summary>
			public byte[] image;

			public SaveLoadAttach(UserSavedataAttach attach, byte[] image)
			{
				this.attach = attach;
				this.image = image;
			}
		}

		/// <summary>Slot 0 is the quick-save slot, then 11 pages of 10.</summary>
		public const int SaveSlotCount = 111;
		public const string SystemDataKey = "systemdata";
		public const string OptionDataKey = "optiondata";

		private static GameDatas _instance = null;

		public static GameDatas Instance
		{
			get { return _instance; }
		}

		/// <summary>True right after a save was loaded, until the graph leaves that node.</summary>
		public static bool isLoaded = false;
		public static int debugLevel = 0;
		public static bool[] debugSwitch = new bool[24];
		/// <summary>When the current play session started.</summary>
		public static DateTime startPlayTimes = DateTime.Now;
		/// <summary>Ticks played before the current session.</summary>
		public static long gamePlayTimes = 0;

		public string gameVersion = string.Empty;
		public SaveLoadAttach[] savedataList = new SaveLoadAttach[SaveSlotCount];

		private GameDataSystem _system;
		private GameDataValue _value;

		/// <summary>
		/// Creates the manager once and loads the system data and options kept from earlier runs.
		/// </summary>
		public static GameDatas GetInstance(GameDataSystem system, GameDataValue value)
		{
			if (_instance == null)
			{
				_instance = new GameDatas(system, value);
			}
			return _instance;
		}

		private GameDatas(GameDataSystem system, GameDataValue value)
		{
			_system = system;
			_value = value;
			_system.LoadDataPf(SystemDataKey);
			OptionSaveSet.Save = BinaryLoad.GetPlayerPrefs<OptionDataSet>(OptionDataKey, new OptionDataSet());
			debugLevel = OptionSaveSet.Save.debugLevel;
		}

		/// <summary>
		/// Start-up initialisation: clears the load flag, the slot list and the play time.
		/// </summary>
		public void GameDatasInit()
		{
			isLoaded = false;
			savedataList = new SaveLoadAttach[SaveSlotCount];
			startPlayTimes = DateTime.Now;
			gamePlayTimes = 0;
		}

		/// <summary>
		/// Per-start initialisation (game start and every title): the user data starts as a new
		/// game. The node position is kept, since the graph is running from it.
		/// </summary>
		public void ProcessInit()
		{
			GameDataSaveSet saves = GameDataSaveSet.GetInstance();
			saves.datas.userControlDataSet = new UserControlDataSet();
			saves.SetLive();
			saves.datas.userDataSet.OnDataReset();
			saves.datas.userDataSet.OnDataResetData(null);
			_value.Start();

			var root = saves.rootManagerSaveSet;
			root.addInit();
			root.SaveName = string.Empty;
			root.SaveSubName = string.Empty;
			root.over = string.Empty;
			root.overflag = new string[root.overflag.Length];
			root.recallList.Clear();
			root.isNodes.Clear();
			root.debug = -1;

			isLoaded = false;
			startPlayTimes = DateTime.Now;
			gamePlayTimes = 0;
		}

		/// <summary>
		/// Writes the current user data to slot n, with its summary and the thumbnail.
		/// </summary>
		public void SaveUserDatas(int n, Texture2D shot)
		{
			var attach = (UserSavedataAttach)_value.GetAttach();
			_value.SetSaveInfomationData(attach, false);
			_value.SetAttach(Application.productName, attach, shot != null ? shot.EncodeToPNG() : null);
			_value.SaveData(BinaryLoad.GetSaveUserName(n));
			if (n > 0)
			{
				OptionSaveSet.Save.newUserNo = n;
			}
			Debug.Log("SaveUserDatas(" + n + ") " + attach);
		}

		/// <summary>
		/// Re-reads slot n's header into savedataList (null when the slot is empty or not ours).
		/// </summary>
		public void saveloadUserCheckAdd(int n)
		{
			string name = BinaryLoad.GetSaveUserName(n);
			savedataList[n] = BinaryLoad.IsSaveData(name) ? (SaveLoadAttach)_value.GetSaveDataAttach(name) : null;
		}

		public void SaveloadUserCheckAll()
		{
			for (int i = 0; i < savedataList.Length; i++)
			{
				saveloadUserCheckAdd(i);
			}
		}

		/// <summary>
		/// Stores the system data and the options so they survive a restart.
		/// </summary>
		public void SaveSystemDatas()
		{
			_system.SaveDataPf(SystemDataKey, false);
			OptionSaveSet.Save.debugLevel = debugLevel;
			BinaryLoad.SetPlayerPrefs(OptionDataKey, OptionSaveSet.Save, false);
		}

		/// <summary>
		/// Loads slot n and resumes the game there: the node graph enters the saved node again
		/// and, with isLoaded set, the story continues from the saved cut.
		/// </summary>
		public void loadProcess(int n)
		{
			string name = BinaryLoad.GetSaveUserName(n);
			GameDataSaveSet loaded = BinaryLoad.ReadToJsonSaveData(name);
			if (loaded == null)
			{
				Debug.LogWarning("loadProcess(" + n + ") no data");
				return;
			}
			GameDataSaveSetHeader header = BinaryLoad.ReadToJsonSaveHead(name);
			GameDataSaveSet.GetInstance().Set(loaded);
			_value.SetAttache(new UserSavedataAttach(header.attache));
			_value.Loaded();

			gamePlayTimes = header.attache != null ? header.attache.playTime : 0;
			startPlayTimes = DateTime.Now;
			isLoaded = true;
			Debug.Log("loadProcess(" + n + ") " + loaded.rootManagerSaveSet.currentNode.file + "." + loaded.rootManagerSaveSet.currentNode.guid);

			if (RootManager.RootManager.Instance != null)
			{
				RootManager.RootManager.startRootNode();
			}
		}
	}
}
