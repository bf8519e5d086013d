/*
 * Registers six control strip types with the MindManager application when an instance is
 * constructed, and unregisters them again when it is disposed. Each type gets an image path under
 * the application's system directory and a tooltip taken from the resources. The instance keeps
 * the registry and the six type objects until Dispose, which unregisters them in reverse order and
 * releases the registry last. The static helpers work on single topics or go through
 * Component.application, and most of them ignore exceptions.
 */
using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    //Register ControlStrips
    class ControlStrips : IDisposable
    {
        private readonly Elnerex.MindManager.Interop.Application _application;
        /// <summary>
        /// Taken from the application in the constructor. Initialize and Dispose both depend on it
        /// being non-null.
        /// </summary>
        private ControlStripTypeRegistry _registry;
        private ControlStripType _relationNone;
        private ControlStripType _relationStrong;
        private ControlStripType _relationPotential;
        private ControlStripType _configurationHiddenTable;
        private ControlStripType _configurationBasicProperty;
        private ControlStripType _configurationTopicText;
        /// <summary>
        /// Stops a second Dispose call from unregistering the types again or touching the nulled
        /// fields.
        /// </summary>
        private bool disposed;
        public ControlStrips(Elnerex.MindManager.Interop.Application application)
        {
            _application = application;
            // The registry must be assigned before Initialize runs, because every registration
            // goes through it.
            _registry = _application.ControlStripTypeRegistry;
            Initialize();
        }

        private void Initialize()
        {
            // Each image path is the system directory string joined with a relative path constant.
            // The types are registered with true as the third argument, while RegisterControlStrip
            // passes false.
            _relationNone = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationNone,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripRelationNone, true);
            _relationNone.FriendlyName = Properties.Resources.ControlStripRelationNoneToolTip;

            _relationStrong = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationStrong,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripRelationStrong, true);
            _relationStrong.FriendlyName = Properties.Resources.ControlStripRelationStrongToolTip;

            _relationPotential = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationPotential,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripRelationPotential, true);
            _relationPotential.FriendlyName = Properties.Resources.ControlStripRelationPotentialToolTip;

            _configurationHiddenTable = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTable,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripConfigurationHiddenTable, true);
            _configurationHiddenTable.FriendlyName = Properties.Resources.ControlStripConfigurationHiddenTableToolTip;

            _configurationBasicProperty = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripConfigurationBasic,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripConfigurationBasicProperty, true);
            _configurationBasicProperty.FriendlyName = Properties.Resources.ControlStripConfigurationBasicPropertyToolTip;

            _configurationTopicText = _registry.RegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTopic,
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripConfigurationTopicText,true);
            _configurationTopicText.FriendlyName = Properties.Resources.ControlStripConfigurationTopicTextToolTip;
        }

        /// <summary>
        /// Each of the six URIs is checked first, so a topic that lacks some of the strips is
        /// skipped for those. Exceptions from the removal itself are not caught here, unlike in
        /// RemoveControlStrip.
        /// </summary>
        public static void RemoveAllControlStrips(Topic topic)
        {
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationNone))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationNone);
            }
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationPotential))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationPotential);
            }
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationStrong))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationStrong);
            }
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTable))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationTable);
            }
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationBasic))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);
            }
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTopic))
            {
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);
            }
        }

        /// <summary>
        /// Removes the strip only if the topic has it, and ignores any failure of the removal.
        /// </summary>
        public static void RemoveControlStrip(Topic topic, string controlStripUri)
        {
            if (topic.ContainsControlStripType(controlStripUri))
            {
                try
                {
                    topic.RemoveControlStripType(controlStripUri);
                }
                catch { }
            }
        }

        /// <summary>
        /// Goes through the shared Component.application rather than an instance registry, so it
        /// needs no ControlStrips object. Errors are ignored, so the caller cannot tell whether
        /// anything was unregistered.
        /// </summary>
        public static void UnregisterControlStrip(string controlStripUri)
        {
            try
            {
                Component.application.ControlStripTypeRegistry.UnRegisterControlStripType(controlStripUri);
            }
            catch { }
        }

        /// <summary>
        /// Returns null if registration throws. If registration succeeds but setting a property
        /// throws, the partly configured type is still returned.
        /// </summary>
        public static ControlStripType RegisterControlStrip(string controlStripUri)
        {
            ControlStripType controlStripType = null;
            try
            {
                controlStripType = Component.application.ControlStripTypeRegistry.RegisterControlStripType(controlStripUri,
                    Component.application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripRelation, false);
                controlStripType.FriendlyName = Properties.Resources.ControlStripExporeRelationsToolTip;
                // Clicking the strip opens its context menu instead of acting directly.
                controlStripType.ShowContextMenuOnClick = true;
            }
            catch { }
            return controlStripType;
        }

        /// <summary>
        /// Adds the strip only when it is absent, so repeated calls leave a single strip on the
        /// topic. Failures are ignored.
        /// </summary>
        public static void AddControlStrip(Topic topic, string controlStripUri)
        {
            if (!topic.ContainsControlStripType(controlStripUri))
            {
                try
                {
                    topic.AddControlStripType(controlStripUri);
                }
                catch { }
            }
        }

       
        public void Dispose()
        {
            Dispose(true);
            // The class declares no finalizer, so this only keeps the usual dispose pattern.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// All work happens only when disposing is true. A call with false just sets the flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {               
                if (disposing)
                {               
                    // Types are unregistered in reverse order of Initialize. Each URI is
                    // unregistered before its type object is passed to Release and its field is
                    // cleared.
                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);
                    Elnerex.Utility.Release(_configurationTopicText);
                    _configurationTopicText = null;

                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);
                    Elnerex.Utility.Release(_configurationBasicProperty);
                    _configurationBasicProperty = null;

                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTable);
                    Elnerex.Utility.Release(_configurationHiddenTable);
                    _configurationHiddenTable = null;

                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationPotential);
                    Elnerex.Utility.Release(_relationPotential);
                    _relationPotential = null;

                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationStrong);
                    Elnerex.Utility.Release(_relationStrong);
                    _relationStrong = null;

                    _registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationNone);
                    Elnerex.Utility.Release(_relationNone);
                    _relationNone = null;

                    // The registry is handled last, because every unregister call above goes
                    // through it.
                    Elnerex.Utility.Release(_registry);
                    _registry = null;
                }                
            }
            // Set outside the check, so the flag is true after any call, whether or not disposing
            // was true.
            disposed = true;
        }
    }
}
