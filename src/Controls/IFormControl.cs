using Shell.Exchange.Online.InfoKey.DeviceProfile;

namespace PriceChecker.Designer.ViewModels.Controls
{
    /// <summary>
    /// The type-specific part of a control.
    /// </summary>
    public interface IFormControl
    {
        void Serialize(Control control);
    }
}
