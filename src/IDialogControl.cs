/// <summary>
/// Marks the dialog box control.
/// </summary>
public interface IDialogControl
{
}
