/*
 * Holds the metadata for one issue field together with the value currently chosen for it. It also
 * sorts the field into a list, date or text kind using its schema type string. The three kinds
 * never overlap, and every field falls into exactly one of them.
 */
using System;
using System.Collections.Generic;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class JiraFieldMeta
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public bool HasDefault { get; set; }
        public string FieldType { get; set; }
        public List<JiraItem> AllowedValues { get; set; }

        private string _selectedValue = "";
        public string SelectedValue { get { return _selectedValue; } set { _selectedValue = value; } }

        private string _selectedValueId = "";
        public string SelectedValueId { get { return _selectedValueId; } set { _selectedValueId = value; } }

        /// <summary>
        /// The date starts as the moment this object is created, not as an empty value.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        public DateTime SelectedDate { get { return _selectedDate; } set { _selectedDate = value; } }

        public bool IsListField
        {
            get
            {
                if (FieldType == "user") return true;
                // Only "user", "option" and "array" count as list types; any other type, including
                // an empty or null one, does not.
                if (FieldType == "option" || FieldType == "array") return true;
                return false;
            }
        }

        public bool IsDateField
        {
            get { return FieldType == "date"; }
        }

        public bool IsTextField
        {
            // Text is the fallback kind, so a type such as "string" or "" counts as text.
            get { return !IsListField && !IsDateField; }
        }
    }
}
