/// <summary>
/// A button that raises onClick and can be greyed out, for example while a popup is open.
/// </summary>
public interface IControlClickable
{
    event EventHandler onClick;

    void SetEnabled(bool value);
    bool GetEnabled();
}
