/// <summary>
/// Marks a component that CoreModalControl keeps disabled until the modal system is ready, so its
/// Start runs late.
/// </summary>
public interface IModalStartDelay
{
}
