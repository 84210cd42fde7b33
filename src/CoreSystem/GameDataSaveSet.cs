using System.Runtime.Serialization;
using CoreSystem.AdvSystem;
using CoreSystem.RootManager;

namespace CoreSystem
{
	/// <summary>
	/// The user's save set: what one save slot holds (user data sets, story position, node
	/// position). One live instance, GameDataSaveSet.Instance.
	/// </summary>
	[DataContract]
	public class GameDataSaveSet
	{
		/// <summary>
		/// The user data sets (backed up as JSON by GameDataValue.Stor/Restor).
		/// </summary>
		[DataContract]
		public class SaveSet
		{
			[DataMember]
			public UserDataSet userDataSet;
			[DataMember]
			public UserControlDataSet userControlDataSet;

			public SaveSet()
			{
				userDataSet = new UserDataSet();
				userControlDataSet = new UserControlDataSet();
			}
		}

		private static GameDataSaveSet _instance;

		public static GameDataSaveSet Instance
		{
			get { return _instance; }
		}

		public static GameDataSaveSet GetInstance()
		{
			if (_instance == null)
			{
				_instance = new GameDataSaveSet();
				_instance.SetLive();
			}
			return _instance;
		}

		[DataMember]
		public SaveSet datas;
		[DataMember]
		public AdvDataControlUser advDataControlUser;
		[DataMember]
		public RootManagerSaveSet rootManagerSaveSet;

		/// <summary>JSON snapshot of datas, kept in memory only.</summary>
		[IgnoreDataMember]
		public string backup;

		public GameDataSaveSet()
		{
			datas = new SaveSet();
			advDataControlUser = new AdvDataControlUser();
			rootManagerSaveSet = new RootManagerSaveSet();
			backup = string.Empty;
		}

		/// <summary>
		/// Takes over the contents of a loaded set, keeping this object as the live instance.
		/// </summary>
		public void Set(GameDataSaveSet d)
		{
			datas = d.datas;
			advDataControlUser = d.advDataControlUser;
			rootManagerSaveSet = d.rootManagerSaveSet;
			rootManagerSaveSet.addInit();
			SetLive();
		}

		/// <summary>
		/// Points the data-set singletons (BaseDataSet.Save) at this set's data.
		/// </summary>
		public void SetLive()
		{
			BaseDataSet<UserDataSet>.Save = datas.userDataSet;
			BaseDataSet<UserControlDataSet>.Save = datas.userControlDataSet;
		}
	}
}
