using UnityEngine;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CoreSystem.AdvSystem {
	/// <summary>
	/// セーブ、ロードスクリプト
	/// </summary>
	public class AdvDataSaveLoad {
		public AdvDataSaveLoad() {
		}

		public object LoadFromBinaryFile(string path) {
			var file = new FileStream(path,FileMode.Open,FileAccess.Read);
			var bf = new BinaryFormatter();
			object obj = bf.Deserialize(file);
			file.Close();
			return obj;
		}

		public void SaveToBinaryFile(object obj, string path) {

			var file = new FileStream(path, FileMode.Create, FileAccess.Write);
			var bf = new BinaryFormatter();
			bf.Serialize(file, obj);
			file.Close();

		}
		public object LoadFromBinaryResources(string path) {
			var data = Resources.Load (path) as TextAsset;

			var file = new MemoryStream(data.bytes);
			var bf = new BinaryFormatter();
			object obj = bf.Deserialize(file);
			file.Close();
			return obj;
		}
	}
}
