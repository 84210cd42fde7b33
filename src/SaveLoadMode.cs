/*
 * Holds the thumbnail that saves store and makes the actual save and load calls into GameDatas.
 * Quick save and quick load always use slot 0, while UserSaveCallback and UserLoadCallback first
 * convert a row index with GetSaveNumber. SnapScreen fills the thumbnail that both save paths
 * write, and the static OnShow and OnHide overloads forward to SaveLoadControl.
 */
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using SoundManager = CoreSystem.SoundManager;
using UnityEngine;

// ReSharper disable once InconsistentNaming
[AddComponentMenu("Core/SaveLoadMode")]
public class SaveLoadMode : CoreMonoBehaviour
{
    /// <summary>SE</summary>
    [SerializeField]
    private AudioClip _execAudio;

    /// <summary>プレビュー用サムネイル</summary>
    Texture2D _shot;
    /// <summary>
    /// The next save stores whatever texture is held here, including one assigned from outside.
    /// </summary>
    public Texture2D shot
    {
        get { return _shot;}
        set { _shot = value; }
    }
    bool _isOpen   = false;

    void Start()
    {
    }

    void Update()
    {
    }

    public IEnumerator SnapScreen()
    {
        // Waits for the end of the frame so that ReadPixels reads the finished rendered frame.
        yield return new WaitForEndOfFrame();
        Debug.Log("Screen= {0}x{1}".Params(Screen.width, Screen.height));
        // The previous thumbnail is destroyed before it is replaced.
        if (_shot != null) Destroy(_shot);
        _shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        // The full-screen capture is scaled down to a 320×180 thumbnail.
        TextureScale.Bilinear(_shot, 320, 180);
        Debug.Log("m_shot= {0}x{1}".Params(_shot.width, _shot.height));
    }

    // コールバック関数
    public void QuickSaveCall(bool b)
    {
        StartCoroutine(QuickSaveShow(b));
    }

    IEnumerator QuickSaveShow(bool sp)
    {
        // sp decides whether a fresh snapshot is taken; when it is false, the current _shot is
        // saved as it is.
        if (sp)
        {
            yield return StartCoroutine(SnapScreen());
        }
        if (CoreSystem.OptionSaveSet.Save.defaultOption.quickSaveDialog)
        {
            DialogControl.QueueDialog("クイックセーブしますか?", string.Empty, (b) =>
            {
                if (b)
                {
                    var soundManager = SoundManager.SoundManager5.Instance;
                    soundManager.PlaySystem(_execAudio);
                    DialogControl.QueueDialog("セーブしています", string.Empty, QuickSaveShowCallback, 0.0f);
                }
            });
        }
        else
        {
            DialogControl.QueueDialog("セーブしています", string.Empty, QuickSaveShowCallback, 0.0f);
        }
    }

    private void QuickSaveShowCallback(bool b)
    {
        // Ignores the dialog result. Slot 0 is written with the thumbnail and recorded, and then
        // the system data is saved.
        CoreSystem.GameDatas.Instance.SaveUserDatas(0, _shot);
        CoreSystem.GameDatas.Instance.saveloadUserCheckAdd(0);
        CoreSystem.GameDatas.Instance.SaveSystemDatas();
    }

    public bool IsQuickLoadCall()
    {
        return CoreSystem.GameDatas.Instance.savedataList[0] != null;
    }

    /// <summary>
    /// クイックロードの実行
    /// </summary>
    /// <returns>読み込みに成功した場合は true 、 失敗した場合は false 。</returns>
    public bool QuickLoadCall()
    {
        // Returns true whenever slot 0 holds data, even if the confirmation dialog is declined
        // later; false means there is nothing to load.
        if (CoreSystem.GameDatas.Instance.savedataList[0] != null)
        {
            if (CoreSystem.OptionSaveSet.Save.defaultOption.quickLoadDialog)
            {
                DialogControl.QueueDialog("クイックロードしますか?", string.Empty, (b) =>
                {
                    if (b)
                    {
                        StartCoroutine(QuickLoadCallback());
                    }
                }, DialogControl.Mode.YesNo, true);
            }
            else
            {
                StartCoroutine(QuickLoadCallback());
            }
            return true;
        }
        return false;
    }

    private IEnumerator QuickLoadCallback()
    {
        // When the front view exists, its close motion is awaited so that the load starts only
        // after the screen has closed.
        GameObject g = GameObject.Find("CoreSystem/FrontView");
        if (g != null)
        {
            FrontView fv = g.GetComponent<FrontView>();
            yield return StartCoroutine(fv.CloseMotion(0.4f));
        }

        CoreSystem.GameDatas.Instance.loadProcess(0);
    }

    //センターのセーブ用　番号の差異あり
    public void UserSaveCallback(int n)
    {
        // n is a list row index, and GetSaveNumber turns it into the slot number used for storage.
        int count = CoreSystem.OptionSaveSet.Save.GetSaveNumber(n);
        CoreSystem.GameDatas.Instance.SaveUserDatas(count, shot);
        CoreSystem.GameDatas.Instance.saveloadUserCheckAdd(count);
        CoreSystem.GameDatas.Instance.SaveSystemDatas();
    }

    //センターのロード用　番号の差異あり
    public IEnumerator UserLoadCallback(int n)
    {
        GameObject g = GameObject.Find("CoreSystem/FrontView");
        if (g != null)
        {
            FrontView fv = g.GetComponent<FrontView>();
            // Waits for the front view's 0.4 s close motion, as quick load does.
            yield return StartCoroutine(fv.CloseMotion(0.4f));
        }

        int count = CoreSystem.OptionSaveSet.Save.GetSaveNumber(n);
        CoreSystem.GameDatas.Instance.loadProcess(count);
    }

    public static void OnShow(SaveLoadControl.ModeType m)
    {
        // b defaults to false, meaning the screen was not opened from the title, so the Home
        // button stays usable.
        OnShow(m, false);
    }

    public static void OnShow(SaveLoadControl.ModeType m, bool b)
    {
        SaveLoadControl.OnShow(m, b);
    }

    public static void OnHide(GameObject o)
    {
        SaveLoadControl.OnHide(o);
    }
}
