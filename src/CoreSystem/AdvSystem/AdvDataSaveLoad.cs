/*
 * Reads and writes whole object graphs as BinaryFormatter data, either to files on disk or from a
 * TextAsset under Resources. File loads pass every type name through SaveTypesBinder, which
 * accepts only this assembly's types, primitives, strings, and arrays or List<T> of those. The
 * caller casts the returned object itself.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CoreSystem.AdvSystem {
	/// <summary>
	/// セーブ、ロードスクリプト
	/// </summary>
	public class AdvDataSaveLoad {
		public AdvDataSaveLoad() {
		}

		public object LoadFromBinaryFile(string path) {
			// FileMode.Open throws if the path does not exist, and the using declaration disposes
			// the stream on any exception.
			using var file = new FileStream(path,FileMode.Open,FileAccess.Read);
			var bf = new BinaryFormatter { Binder = new SaveTypesBinder() };
			object obj = bf.Deserialize(file);
			file.Close();
			return obj;
		}

		public void SaveToBinaryFile(object obj, string path) {

			using var file = new FileStream(path, FileMode.Create, FileAccess.Write);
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

		/// <summary>
		/// A save file may only build the game's own types, primitives, strings, and arrays and lists of them.
		/// </summary>
		class SaveTypesBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// Passing true makes Type.GetType throw for an unknown type name instead of
				// returning null.
				var type = Type.GetType(typeName + ", " + assemblyName, true);
				if (!IsSaveType(type)) throw new SerializationException("Type not allowed in a save file: " + type);
				return type;
			}

			static bool IsSaveType(Type t) {
				// Arrays and lists are judged by their element type through recursion, so int[][]
				// or List<string[]> pass. A Dictionary<string,int> fails, because only List<> is
				// unwrapped and its own assembly is not this one.
				if (t.IsArray) return IsSaveType(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSaveType(t.GetGenericArguments()[0]);
				return t.Assembly == typeof(AdvDataSaveLoad).Assembly || t.IsPrimitive || t == typeof(string);
			}
		}
	}
}
