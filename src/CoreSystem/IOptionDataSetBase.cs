namespace CoreSystem
{
	/// <summary>
	/// An option group of OptionDataSet.
	/// </summary>
	public interface IOptionDataSetBase
	{
		void ResetValue();
	}
}
