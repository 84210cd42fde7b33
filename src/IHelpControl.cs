/// <summary>
/// Marks the help screen control.
/// </summary>
public interface IHelpControl
{
}
