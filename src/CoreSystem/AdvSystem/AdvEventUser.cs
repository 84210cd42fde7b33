namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// The game's scenario event class, found by name: its user flags (set up at a new game) and
    /// the function scenario events call to change one. Tests read the flags as NCalc parameters.
    /// </summary>
    public class AdvEventUser : AdvEventUserBase
    {
        public override void InitializationUserFlags(DataFlagSet Flg, UserDataSet dat)
        {
            Flg["library"] = 0;
        }

        public int SetFlag(string name, int value)
        {
            _Flg[name] = value;
            return -1;
        }
    }
}
