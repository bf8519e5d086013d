// Stands in for the host's map markers and topic icons: a map's marker groups (icon groups the add-in adds,
// with their stock-icon markers), the stock icons a topic carries (MapHost prints them) and colours.
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostMapMarkerGroups : MapMarkerGroups
    {
        public List<HostMapMarkerGroup> Items { get; } = new List<HostMapMarkerGroup>();
        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
        public bool IsValid => true;
        public int Count => Items.Count;
        public MapMarkerGroup this[int index] => Items[index - 1];

        public MapMarkerGroup AddIconMarkerGroup(string pName)
        {
            var group = new HostMapMarkerGroup(pName, MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon);
            Items.Add(group);
            return group;
        }

        public MapMarker FindStockIconMarker(MmStockIcon stockIcon)
        {
            foreach (HostMapMarkerGroup group in Items)
                foreach (HostMapMarker marker in group.Items)
                    if (marker.HostIcon.StockIcon == stockIcon) return marker;
            return null;
        }

        public MapMarker FindCustomIconMarker(string customIconSignature) => null;
    }

    public class HostMapMarkerGroup : MapMarkerGroup
    {
        public HostMapMarkerGroup(string name, MmMapMarkerGroupType type) { Name = name; Type = type; }
        public List<HostMapMarker> Items { get; } = new List<HostMapMarker>();
        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
        public string Name { get; set; }
        public MmMapMarkerGroupType Type { get; }
        public int Count => Items.Count;
        public MapMarker this[int index] => Items[index - 1];
        public bool MutuallyExclusive { get; set; } = true;
        public string GroupId { get; } = System.Guid.NewGuid().ToString("B");
        private readonly HostAttributeStore _attributes = new HostAttributeStore();
        public CustomAttributes GetAttributes(string pNamespaceUri) => _attributes.Get(pNamespaceUri);

        public MapMarker AddStockIconMarker(string pLabel, MmStockIcon stockIcon)
        {
            var marker = new HostMapMarker(this, pLabel, new HostIcon(MmIconType.mmIconTypeStock, stockIcon));
            Items.Add(marker);
            return marker;
        }

        public MapMarker AddTextLabelMarker(string pLabel)
        {
            var marker = new HostMapMarker(this, pLabel, new HostIcon(MmIconType.mmIconTypeStock, MmStockIcon.mmStockIconUnknown));
            Items.Add(marker);
            return marker;
        }
    }

    public class HostMapMarker : MapMarker
    {
        private readonly HostMapMarkerGroup _group;
        public HostMapMarker(HostMapMarkerGroup group, string label, HostIcon icon) { _group = group; Label = label; HostIcon = icon; }
        public HostIcon HostIcon { get; }
        public string Label { get; set; }
        public bool IsValid => _group.Items.Contains(this);
        public MapMarkerIcon Icon => HostIcon;
        public MapMarkerPriority Priority => null;
        public MapMarkerPercentage Percentage => null;
        public MmMapMarkerGroupType Type => _group.Type;
        public void Delete() => _group.Items.Remove(this);

        /// <summary>Writes the icon as a blank 16x16 picture (the stand-in draws no icons).</summary>
        public void SaveIcon(string pPath, MmGraphicType graphicType)
        {
            using (var bitmap = new System.Drawing.Bitmap(16, 16))
                bitmap.Save(pPath, graphicType == MmGraphicType.mmGraphicTypeJpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
        }
    }

    public class HostIcon : Icon, MapMarkerIcon
    {
        public HostIcon(MmIconType type, MmStockIcon stockIcon) { Type = type; StockIcon = stockIcon; }
        public MmIconType Type { get; }
        public MmStockIcon StockIcon { get; }
        public string CustomIconSignature => "";
        public string Name => StockIcon.ToString();
        public string GroupId => "";
    }

    /// <summary>The stock icons of one topic, in the order they were added.</summary>
    public class HostIcons : Icons
    {
        private readonly List<MmStockIcon> _icons;
        public HostIcons(List<MmStockIcon> icons) { _icons = icons; }
        public bool IsValid => true;
        public IEnumerator GetEnumerator() => _icons.ConvertAll(i => (Icon)new HostIcon(MmIconType.mmIconTypeStock, i)).GetEnumerator();

        /// <summary>Adds the icon; a marker icon the topic already has is taken off when toggling.</summary>
        public Icon AddStockIcon(MmStockIcon Type, bool toggleIfMapMarker = true)
        {
            if (_icons.Contains(Type))
            {
                if (toggleIfMapMarker) _icons.Remove(Type);
            }
            else
            {
                _icons.Add(Type);
            }
            return new HostIcon(MmIconType.mmIconTypeStock, Type);
        }

        public Icon AddCustomIcon(string pFileName, bool toggleIfMapMarker = true) { throw new System.NotSupportedException(); }
        public bool get_HasStockIcon(MmStockIcon stockIcon) => _icons.Contains(stockIcon);
        public void RemoveStockIcon(MmStockIcon stockIcon) => _icons.Remove(stockIcon);
        /// <summary>A topic of the stand-in holds stock icons only.</summary>
        public bool get_HasCustomIcon(string pSignature) => false;
        public void RemoveCustomIcon(string pSignature) { }
        public Icon AddCustomIconFromMap(string pSignature) { throw new System.NotSupportedException(); }
        public Icon AddCustomIconFromLibrary(string pSignature, bool toggleIfMapMarker = true) { throw new System.NotSupportedException(); }
    }

    public class HostColor : Color
    {
        public byte Alpha, Red, Green, Blue;
        public bool IsSet;
        public void SetARGB(byte alpha, byte red, byte green, byte blue) { Alpha = alpha; Red = red; Green = green; Blue = blue; IsSet = true; }
        public void GetARGB(out byte alpha, out byte red, out byte green, out byte blue) { alpha = Alpha; red = Red; green = Green; blue = Blue; }
        public override string ToString() => Red + " " + Green + " " + Blue;
    }
}
