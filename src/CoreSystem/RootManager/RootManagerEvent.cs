namespace CoreSystem.RootManager
{
    /// <summary>
    /// Default node event class; a game's CoreSystem.RootManager.DefaultNodeEventClass derives
    /// from it and overrides the flag initialisers.
    /// </summary>
    public class RootManagerEvent : RootManagerEventBase
    {
        public RootManagerEvent()
        {
        }

        /// <summary>
        /// システムフラグを初期化
        /// </summary>
        public virtual void InitializationSystemFlags(DataFlagSet flg, SystemDataSet dat)
        {
        }

        /// <summary>
        /// ユーザーフラグを初期化(ニューゲーム時)
        /// </summary>
        public virtual void InitializationUserFlags(DataFlagSet flg, UserDataSet dat)
        {
        }
    }
}
