// Stands in for the device shell's library: the names of the control types.
namespace Shell.Presentation.Registration.Configurable
{
    public static class ControlTypes
    {
        public const string Label = "Label";
    }
}
