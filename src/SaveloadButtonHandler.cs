using System;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

/// <summary>
/// Draws one save slot button: number, save name, save time, play time, thumbnail and the newest
/// mark. An empty slot shows "NO DATA" and no thumbnail.
/// </summary>
public class SaveloadButtonHandler : CoreMonoBehaviour
{
    [SerializeField, SetComponent("Number")]
    private Text _number;
    [SerializeField, SetComponent("Name")]
    private Text _name;
    [SerializeField, SetComponent("Time")]
    private Text _time;
    [SerializeField, SetComponent("PlayTime")]
    private Text _playTime;
    [SerializeField, SetComponent("Thumbnail")]
    private RawImage _thumbnail;
    [SerializeField, SetComponent("New")]
    private GameObject _new;

    public int number;

    /// <summary>
    /// Draws slot n (0 is the quick slot). Any slot can be chosen: SaveLoadControl.OnSaveLoad
    /// ignores an empty slot in Load mode.
    /// </summary>
    public void SetData(int n, GameDatas.SaveLoadAttach data, bool isNew, SaveLoadControl.ModeType mode)
    {
        number = n;
        _number.text = NumberText(n);
        DrawAttach(data, _name, _time, _playTime, _thumbnail);
        _new.SetActive(isNew);
    }

    public static string NumberText(int n)
    {
        return n == 0 ? "QUICK" : "No.{0:000}".Params(n);
    }

    /// <summary>
    /// Play time from ticks, hours including whole days, e.g. 26:03:04.
    /// </summary>
    public static string PlayTimeText(long ticks)
    {
        TimeSpan t = new TimeSpan(ticks);
        return "プレイ時間 {0}:{1:00}:{2:00}".Params((t.Days * 24) + t.Hours, t.Minutes, t.Seconds);
    }

    /// <summary>
    /// Shared by the slot buttons and the info panel. Null data clears the texts and hides the
    /// thumbnail.
    /// </summary>
    public static void DrawAttach(GameDatas.SaveLoadAttach data, Text name, Text time, Text playTime, RawImage thumbnail)
    {
        if (data == null)
        {
            name.text = "NO DATA";
            time.text = string.Empty;
            playTime.text = string.Empty;
            thumbnail.texture = null;
            thumbnail.enabled = false;
            return;
        }

        name.text = data.attach.name;
        time.text = data.attach.saveTime;
        playTime.text = PlayTimeText(data.attach.playTime);
        if (data.image != null && data.image.Length > 0)
        {
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(data.image);
            thumbnail.texture = tex;
            thumbnail.enabled = true;
        }
        else
        {
            thumbnail.texture = null;
            thumbnail.enabled = false;
        }
    }
}
