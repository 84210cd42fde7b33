namespace CoreSystem
{
	/// <summary>
	/// System-data twin of GameDataValue: wraps the SystemDataSet kept across plays.
	/// </summary>
	public class GameDataSystem : GameDatasData<SystemDataSet>, IGameDataSystem
	{
		public GameDataSystem(SystemDataSet s)
		{
			saves = s;
		}

		/// <summary>
		/// Reads the system data stored under the key, keeping the current data when there is
		/// none, and makes it SystemDataSet.Save.
		/// </summary>
		public void LoadDataPf(string name)
		{
			saves = BinaryLoad.GetPlayerPrefs<SystemDataSet>(name, saves);
			saves.Update();
		}
	}
}
