namespace CoreSystem
{
	/// <summary>
	/// Components called by GameStarter once the game data is ready.
	/// </summary>
	public interface IGameStarterCallback
	{
		void AwakeCallBack();
		void StartCallBack();
	}
}
