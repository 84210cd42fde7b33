/*
 * Drives the gallery's page tabs, its completion percentage and the title text of the entry under
 * the pointer. The page count comes from the entry count at 36 per page. A tab click reports the
 * new page through the callback given to SetInitPages.
 */
using UnityEngine;
using System;
using CoreSystem.SoundManager;
using CoreSystem;
using CoreSystem.Expander;

public class ExtraPageHandler : CoreMonoBehaviour
{
    [SerializeField, SetComponent("Pages/Button{0}", 10)]
    private ButtonExpander[] _pages;

    [SerializeField]
    [SetComponent("par")]
    private ValueControl _par;
    [SerializeField]
    [SetComponent("title")]
    private ValueControl _title;

    public int maxPage;
    public int nowPage;

    public float maxCount;
    public float nowCount;

    private Action<int> _action;

    private void Awake()
    {
    }
    private void Start()
    {
    }
    private void Update()
    {
    }

    public void SetInitPages(int cn, float co, float mx, Action<int> ac)
    {
        maxCount = mx;
        nowCount = co;

        // At 36 per page, 80 entries give ceil(2.22) = 3 pages; only 10 tab buttons exist.
        maxPage = Mathf.CeilToInt(cn / 36.0f);
        nowPage = 0;
        Debug.Log(StringExtensions.Params("SetInitPages {0}/{1}", maxPage, cn));

        for (int i = 0; i < 10; i++)
        {
            _pages[i].gameObject.SetActive(i < maxPage);
        }
        _action = ac;
        _title.text = string.Empty;

        UpdatePages();
    }

    public void SetPages(ButtonEventData e)
    {
        // A tab click calls the callback before redrawing. The int overload only redraws, for
        // restoring a remembered page.
        nowPage = e.buttonIndex;
        _action(nowPage);
        UpdatePages();
    }

    public void SetPages(int n)
    {
        nowPage = n;
        UpdatePages();
    }

    public void UpdatePages()
    {
        // The percentage is truncated; 7 of 30 gives 23.
        _par.value1 = (int)((nowCount / maxCount) * 100d);

        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].interactable = (i != nowPage);
        }
    }

    public void SetInfomation(string nm)
    {
        _title.text = nm;
    }
}
