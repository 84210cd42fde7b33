/// <summary>
/// Base of the views driven by a control.
/// </summary>
public class ViewBase : ComponentsBase
{
    public virtual void SetInitialize(object obj)
    {
    }

    public virtual void DrawUpdate()
    {
    }
}
