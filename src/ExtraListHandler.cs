/*
 * Passes each of the 36 ButtonDatas to the item button at the same position. The list needs at
 * least 36 entries, which GetLists always produces.
 */
using UnityEngine;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.SoundManager;
using CoreSystem.Expander;

public class ExtraListHandler : CoreMonoBehaviour
{
    [SerializeField, SetComponent("Select/item{0}", 36)]
    private ExtraCgButtonHandler[] _items;

    private List<ExtraEventHandler.ButtonDatas> _itemList;

    private void Awake()
    {
    }
    private void Start()
    {
    }
    private void Update()
    {
    }
    public void SetData(List<ExtraEventHandler.ButtonDatas> dat)
    {
        _itemList = dat;
        UpdateLists();
    }
    public void UpdateLists()
    {
        for (int i = 0; i < 36; i++)
        {
            _items[i].OnDrawData(_itemList[i]);
        }
    }
}
