/// <summary>
/// A popup that tells when it opens and closes, so the controls behind it can be disabled.
/// </summary>
public interface IPopupable
{
    event EventHandler onShowPopup;
    event EventHandler onHidePopup;
}
