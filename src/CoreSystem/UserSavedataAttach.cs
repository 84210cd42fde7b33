using System;
using System.Runtime.Serialization;

namespace CoreSystem
{
	/// <summary>
	/// Summary of a save slot kept in its header: title, save time and play time.
	/// </summary>
	[Serializable, DataContract]
	public class UserSavedataAttach
	{
		[DataMember]
		public string name;
		[DataMember]
		public string saveTime;
		/// <summary>Ticks played.</summary>
		[DataMember]
		public long playTime;

		public UserSavedataAttach()
		{
			name = string.Empty;
			saveTime = string.Empty;
			playTime = 0;
		}

		/// <summary>
		/// A null source gives the empty summary.
		/// </summary>
		public UserSavedataAttach(UserSavedataAttach d) : this()
		{
			if (d != null)
			{
				name = d.name;
				saveTime = d.saveTime;
				playTime = d.playTime;
			}
		}

		public override string ToString()
		{
			return string.Format("{0} {1} {2}", saveTime, name, new TimeSpan(playTime));
		}
	}
}
