/*
 * Loads and saves the export options as custom attributes of a map document, all in one attribute
 * namespace, so each map remembers the options of its last successful export. A caller builds the
 * settings with the task-info switches, calls ReadFromMap to lay the stored values over the
 * defaults, and calls WriteToMap afterwards to store them back. Options whose LockableOptions flag
 * is set are neither read nor written, so they keep the value they already hold.
 */
namespace Elnerex.MmExcelExportAddIn
{
    using System;

    internal class ExcelExportAddInExportSettings : ExportSettings
    {
        private const string _namespaceUri = "http://schemas.elnerex.com/MindManager/Mm9ExcelExport/2003";
        private const string _layoutTypeAttributeName = "LayoutType";
        private const string _addHeaderAttributeName = "AddHeader";
        private const string _addTaskInfoAttributeName = "AddTaskInfo";
        private const string _addCustomPropertiesAttributeName = "AddCustomProperties";
        private const string _includeFloatingTopicsAttributeName = "IncludeFloatingTopics";

        private ExcelExportAddInExportSettings()
        {
        }

        /// <summary>
        /// Task effort is included only when task info export is enabled too; for example, (false,
        /// true) leaves AddTaskInfo and IncludeTaskEffort both false.
        /// </summary>
        public ExcelExportAddInExportSettings(bool enableTaskInfoExport, bool includeTaskEffort)
        {
            AddTaskInfo = enableTaskInfoExport;
            IncludeTaskEffort = AddTaskInfo && includeTaskEffort;
            EnableTaskInfoExport = enableTaskInfoExport;
        }

        public bool EnableTaskInfoExport { get; private set; }

        public bool ReadFromMap(Elnerex.MindManager.Interop.Document document, LockableOptions lockedOptions)
        {
            try
            {
            string layoutTypeString = document.GetAttributes(_namespaceUri).GetAttributeValue(_layoutTypeAttributeName);
            // Enum.IsDefined with a string matches only an exact member name, so an unknown or
            // empty stored value keeps the inherited default layout instead of making Enum.Parse
            // throw.
            if (!string.IsNullOrEmpty(layoutTypeString) && Enum.IsDefined(typeof(LayoutType), layoutTypeString))
            {
                LayoutType = (LayoutType)Enum.Parse(typeof(LayoutType), layoutTypeString);
            }
            // A set flag means the option is locked; only unlocked options are taken from the map.
            if (0 == (lockedOptions & LockableOptions.Header))
            {
                AddHeader = GetBooleanAttributeValue(document.GetAttributes(_namespaceUri), _addHeaderAttributeName, AddHeader);
            }
            if (EnableTaskInfoExport)
            {
                if (0 == (lockedOptions & LockableOptions.TaskInfo))
                {
                    AddTaskInfo = GetBooleanAttributeValue(document.GetAttributes(_namespaceUri), _addTaskInfoAttributeName, AddTaskInfo);
                }
            }
            else
            {
                // When task info export is disabled, a stored value cannot switch task info back
                // on.
                AddTaskInfo = false;
            }
            if (0 == (lockedOptions & LockableOptions.FloatingTopics))
            {
                IncludeFloatingTopics = GetBooleanAttributeValue(document.GetAttributes(_namespaceUri), _includeFloatingTopicsAttributeName, IncludeFloatingTopics);
            }
            if (0 == (lockedOptions & LockableOptions.CustomProperties))
            {
                AddCustomProperties = GetBooleanAttributeValue(document.GetAttributes(_namespaceUri), _addCustomPropertiesAttributeName, AddCustomProperties);
            }
            }
            catch (SystemException)
            {
                // A stored value that Convert.ToBoolean cannot parse throws FormatException and
                // ends up here; options read before the failure keep their new values.
                return false;
            }
            return true;
        }

        public bool WriteToMap(Elnerex.MindManager.Interop.Document document, LockableOptions lockedOptions)
        {
            try
            {
            // The layout cannot be locked and is always written.
            document.GetAttributes(_namespaceUri).SetAttributeValue(_layoutTypeAttributeName, LayoutType.ToString());
            if (0 == (lockedOptions & LockableOptions.Header))
            {
                document.GetAttributes(_namespaceUri).SetAttributeValue(_addHeaderAttributeName, AddHeader.ToString());
            }
            if (0 == (lockedOptions & LockableOptions.TaskInfo))
            {
                document.GetAttributes(_namespaceUri).SetAttributeValue(_addTaskInfoAttributeName, AddTaskInfo.ToString());
            }
            if (0 == (lockedOptions & LockableOptions.FloatingTopics))
            {
                document.GetAttributes(_namespaceUri).SetAttributeValue(_includeFloatingTopicsAttributeName, IncludeFloatingTopics.ToString());
            }
            if (0 == (lockedOptions & LockableOptions.CustomProperties))
            {
                document.GetAttributes(_namespaceUri).SetAttributeValue(_addCustomPropertiesAttributeName, AddCustomProperties.ToString());
            }
            }
            catch (SystemException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing or empty; otherwise the text must
        /// read "True" or "False" in any letter case, which matches what WriteToMap stores through
        /// bool.ToString.
        /// </summary>
        private static bool GetBooleanAttributeValue(Elnerex.MindManager.Interop.CustomAttributes attributes, string attributeName, bool defaultValue)
        {
            string value = attributes.GetAttributeValue(attributeName);
            if (!string.IsNullOrEmpty(value))
            {
                return Convert.ToBoolean(value);
            }
            return defaultValue;
        }
    }
}
