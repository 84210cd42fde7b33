namespace CoreSystem
{
	/// <summary>
	/// Marks the user save-data wrapper (GameDataValue).
	/// </summary>
	public interface IGameDataValue
	{
	}
}
