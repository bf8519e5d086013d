/*
 * Names of the topic fields a Jira field can be mapped to, in their stored form, plus display
 * texts for the date and number property kinds and for start and due dates. GetDisplayName and
 * GetInternalName convert between the two forms for the two date property kinds and the start and
 * due dates, and return any other value unchanged. For example, GetDisplayName("propertyDate")
 * gives Date Property, and GetInternalName("Date Property") gives propertyDate back.
 */
namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public static class TopicField
    {
        public const string Tag = "tag";
        public const string Icon = "icon";
        public const string Property = "property";
        public const string PropertyDate = "propertyDate";
        public const string PropertyDateTime = "propertyDateTime";
        public const string PropertyNumber = "propertyNumber";
        public const string Text = "text";
        public const string Resources = "resources";
        public const string Priority = "priority";
        public const string Notes = "notes";
        public const string StartDate = "startDate";
        public const string DueDate = "dueDate";
        public const string Comments = "comments";

        public static string PropertyDateDisplay = "Date Property";
        public static string PropertyDateTimeDisplay = "Date & Time Property";
        /// <summary>
        /// Neither converter has a case for the number kind, so propertyNumber and Number Property
        /// pass through both unchanged.
        /// </summary>
        public static string PropertyNumberDisplay = "Number Property";
        public const string StartDateDisplay = "Start Date";
        public const string DueDateDisplay = "Due Date";

        public static string GetDisplayName(string topicField)
        {
            // Unknown input, including null, falls through to the default and is returned as is.
            switch (topicField)
            {
                case PropertyDate:
                    return PropertyDateDisplay;
                case PropertyDateTime:
                    return PropertyDateTimeDisplay;
                case StartDate:
                    return StartDateDisplay;
                case DueDate:
                    return DueDateDisplay;
                default:
                    return topicField;
            }
        }

        public static string GetInternalName(string displayName)
        {
            if (displayName == PropertyDateDisplay)
            {
                return PropertyDate;
            }

            if (displayName == PropertyDateTimeDisplay)
            {
                return PropertyDateTime;
            }

            if (displayName == StartDateDisplay)
            {
                return StartDate;
            }

            if (displayName == DueDateDisplay)
            {
                return DueDate;
            }

            return displayName;
        }
    }
}
