namespace CoreSystem
{
	/// <summary>
	/// Holder of the live OptionDataSet (OptionSaveSet.Save). GameDatas loads and stores it with
	/// the system data.
	/// </summary>
	public class OptionSaveSet : BaseDataSet<OptionDataSet>
	{
	}
}
