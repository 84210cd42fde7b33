/*
 * Contract with one member, SaveDataPf, taking a string and a bool.
 */
namespace CoreSystem
{
	public interface IGameDataSystem
	{
		void SaveDataPf(string name, bool d);
	}
}
