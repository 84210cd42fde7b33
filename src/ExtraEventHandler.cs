/*
 * Builds gallery pages for one Extra mode. SetData loads the mode's entries and totals the seen
 * and available image counts for the progress figure. It then gives the page handler the entry
 * count and UpdateLists as its page callback, and fills the 36 slots of the page stored in
 * ExtraMainControl.Pages. Each slot is a ButtonDatas made by GetLists, and click handlers read the
 * same list by button index to show an entry name or open the image viewer. Mode 0 builds image
 * entries with counters; other modes build scene entries without counters.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using CoreSystem.Expander;
using CoreSystem;
using DataSet;

public class ExtraEventHandler : CoreMonoBehaviour
{
    private LDExtraDataSet _datas;

    [SerializeField]
    private ExtraListHandler _lists;
    [SerializeField]
    private ExtraPageHandler _pages;

    public float maxCount;
    public float nowCount;
    [SerializeField]
    private int _mode;
    private List<ButtonDatas> _itemList = new List<ButtonDatas>();
    /// <summary>
    /// Data for one slot: index is the position in the data set, file is the thumbnail and stays
    /// empty while the entry is locked, and view is false for slots past the end.
    /// </summary>
    public class ButtonDatas
    {
        public int index;
        public string file;
        public string ident;
        public int now;
        public int max;
        public string name;
        public bool view;

        public ButtonDatas()
        {
            index = 0;
            ident = string.Empty;
            file = string.Empty;
            now = 0;
            max = 0;
            name = string.Empty;
            view = false;
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetData(int n)
    {
        _mode = n;
        var extra = new ExtraSceneDatas();
        _datas = extra.GetData(_mode);

        GetCount(_datas);

        // SetInitPages resets nowPage to 0, so the SetPages call right after it restores the page
        // remembered for this mode.
        _pages.SetInitPages(_datas.Count, nowCount, maxCount, UpdateLists);
        _pages.SetPages(ExtraMainControl.Pages[_mode]);
        _itemList = GetLists(ExtraMainControl.Pages[_mode]);
        _lists.SetData(_itemList);

        _pages.gameObject.SetActive(true);

        _pages.gameObject.SetActive(true);
    }

    /// <summary>
    /// nowCount sums the seen images from the save log and maxCount sums every entry's dataCount;
    /// the page handler turns them into a percentage.
    /// </summary>
    public void GetCount(LDExtraDataSet da)
    {
        nowCount = 0;
        maxCount = 0;

        for (int i = 0; i < da.Count; i++)
        {
            string n = da[i].ident;
            nowCount += (SystemDataSet.Save.advDataControl.GetImageLogCount(n));
            maxCount += da[i].dataCount;
        }
    }

    public void UpdateLists(int n)
    {
        // The page is stored in a static array, so it is kept when this mode's scene is loaded
        // again.
        ExtraMainControl.Pages[_mode] = n;
        _itemList = GetLists(ExtraMainControl.Pages[_mode]);
        _lists.SetData(_itemList);
    }

    /// <summary>
    /// 回想モードデータの1ページからのindexを作成
    /// </summary>
    /// <param name="pg"></param>
    /// <returns></returns>
    public List<ButtonDatas> GetLists(int pg)
    {
        List<ButtonDatas> ls = new List<ButtonDatas>();

        // Each page has 36 slots; page 2 covers indexes 72 to 107. Slots past the data end are
        // hidden and have now = -1.
        for (int i = 0; i < 36; i++)
        {
            int index = 36 * pg + i;
            ButtonDatas item = new ButtonDatas();
            item.index = index;

            if (index < _datas.Count)
            {
                var data = _datas[index];

                if (_mode == 0)
                {
                    item.ident = data.ident;
                    // An entry counts as unlocked when the save's image log has it, its ident is
                    // "open", or debug switch 0 is on. Locked entries keep an empty file, so their
                    // button shows no thumbnail.
                    if (!SystemDataSet.Save.advDataControl.CheckImageLog2(data.ident) && data.ident != "open" && !GameDatas.debugSwitch[0])
                    {
                    }
                    else
                    {
                        item.file = data.thum;
                    }

                    if(GameDatas.debugSwitch[0])
                    {
                        // With the debug switch on, each counter shows as complete.
                        item.now = data.dataCount;
                    }
                    else
                    {
                        item.now = SystemDataSet.Save.advDataControl.GetImageLogCount(data.ident);
                    }

                    item.max = data.dataCount;
                    item.view = true;
                }
                else
                {
                    // Here ident holds scene identifiers separated by semicolons; the trailing one
                    // is trimmed so "s1;s2;" gives s1 and s2. The whole array goes to
                    // CheckSceneLog2, and only the first part is kept in the slot.
                    string[] ident = data.ident.TrimEnd(';').Split(';');
                    item.ident = ident[0];

                    if (!SystemDataSet.Save.advDataControl.CheckSceneLog2(ident) && ident[0] != "open" && !GameDatas.debugSwitch[0])
                    {
                    }
                    else
                    {
                        item.file = data.thum;
                        // The name is set only when unlocked, so hovering a locked slot shows an
                        // empty title.
                        item.name = data.name;
                    }

                    {
                        // now = -1 hides the counter text on the button.
                        item.now = -1;
                        item.max = 0;
                        item.view = true;
                    }
                }
            }
            else
            {
                item.file = string.Empty;
                item.now = -1;
                item.max = 0;
                item.view = false;
            }

            ls.Add(item);
        }

        return ls;
    }

    public void OnInfomationShow(ButtonEventData ev)
    {
        Debug.Log("OnInfomationShow");

        //テキスト署名更新
        var it = _itemList[ev.buttonIndex];
        // Empty slots leave the title unchanged.
        if (it.view)
        {
            _pages.SetInfomation(it.name);
        }
    }

    public void OnViewShow(ButtonEventData ev)
    {
        var it = _itemList[ev.buttonIndex];

        //全体モードではCGモードを呼び出さない
        if(it.view && _mode == 0)
        {
            // A slot opens the viewer only when it has a thumbnail, unless debug switch 0 is on.
            if (!string.IsNullOrEmpty(it.file) || GameDatas.debugSwitch[0])
            {
                List<string> ss = new List<string>();
                var dat = _datas[it.index];

                // Only images found in the save's image log are collected, in data order, unless
                // the entry is "open" or the debug switch is on.
                for (int i = 0; i < dat.dataCount; i++)
                {
                    if (SystemDataSet.Save.advDataControl.CheckImageLog(dat.data[i]) || dat.ident == "open" || GameDatas.debugSwitch[0])
                    {
                        ss.Add(dat.data[i]);
                    }
                }

                if (dat != null)
                {
                    // The viewer is found by the name "ViewCanvas" and opened as a modal only if
                    // it exists.
                    var drs = CoreModalControl.Instance.GetModal<ImageViewerControl>("ViewCanvas");
                    if (drs != null)
                    {
                        drs.Set(ss.ToArray());
                        CoreModalControl.Instance.activeModal(drs.gameObject);
                    }
                }
            }
        }
    }
}
