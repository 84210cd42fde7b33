/*
 * Top-level saved settings: window mode, current user and page, info strings, serial codes, and
 * the default, adventure, battle and dungeon option groups. The constructor gives each group a
 * fresh instance with its own defaults and sets user number 1 and new user number -1.
 */
using System.Runtime.Serialization;
using CoreSystem;
using UnityEngine;

namespace CoreSystem
{
	[DataContract]
	public class OptionDataSet
	{
		[DataMember]
		public bool fullScreen;

		[DataMember]
		public int currentUserNo;

		[DataMember]
		public string currentUserName;

		[DataMember]
		public int newUserNo;

		[DataMember]
		public int currentUserPage;

		[DataMember]
		public int debugLevel;

		[DataMember]
		public string systemInfo;

		[DataMember]
		public string systemInfo2;

		[DataMember]
		public DefaultDataSet defaultOption;

		[DataMember]
		public AdvOptionDataSet advOption;

		[DataMember]
		public BattleOptionDataSet battleOption;

		[DataMember]
		public DungeonOptionDataSet dungeonOption;

		[DataMember]
		public string gameSeriale;

		[DataMember]
		public string eqCode;

		[DataMember]
		public string productName;

		public OptionDataSet()
		{
			fullScreen = false;
			currentUserNo = 1;
			currentUserName = string.Empty;
			newUserNo = -1;
			currentUserPage = 0;
			debugLevel = 0;
			systemInfo = string.Empty;
			systemInfo2 = string.Empty;
			defaultOption = new DefaultDataSet();
			advOption = new AdvOptionDataSet();
			battleOption = new BattleOptionDataSet();
			dungeonOption = new DungeonOptionDataSet();
		}

		/// <summary>
		/// Wraps the user number into the range 1 to n. For example, user 7 with n 3 gives (6 % 3)
		/// + 1 = 1, and a user number of 0 or less gives 0.
		/// </summary>
		public int GetSaveTarget(int n)
		{
			if (currentUserNo > 0)
			{
				return (currentUserNo - 1) % n + 1;
			}
			return 0;
		}

		/// <summary>
		/// Counts ten slots per page, so page 2 slot 3 gives 23; a zero or negative n is returned
		/// unchanged.
		/// </summary>
		public int GetSaveNumber(int n)
		{
			if (n > 0)
			{
				return currentUserPage * 10 + n;
			}
			return n;
		}

		public void SetSeriale(string s, string n)
		{
			gameSeriale = s;
			eqCode = n;
		}

		public object OnTestOutPut()
		{
			return this;
		}
	}
}
