/// <summary>
/// Menu that handles escape, with close defaulting to true when omitted, and turns its control on
/// or off.
/// </summary>
public interface IMenuControlable
{
    void OnEscapePressed(bool close = true);
    void SetMenuControl(bool enabled);
}
