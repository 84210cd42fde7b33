using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// Persistence helper: JSON of the [DataContract] sets, save files, PlayerPrefs and byte
	/// encryption.
	/// A save file lives in Application.persistentDataPath and holds two lines of JSON: the
	/// GameDataSaveSetHeader first (so the slot list reads it alone), then the GameDataSaveSet.
	/// </summary>
	public static class BinaryLoad
	{
		private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
		{
			// The saved values replace whatever the constructors put in.
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		/// <summary>
		/// Returns default(T) when the text is not valid for T.
		/// </summary>
		public static T JsonToObject<T>(string json)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(json, _settings);
			}
			catch (Exception e)
			{
				Debug.LogWarning("JsonToObject<" + typeof(T).Name + "> " + e.Message);
				return default(T);
			}
		}

		public static string ObjectToJson(object obj, bool pretty)
		{
			return JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, _settings);
		}

		/// <summary>
		/// File name of user save slot n (0 is the quick-save slot).
		/// </summary>
		public static string GetSaveUserName(int n)
		{
			return string.Format("save{0}.dat", n);
		}

		public static string GetSavePath(string name)
		{
			return Path.Combine(Application.persistentDataPath, name);
		}

		public static bool IsSaveData(string name)
		{
			return File.Exists(GetSavePath(name));
		}

		public static void WriteToJsonSaveData(GameDataSaveSetHeader header, GameDataSaveSet saves, string name)
		{
			string path = GetSavePath(name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, ObjectToJson(header, false) + "\n" + ObjectToJson(saves, false) + "\n", Encoding.UTF8);
		}

		/// <summary>
		/// Reads the header line only. Throws when the file is missing or broken.
		/// </summary>
		public static GameDataSaveSetHeader ReadToJsonSaveHead(string name)
		{
			using (var reader = new StreamReader(GetSavePath(name), Encoding.UTF8))
			{
				var header = JsonConvert.DeserializeObject<GameDataSaveSetHeader>(reader.ReadLine(), _settings);
				if (header == null)
				{
					throw new InvalidDataException("save header " + name);
				}
				return header;
			}
		}

		/// <summary>
		/// Reads the data line. Returns null when the file is missing or broken.
		/// </summary>
		public static GameDataSaveSet ReadToJsonSaveData(string name)
		{
			if (!IsSaveData(name))
			{
				Debug.LogWarning("ReadToJsonSaveData: no file " + name);
				return null;
			}
			string[] lines = File.ReadAllLines(GetSavePath(name), Encoding.UTF8);
			if (lines.Length < 2)
			{
				return null;
			}
			return JsonToObject<GameDataSaveSet>(lines[1]);
		}

		public static void DeleteSaveUser(int n)
		{
			string path = GetSavePath(GetSaveUserName(n));
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// T read from the JSON kept under a PlayerPrefs key; def when the key is absent or broken.
		/// </summary>
		public static T GetPlayerPrefs<T>(string name, T def)
		{
			if (!PlayerPrefs.HasKey(name))
			{
				return def;
			}
			T data = JsonToObject<T>(PlayerPrefs.GetString(name));
			return data != null ? data : def;
		}

		public static void SetPlayerPrefs(string name, object obj, bool pretty)
		{
			PlayerPrefs.SetString(name, ObjectToJson(obj, pretty));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// AES with the SHA-256 of the key as key and the MD5 of the key as IV, so the same key
		/// always decrypts what it encrypted.
		/// </summary>
		public static byte[] EncryptBytes(byte[] data, string key)
		{
			using (Aes aes = CreateAes(key))
			using (ICryptoTransform t = aes.CreateEncryptor())
			{
				return t.TransformFinalBlock(data, 0, data.Length);
			}
		}

		public static byte[] DecryptBytes(byte[] data, string key)
		{
			using (Aes aes = CreateAes(key))
			using (ICryptoTransform t = aes.CreateDecryptor())
			{
				return t.TransformFinalBlock(data, 0, data.Length);
			}
		}

		private static Aes CreateAes(string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key ?? string.Empty);
			Aes aes = Aes.Create();
			aes.Key = SHA256.HashData(k);
			aes.IV = MD5.HashData(k);
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			return aes;
		}
	}
}
