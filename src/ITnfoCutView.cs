using System.Collections;

/// <summary>
/// View of an information cut-in prefab.
/// </summary>
public interface ITnfoCutView
{
    /// <summary>
    /// Shows the text; ends when the pop-up is done.
    /// </summary>
    IEnumerator OnOpenMotion(string text);
}
