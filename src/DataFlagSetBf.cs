using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

using CoreSystem.SoundManager;

#if USD_DOTWEEN
using DG.Tweening;
#endif
#if UNITY_TIMELINE
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Experimental.Director;
#endif
using UnityEngine.SceneManagement;

[Serializable]
public class DataFlagSetBf{
	public Dictionary<string,string> data;
	[NonSerialized]
	private char token = '!';
	#region 入力値処理
	public DataFlagSetBf()
	{
		data = new Dictionary<string, string> ();
	}
	public DataFlagSetBf(DataFlagSetBf d)
	{
		data = new Dictionary<string, string> ();
		foreach (var item in d.data) {
			data.Add (item.Key, item.Value);
		}
	}
	public object this[string name]
	{
		get{ return ToObjectValues (data [name]); }
		set{ SetValues (name, value); }
	}
	/// <summary>
	/// データのすべてのキーを取得します
	/// </summary>
	public Dictionary<string,string>.KeyCollection Keys
	{
		get{ return data.Keys;}
	}

	public void AddFlag(DataFlagSetBf d)
	{
		if (d != null) {
			foreach(var item in d.data) data.Add (item.Key,item.Value);
		}
	}
	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="name">Name.</param> データ値名
	/// <param name="value">Value.</param> キーがない場合はこの値を返す
	public T GetValue<T>(string name,T value)
	{
		return data.ContainsKey(name) ? (T)ToObjectValues(data[name]) : value;
	}
	public bool ContainsKey(string str)
	{
		return data.ContainsKey (str);
	}
	public void ContainsKeyValue(string name, object value)
	{
		if (data.ContainsKey (name)) {
			SetValues (name, value);
		}
	}
	public void CreateFlg(string name, object value)
	{
		if (!data.ContainsKey (name)) {
			SetValues (name, value);
		}
	}
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> ret = new Dictionary<string, object> ();
		foreach (var item in data) {
			ret.Add(item.Key,ToObjectValues(item.Value));
		}
		return ret;
	}
	public void ToObjectCopy(Dictionary<string,object> obj)
	{
		foreach (var item in data) {
			obj.Add(item.Key,ToObjectValues(item.Value));
		}
	}
	//変更
	private void SetValues(string name,object value)
	{
		data [name] = string.Format("{0}{1}{2}",value.GetType(),token,value.ToString());
	}

	private object ToObjectValues(string str)
	{
		string[] split = str.Split (token, 2);
		switch(split[0])
		{
		default:return ((split[1]));
		case "System.Boolean":return bool.Parse(split[1]);
		case "System.Int32":return int.Parse(split[1]);
		case "System.Single":	return  float.Parse(split[1]);
		case "System.Double":	return  double.Parse(split[1]);
		}
	}
	private Type GetTypeValues(string name)
	{
		if (data.ContainsKey (name)) {
			string[] split = data [name].Split (token);
			switch (split [0]) {
			default:return typeof(string);
			case "System.Boolean":return typeof(bool);
			case "System.Int32": return typeof(int);
			case "System.Single":return typeof(float);
			case "System.Double":return typeof(double);
			}
		}
		return null;
	}


	#endregion
}
