/*
 * Base for condition checks: a subclass answers GetConditions for a given id. The protected
 * properties read the user and system data sets and their flag sets anew from the current Save
 * objects on each access.
 */
using UnityEngine;

namespace CoreSystem.Conditions
{
    public abstract class ConditionsBase
    {
        protected UserDataSet _userData => BaseDataSet<UserDataSet>.Save;
        protected SystemDataSet _systemData => SystemDataSet.Save;
        protected DataFlagSet _Flg => BaseDataSet<UserControlDataSet>.Save.Flg;//ユーザーデータ
        protected DataFlagSet _sFlg => SystemDataSet.Save.Flg;//システムデータ
        public abstract bool GetConditions(object id);
    }
}
