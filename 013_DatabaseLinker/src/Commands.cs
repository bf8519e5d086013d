using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class Commands : IDisposable
    {
        /// <summary>
        /// This is the mindmanager application.
        /// </summary>
        private readonly Application _application;

        /// <summary>
        /// Represents the collection of available commands in mindmanager.
        /// </summary>
        private Elnerex.MindManager.Interop.Commands _commands;

        /// <summary>
        /// This is the edit command.
        /// </summary>
        private Command _edit;

        /// <summary>
        /// This is the information command.
        /// </summary>
        private Command _info;

        /// <summary>
        /// This is the disconnect command.
        /// </summary>
        private Command _disconnect;

        /// <summary>
        /// This is the convert command.
        /// </summary>
        private Command _convert;

        private bool disposed;

        /// <summary>
        /// Constructor for command information.
        /// </summary>
        /// <param name="application">This is the mindmanager application.</param>
        public Commands(Application application)
        {
            _application = application;
            _commands = _application.Commands;

            Initialize();
        }

        /// <summary>
        /// Gets a reference to the specified command.
        /// </summary>
        /// <param name="name">Describes the name of the command.</param>
        /// <returns>Returns a reference to the specified command.</returns>
        public static Command GetCommand(string name)
        {
            // Stays null when no command of this add-in has the given name.
            Command command = null;
            foreach (Command item in Component.application.Commands)
            {
                // The add-in name is matched first, so a command with the same name from another
                // add-in is skipped.
                if (item.RegisteredAddInName == DatabaseLinker.AddInName)
                {
                    if (item.RegisteredName == name)
                    {
                        // Break skips the Release below, so the returned command is not released
                        // here.
                        command = item;
                        break;
                    }
                }
                // Every command that does not match is released as soon as it has been checked.
                Elnerex.Utility.Release(item);
            }
            return command;
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _edit_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetProductExpired();
        }

        /// <summary>
        /// Executes the command when the command is clicked.
        /// </summary>
        private void _edit_Click()
        {
            DialogBusinessTypes dialog = new DialogBusinessTypes();
            // The dialog is shown only when it reports itself enabled.
            if (dialog.IsEnabled)
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _info_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetProductExpired();
        }

        /// <summary>
        /// Executes the command when the command is clicked.
        /// </summary>
        private void _info_Click()
        {
            // Acts on the primary topic of the active document; a missing attribute shows the "no
            // information available" caption instead of the value.
            Topic topic = _application.ActiveDocument.Selection.PrimaryTopic;
            string server = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
            string database = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
            string table = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            string message = Properties.Resources.CaptionTopicInformation + Environment.NewLine + Environment.NewLine;
            // An empty string means the attribute is absent, so the fallback caption is shown.
            message = server == string.Empty ? message + Properties.Resources.CaptionServerAdress + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : message + Properties.Resources.CaptionServerAdress + ": " + server + Environment.NewLine;
            message = database == string.Empty ? message + Properties.Resources.CaptionDatabaseName + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : message + Properties.Resources.CaptionDatabaseName + ": " + database + Environment.NewLine;
            message = table == string.Empty ? message + Properties.Resources.CaptionTableName + ": " + Properties.Resources.CaptionNoInformationAvailable + Environment.NewLine : message + Properties.Resources.CaptionTableName + ": " + table + Environment.NewLine;
            Elnerex.Utility.ShowInformation(message);
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _disconnect_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetProductExpired();
        }

        /// <summary>
        /// Executes the command when the command is clicked.
        /// </summary>
        private void _disconnect_Click()
        {
            // The offline type is created from the topic first, before the strips are removed and
            // its uri is written onto the topic.
            Topic topic = _application.ActiveDocument.Selection.PrimaryTopic;
            BusinessTypeOffline businessType = new BusinessTypeOffline(topic);
            ControlStrips.RemoveControlStrip(topic, topic.BusinessTopic.BusinessTypeUri);
            ControlStrips.RemoveAllControlStrips(topic);
            topic.BusinessTopic.BusinessTypeUri = businessType.Uri;
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, businessType.Uri);
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _convert_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetProductExpired();
        }

        /// <summary>
        /// Turns each custom property into a subtopic named after the property with its value as a
        /// child subtopic, then removes every trace of the database link.
        /// </summary>
        private void _transaction_Execute(Document pDocument)
        {
            Topic topic = pDocument.Selection.PrimaryTopic;
            // Properties must be read before RemoveAllInformation clears the topic's link data.
            foreach (CustomProperty property in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                Topic objectDataSource = topic.AddSubTopic(property.CustomPropertyName);
                objectDataSource.AddSubTopic(property.Value.ToString());
            }
            ControlStrips.RemoveControlStrip(topic, topic.BusinessTopic.BusinessTypeUri);
            // Setting an empty uri detaches the topic from every business type, which leaves it a
            // plain topic.
            topic.BusinessTopic.BusinessTypeUri = string.Empty;

            BusinessType.RemoveAllInformation(topic);
            ControlStrips.RemoveAllControlStrips(topic);
        }

        /// <summary>
        /// Disposes of the class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
