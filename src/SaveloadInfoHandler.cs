/*
 * Fills the slot-detail panel. SetData stores the slot number and shows its number text only when
 * data exists. It then lets SaveloadButtonHandler.DrawAttach draw the name, time, play time and
 * thumbnail, and shows the New marker from isNew.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

/// <summary>
/// Details of the selected save slot. SetData(0, null, false) clears it.
/// </summary>
public class SaveloadInfoHandler : CoreMonoBehaviour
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

    public void SetData(int n, GameDatas.SaveLoadAttach data, bool isNew)
    {
        number = n;
        _number.text = data != null ? SaveloadButtonHandler.NumberText(n) : string.Empty;
        SaveloadButtonHandler.DrawAttach(data, _name, _time, _playTime, _thumbnail);
        // The name is blanked after DrawAttach, so an empty slot shows no name whatever DrawAttach
        // wrote.
        if (data == null)
        {
            _name.text = string.Empty;
        }
        _new.SetActive(isNew);
    }
}
