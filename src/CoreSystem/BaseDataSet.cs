using System.Runtime.Serialization;

namespace CoreSystem
{
	/// <summary>
	/// Base of the save-data sets. Each set type keeps one live instance: Save and Instance are
	/// the same value under two names, and every newly built set (also one built while reading
	/// JSON) becomes it.
	/// </summary>
	[DataContract]
	public class BaseDataSet<T> where T : new()
	{
		private static T _instance;

		public static T Instance
		{
			get { return _instance; }
			set { _instance = value; }
		}

		/// <summary>
		/// The live set; built on first use when none exists yet.
		/// </summary>
		public static T Save
		{
			get
			{
				if (_instance == null)
				{
					_instance = new T();
				}
				return _instance;
			}
			set { _instance = value; }
		}

		public BaseDataSet()
		{
			if (this is T)
			{
				_instance = (T)(object)this;
			}
		}
	}
}
