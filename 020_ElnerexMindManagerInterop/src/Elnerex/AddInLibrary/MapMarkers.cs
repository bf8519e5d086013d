using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    // The map marker groups (icons, tags), custom properties, hyperlinks and icons of a topic that the Excel
    // add-in (021) reads and writes, written from its callers over the host interop.

    /// <summary>A marker of a map marker group.</summary>
    public class GroupMarker
    {
        public string Name { get; set; }
    }

    /// <summary>An icon marker: its label and the icon's universal signature.</summary>
    public class IconMarker : GroupMarker
    {
        public string Signature { get; set; }
    }

    public partial interface IGroupReader
    {
        MarkersGroup Group { get; }
        IEnumerable<GroupMarker> Markers { get; }
    }

    public partial interface IMapReader
    {
        /// <summary>The picture of the group's marker with the icon signature, or null.</summary>
        Stream GetGroupIconImage(string groupId, string signature);
    }

    public partial interface ITopicReader
    {
        /// <summary>The topic's custom property of that name (case-insensitive), or null.</summary>
        TopicData.Property FindProperty(string name);
    }

    public partial interface ITopicWriter
    {
        bool AddHyperlink(TopicData.Hyperlink hyperlink);
    }

    /// <summary>A map marker group of the host's map (null Raw: the map's single icons).</summary>
    internal sealed class GroupReader : IGroupReader
    {
        internal GroupReader(MarkersGroup group, Mm.MapMarkerGroup raw)
        {
            Group = group;
            Raw = raw;
        }

        internal Mm.MapMarkerGroup Raw { get; private set; }
        public MarkersGroup Group { get; }
        public string Name => Group.Name;

        public IEnumerable<GroupMarker> Markers
        {
            get
            {
                var markers = new List<GroupMarker>();
                if (Raw == null)
                    return markers;
                foreach (Mm.MapMarker marker in Raw.Cast<Mm.MapMarker>())
                {
                    if (marker.Type == Mm.MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon || marker.Type == Mm.MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                        markers.Add(new IconMarker { Name = marker.Label, Signature = MmUtils.GetIconUniversalSignature(marker) });
                    else
                        markers.Add(new GroupMarker { Name = marker.Label });
                }
                return markers;
            }
        }

        public void Dispose()
        {
            ComUtilities.Release(Raw);
            Raw = null;
        }
    }

    internal sealed partial class MapReader
    {
        /// <summary>The icon group of the id; an empty id is the map's single icons (a group even when the map defines none).</summary>
        public IGroupReader GetIconsGroup(string groupId)
        {
            Mm.MapMarkerGroup group = MmUtils.GetMapMarkerIconsGroup(Document, groupId);
            if (group != null)
                return new GroupReader(new MarkersGroup { Id = string.IsNullOrEmpty(groupId) ? string.Empty : group.GroupId, Name = group.Name }, group);
            return string.IsNullOrEmpty(groupId) ? new GroupReader(new MarkersGroup { Id = string.Empty, Name = SingleIconsGroupName }, null) : null;
        }

        public IGroupReader GetTagsGroup(string groupId)
        {
            Mm.MapMarkerGroup group = MmUtils.GetMapMarkerTagsGroup(Document, groupId);
            return group != null ? new GroupReader(new MarkersGroup { Id = string.IsNullOrEmpty(groupId) ? string.Empty : group.GroupId, Name = group.Name }, group) : null;
        }

        internal const string SingleIconsGroupName = "Single Icons";

        public Stream GetGroupIconImage(string groupId, string signature)
        {
            using (var group = GetIconsGroup(groupId) as GroupReader)
            {
                Mm.MapMarker marker = group?.Raw?.Cast<Mm.MapMarker>().FirstOrDefault(m => MmUtils.GetIconUniversalSignature(m) == signature);
                if (marker == null)
                    return null;
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
                try
                {
                    marker.SaveIcon(path, Mm.MmGraphicType.mmGraphicTypePng);
                    return new MemoryStream(File.ReadAllBytes(path));
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }
    }

    internal sealed partial class TopicReader
    {
        private Mm.CustomProperties CustomProperties => Topic.DataContainer?.CustomProperties;

        /// <summary>The topic's custom properties: name, value and format.</summary>
        public IEnumerable<TopicData.Property> Properties
        {
            get
            {
                var properties = new List<TopicData.Property>();
                Mm.CustomPropertyCollection collection = CustomProperties?.CustomPropertyCollection;
                if (collection == null)
                    return properties;
                foreach (Mm.CustomProperty property in collection.Cast<Mm.CustomProperty>())
                {
                    properties.Add(new TopicData.Property
                    {
                        Name = property.CustomPropertyName,
                        Value = property.Value,
                        Format = MmUtils.ToPropertyFormat(property.CustomPropertyFormat.FormatType)
                    });
                }
                return properties;
            }
        }

        public TopicData.Property FindProperty(string name) =>
            Properties.FirstOrDefault(p => string.Compare(p.Name, name, StringComparison.OrdinalIgnoreCase) == 0);

        /// <summary>Sets the property's value on the topic (adds the property when the topic has none of that name).</summary>
        public bool AddProperty(TopicData.Property property)
        {
            Mm.CustomProperties properties = CustomProperties;
            if (properties == null || string.IsNullOrEmpty(property?.Name))
                return false;
            properties.SetCustomPropertyValue(property.Name, property.Value);
            return true;
        }

        /// <summary>True when the topic has the property (the host keeps the format the value was written with).</summary>
        public bool UpdatePropertyFormat(string name, PropertyFormat format, FormattingOptions formattingOptions) => FindProperty(name) != null;

        public IEnumerable<TopicData.Icon> Icons =>
            (Topic.AllIcons?.Cast<Mm.Icon>() ?? Enumerable.Empty<Mm.Icon>()).Select(icon => MmUtils.GetIconInfo(Topic, icon)).ToList();

        public IEnumerable<TopicData.Hyperlink> Hyperlinks =>
            (Topic.Hyperlinks?.Cast<Mm.Hyperlink>() ?? Enumerable.Empty<Mm.Hyperlink>()).Select(link => new TopicData.Hyperlink { Address = link.Address }).ToList();

        public bool AddHyperlink(TopicData.Hyperlink hyperlink)
        {
            if (string.IsNullOrWhiteSpace(hyperlink?.Address))
                return false;
            return Topic.Hyperlinks.AddHyperlink(hyperlink.Address) != null;
        }
    }
}
