/*
 * Holds print options in nested groups for page setup and printer choice, with defaults set by
 * property initializers. Clone makes a deep copy by serializing the whole object to JSON with
 * Json.NET and reading it back as the same runtime type. Every nested group in the copy is
 * therefore a new instance, and only what Json.NET serializes is carried over.
 */
using Newtonsoft.Json;

using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Elnerex.MmWordAddIn.Data
{
    [Serializable]
    public class PrintSettings : ICloneable
    {
        [Serializable]
        public class PrintContent
        {
            public bool PrintNotes { get; set; } = true;
            public bool PrintComments { get; set; }
            public bool PrintTaskInfo { get; set; }
            public bool PrintEmptyTopics { get; set; } = true;
        }

        [Serializable]
        public class PrintCopiesInfo
        {
            public bool Collate { get; set; }
            public short CopiesCount { get; set; } = 1;
        }

        [Serializable]
        public class PageSetupInfo
        {
            [JsonIgnore]
            private const PaperSourceKind c_AutomaticSourceTray = PaperSourceKind.AutomaticFeed;

            /// <summary>
            /// The tray is stored as a plain int, defaulting to the number of
            /// PaperSourceKind.AutomaticFeed.
            /// </summary>
            public int SourceTray { get; set; } = (int)c_AutomaticSourceTray;
            /// <summary>
            /// System.Drawing.Printing margins are in hundredths of an inch, so 100 on each side
            /// means one inch.
            /// </summary>
            public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
            public Size PaperSize { get; set; } = new Size(0, 0);
            public bool IsPortrait { get; set; } = true;
        }

        [Serializable]
        public class PrinterSettingsInfo
        {
            /// <summary>
            /// Reads the system default printer whenever a PrinterSettingsInfo is constructed,
            /// including during Clone, before the copied value replaces it.
            /// </summary>
            public string PrinterName { get; set; } = new System.Drawing.Printing.PrinterSettings().PrinterName;
            public bool IsWholeMapPrint { get; set; } = true;
            public string TemplatePath { get; set; } = string.Empty;
            public PrintContent Content { get; set; } = new PrintContent();
            public PrintCopiesInfo CopiesInfo { get; set; } = new PrintCopiesInfo();
        }

        public PageSetupInfo PageSetup { get; set; } = new PageSetupInfo();

        public PrinterSettingsInfo PrinterSettings { get; set; } = new PrinterSettingsInfo();
        public object Clone()
        {
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), this.GetType());
        }
    }
}
