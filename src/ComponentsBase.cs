using CoreSystem;

/// <summary>
/// Base of the game's screen parts (controls, views, log lines).
/// </summary>
public class ComponentsBase : CoreMonoBehaviour
{
}
