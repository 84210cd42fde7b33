/*
 * Concrete user save data type built on UserDataSetBase. Its overrides of Awake, Start, OnLoaded,
 * OnRestor, OnDataReset and SetSaveInfomationData only forward to the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using CoreSystem;

[DataContract]
public class UserDataSet : UserDataSetBase<UserDataSet>
{
    public UserDataSet()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// A coroutine that ends at once without yielding a value, so anything waiting on it continues
    /// immediately.
    /// </summary>
    public IEnumerator MoundAsset() { yield break; }

    public override void Start()
    {
        base.Start();
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
    }

    private void OnCreateData()
    {
    }

    public override void OnRestor()
    {
        base.OnRestor();
    }

    public override void OnDataReset()
    {
        base.OnDataReset();
    }

    public override void SetSaveInfomationData(UserSavedataAttach at, bool pt)
    {
        base.SetSaveInfomationData(at, pt);
    }
}
