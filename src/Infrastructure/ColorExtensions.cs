/*
 * Converts a GDI+ color to a WPF color, keeping alpha, red, green and blue unchanged.
 */
namespace PriceChecker.Designer.Infrastructure
{
    public static class ColorExtensions
    {
        public static System.Windows.Media.Color ToColor(this System.Drawing.Color color) =>
            System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}
