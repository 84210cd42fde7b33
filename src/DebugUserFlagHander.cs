/*
 * Shows the user flag table from the save data as fixed-width text and highlights entries that
 * match the two input fields. It can also add the add field's text to the scene log or remove it,
 * redrawing afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

using NP.Utility;
using CoreSystem;

/// <summary>
/// Debugメニュー用 ユーザーフラグ確認ハンドラ
/// </summary>
public class DebugUserFlagHander : MonoBehaviour
{
	/// <summary>
	/// 情報渡し
	/// </summary>
	[SerializeField] Text _text;

	/// <summary>
	/// 入力項目(追加削除用)
	/// </summary>
	[SerializeField] InputField _addInput;

	/// <summary>
	/// 入力項目(検索用)
	/// </summary>
	[SerializeField] InputField _findInput;

	string _finds = string.Empty;

	void Start () {
		OnChange();
	}

	void Update () {

	}

	public void OnChange()
	{
        _text.text = string.Empty;
        var flagList = BaseDataSet<UserControlDataSet>.Save.Flg.ToDictionary();
        foreach (var val in flagList)
        {
            string entry = string.Format("{0}={1}", val.Key, val.Value);
            // Padding with spaces and then cutting to 20 characters gives every entry the same
            // width: "a=1" becomes "a=1" plus 17 spaces, and anything longer than 20 characters is
            // cut short.
            entry = entry + "                              ";
            entry = entry.Substring(0, 20);
            // The comparison uses the padded 20-character entry, and the bold and color tags nest
            // when both apply.
            if (entry == _addInput.text)
            {
                entry = "<b>" + entry + "</b>";
            }
            if (!string.IsNullOrEmpty(_findInput.text) && entry.IndexOf(_findInput.text) != -1)
            {
                entry = "<color=red>" + entry + "</color>";
            }
            _text.text += entry;
        }
	}

    public void OnAddLog()
    {
        GameDataSaveSet.Instance.advDataControlUser.SetSceneLog(_addInput.text);
        OnChange();
    }

    public void OnRemoveLog()
    {
        GameDataSaveSet.Instance.advDataControlUser.RemoveSceneLog(_addInput.text);
        OnChange();
    }

}
