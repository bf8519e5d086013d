// Stands in for the host's business types (BusinessTypeRegistry, BusinessType, variations, data container and
// custom property definitions) and control strips, in memory: a topic whose BusinessTypeUri is set gets the
// type's property definitions and the type's BusinessTopicAdded; Refresh raises the type's Refresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostBusinessTypeRegistry : BusinessTypeRegistry
    {
        public List<HostBusinessType> Items { get; } = new List<HostBusinessType>();
        public bool IsValid => true;
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();

        public BusinessType RegisterBusinessType(string pUri, string pImagePath)
        {
            if (Find(pUri) != null) throw new InvalidOperationException("business type already registered: " + pUri);
            var type = new HostBusinessType(pUri, pImagePath);
            Items.Add(type);
            return type;
        }

        public void UnRegisterBusinessType(string pUri) => Items.RemoveAll(t => t.Uri == pUri);
        public HostBusinessType Find(string uri) => Items.FirstOrDefault(t => t.Uri == uri);
    }

    public class HostBusinessType : BusinessType
    {
        public HostBusinessType(string uri, string imagePath)
        {
            Uri = uri;
            ImagePath = imagePath;
        }

        public string Uri { get; }
        public string ImagePath { get; }
        public string ToolTip { get; set; } = "";
        public int DisableUiMask { get; set; }
        public HostVariations HostVariations { get; } = new HostVariations();
        public BusinessTypeVariations Variations => HostVariations;
        public Controls ContextMenu { get; } = new HostMenuControls();
        public HostDataContainerDefinition HostDefinition { get; } = new HostDataContainerDefinition();
        public DataContainerDefinition DataContainerDefinition => HostDefinition;
        public bool ShowContextMenuOnClick { get; set; }
        public MmDataContainerType DataContainerType { get; set; } = MmDataContainerType.mmDataContainerTypeNone;
        public event IBusinessTypeEvents_BusinessTopicAddedEventHandler BusinessTopicAdded;
        public event IBusinessTypeEvents_RefreshEventHandler Refresh;

        public void RaiseBusinessTopicAdded(HostTopic topic) => BusinessTopicAdded?.Invoke(topic.HostDocument, topic);
        public void RaiseRefresh(HostTopic topic) => Refresh?.Invoke(topic.HostDocument, topic);
    }

    public class HostVariations : BusinessTypeVariations
    {
        public List<HostVariation> Items { get; } = new List<HostVariation>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public BusinessTypeVariation AddVariation(string pUri, string pImagePath)
        {
            var variation = new HostVariation { Uri = pUri };
            Items.Add(variation);
            return variation;
        }
    }

    public class HostVariation : BusinessTypeVariation
    {
        public string Uri { get; set; }
        public string ToolTip { get; set; } = "";
    }

    public class HostDataContainerDefinition : DataContainerDefinition
    {
        public HostPropertiesDefinition HostProperties { get; } = new HostPropertiesDefinition();
        public CustomPropertiesDefinition CustomPropertiesDefinition => HostProperties;
        public event IDataContainerDefinitionEvents_StartEditorEventHandler StartEditor;
        public event IDataContainerDefinitionEvents_SubmitEditorEventHandler SubmitEditor;

        /// <summary>Asks the add-in whether the editor may open; true when it was not cancelled.</summary>
        public bool RaiseStartEditor(HostTopic topic)
        {
            bool cancel = false;
            StartEditor?.Invoke(topic, out cancel);
            return !cancel;
        }

        public void RaiseSubmitEditor(HostTopic topic) => SubmitEditor?.Invoke(topic);
    }

    public class HostPropertiesDefinition : CustomPropertiesDefinition
    {
        public HostPropertyDefinitions Items { get; } = new HostPropertyDefinitions();
        public CustomPropertyDefinitionCollection CustomPropertyDefinitionCollection => Items;
        public event ICustomPropertiesDefinitionEvents_CanDefinePropertiesEventHandler CanDefineProperties;
        public event ICustomPropertiesDefinitionEvents_CanShowBasicOrAllPropertiesEventHandler CanShowBasicOrAllProperties;
    }

    public class HostPropertyDefinitions : CustomPropertyDefinitionCollection
    {
        public List<HostPropertyDefinition> Items { get; } = new List<HostPropertyDefinition>();
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public CustomPropertyDefinition AddCustomPropertyDefinition(string pUri, string pName)
        {
            var definition = new HostPropertyDefinition { Uri = pUri, Name = pName };
            Items.Add(definition);
            return definition;
        }
    }

    public class HostPropertyDefinition : CustomPropertyDefinition, CustomPropertyFormatDefinition
    {
        public string Uri { get; set; }
        public string Name { get; set; }
        public bool Basic { get; set; }
        public CustomPropertyFormatDefinition Format => this;
        public MmCustomPropertyFormatType FormatType { get; set; } = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
    }

    /// <summary>A topic's business data: the type and variation uris, and its custom property values.</summary>
    public class HostBusinessTopic : BusinessTopic, DataContainer, CustomProperties, CustomPropertyCollection
    {
        private readonly HostTopic _topic;
        private string _typeUri = "";

        public HostBusinessTopic(HostTopic topic)
        {
            _topic = topic;
        }

        public List<HostProperty> Properties { get; } = new List<HostProperty>();
        public string BusinessTypeVariationUri { get; set; } = "";
        public bool Visible { get; set; } = true;
        public HostBusinessType Type => _topic.HostDocument.Application.HostBusinessTypes.Find(_typeUri);

        /// <summary>Setting the uri makes the topic one of the type: it takes the type's properties, then the
        /// type's BusinessTopicAdded runs; an empty uri leaves it a plain topic.</summary>
        public string BusinessTypeUri
        {
            get { return _typeUri; }
            set
            {
                _typeUri = value ?? "";
                HostBusinessType type = Type;
                if (type == null) return;
                foreach (HostPropertyDefinition definition in type.HostDefinition.HostProperties.Items.Items)
                {
                    if (Properties.All(p => p.Uri != definition.Uri))
                        Properties.Add(new HostProperty { Uri = definition.Uri, Name = definition.Name, Basic = definition.Basic, FormatType = definition.FormatType, Value = "" });
                }
                type.RaiseBusinessTopicAdded(_topic);
            }
        }

        public void Refresh() => Type?.RaiseRefresh(_topic);

        /// <summary>The type a saved map gives the topic (no BusinessTopicAdded: the topic was added before).</summary>
        public void LoadBusinessTypeUri(string uri) => _typeUri = uri ?? "";

        public CustomProperties CustomProperties => this;
        /// <summary>A topic with properties holds a custom-properties container, else none.</summary>
        public MmDataContainerType DataContainerType => Properties.Count > 0 ? MmDataContainerType.mmDataContainerTypeCustomProperties : MmDataContainerType.mmDataContainerTypeNone;
        public CustomPropertyCollection CustomPropertyCollection => this;
        public int Count => Properties.Count;
        public IEnumerator GetEnumerator() => Properties.ToList().GetEnumerator();

        public void SetCustomPropertyValue(string pUri, object value)
        {
            HostProperty property = Properties.FirstOrDefault(p => p.Uri == pUri);
            if (property == null) Properties.Add(property = new HostProperty { Uri = pUri, Name = pUri });
            property.Value = value;
        }

        public object GetCustomPropertyValue(string pUri) => Properties.FirstOrDefault(p => p.Uri == pUri)?.Value;

        /// <summary>Adds the property (or gives the one the topic already has under the uri).</summary>
        public CustomProperty AddCustomProperty(string pUri, string pName, MmCustomPropertyFormatType formatType)
        {
            HostProperty property = Properties.FirstOrDefault(p => p.Uri == pUri);
            if (property == null) Properties.Add(property = new HostProperty { Uri = pUri, Name = pName, FormatType = formatType });
            return property;
        }

        public void RemoveCustomProperty(string pUri) => Properties.RemoveAll(p => p.Uri == pUri);
        public void InsertCustomProperties() => Visible = true;
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>The topic stops being one of the business type: type, variation and properties go.</summary>
        public void ConvertToRegular()
        {
            _typeUri = "";
            BusinessTypeVariationUri = "";
            Properties.Clear();
        }
    }

    public class HostProperty : CustomProperty, CustomPropertyFormat
    {
        public string Uri { get; set; }
        public string Name { get; set; }
        public string CustomPropertyName => Name;
        public object Value { get; set; }
        public string DisplayValue => Convert.ToString(Value, System.Globalization.CultureInfo.CurrentCulture) ?? "";
        public bool Basic { get; set; }
        public MmCustomPropertyFormatType FormatType { get; set; } = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
        public CustomPropertyFormat CustomPropertyFormat => this;
        public bool ReadOnly { get; set; }
        public bool HasValue => Value != null && !(Value is string text && text.Length == 0);
        public string CurrencySymbol { get; set; } = "$";
        public MmPositiveCurrencyRepresentation PositiveCurrencyRepresentation { get; set; }
        public MmNegativeCurrencyRepresentation NegativeCurrencyRepresentation { get; set; }
        public int DecimalPlaces { get; set; } = 2;
        public int MaximumTextLength { get; set; } = -1;
        public bool EnableEdit { get; set; }
        public List<string> ListOptions { get; } = new List<string>();
        public void AddListOption(string pOption) => ListOptions.Add(pOption);
        public string GetListOption(int index) => ListOptions[index - 1];
        public int GetListOptionCount() => ListOptions.Count;
    }

    public class HostControlStripTypeRegistry : ControlStripTypeRegistry
    {
        public List<HostControlStripType> Items { get; } = new List<HostControlStripType>();

        public ControlStripType RegisterControlStripType(string pUri, string pImagePath, bool pIsMutable)
        {
            if (Items.Any(t => t.Uri == pUri)) throw new InvalidOperationException("control strip type already registered: " + pUri);
            var type = new HostControlStripType { Uri = pUri };
            Items.Add(type);
            return type;
        }

        public void UnRegisterControlStripType(string pUri) => Items.RemoveAll(t => t.Uri == pUri);
    }

    public class HostControlStripType : ControlStripType
    {
        public string Uri { get; set; }
        public string FriendlyName { get; set; } = "";
        public bool ShowContextMenuOnClick { get; set; }
        public Controls ContextMenu { get; } = new HostMenuControls();
    }
}
