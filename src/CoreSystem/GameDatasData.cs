using System.Runtime.Serialization;

namespace CoreSystem
{
	/// <summary>
	/// Wrapper of one data object (user save set or system data) with its PlayerPrefs storage.
	/// </summary>
	[DataContract]
	public class GameDatasData<T>
	{
		[DataMember]
		protected T saves;

		/// <summary>
		/// Stores the data as JSON under a PlayerPrefs key (d: indented JSON).
		/// </summary>
		public void SaveDataPf(string name, bool d)
		{
			BinaryLoad.SetPlayerPrefs(name, saves, d);
		}
	}
}
