// Stands in for the device shell's library: the profile model of the price-checker's screens.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace Shell.Exchange.Online.InfoKey.DeviceProfile
{
    public class Profile
    {
        [XmlAttribute]
        public string Name { get; set; }

        public List<Form> Forms { get; set; } = new List<Form>();
    }

    public class Form
    {
        [XmlAttribute]
        public string Name { get; set; }

        public List<Control> Controls { get; set; } = new List<Control>();
    }

    public class Control
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Type { get; set; }
        [XmlAttribute] public string Binding { get; set; }
        [XmlAttribute] public string Location { get; set; }
        [XmlAttribute] public string Size { get; set; }
        [XmlAttribute] public string Visible { get; set; }
        [XmlAttribute] public int BackColor { get; set; }
        [XmlAttribute] public string Text { get; set; }
        [XmlAttribute] public string Image { get; set; }

        public Gdk.Size GetSize()
        {
            var pair = Parse(Size);
            return pair == null ? Gdk.Size.Empty : new Gdk.Size(pair[0], pair[1]);
        }

        public Gdk.Point GetLocation()
        {
            var pair = Parse(Location);
            return pair == null ? new Gdk.Point(0, 0) : new Gdk.Point(pair[0], pair[1]);
        }

        public bool GetVisible() => Visible != "False";

        public Color GetBackgroundColor() => Color.FromArgb(BackColor);

        private static int[] Parse(string value) =>
            string.IsNullOrWhiteSpace(value) ? null : value.Split(';').Select(int.Parse).ToArray();
    }
}
