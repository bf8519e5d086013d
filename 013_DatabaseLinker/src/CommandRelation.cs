using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class CommandRelation : IDisposable
    {
        /// <summary>
        /// This is the mindmanager application.
        /// </summary>
        private readonly Application _application;

        /// <summary>
        /// This is the command.
        /// </summary>
        private Command _command;

        /// <summary>
        /// Describes the uri of the command.
        /// </summary>
        private string _uri;

        /// <summary>
        /// Describes the caption of the command.
        /// </summary>
        private string _caption;

        /// <summary>
        /// Gets the command.
        /// </summary>
        public Command Command
        {
            get { return _command; }
        }

        /// <summary>
        /// Constructor for relation commands.
        /// </summary>
        /// <param name="uri">Describes the uri of the command.</param>
        /// <param name="caption">Describes the caption of the command.</param>
        public CommandRelation(string uri, string caption)
        {
            _application = Component.application;
            _uri = uri;
            _caption = caption;
            Initialize();
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _command_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = !_application.GetProductExpired();
        }

        /// <summary>
        /// Adds a subtopic under the selected topic that copies the selected topic's connection,
        /// server, database, table and data attributes, and records this command's uri as the
        /// relation.
        /// </summary>
        private void transaction_Execute(Document pDocument)
        {
            // Needs a primary topic to be selected; if none is selected, reference is null and the
            // AddSubTopic call fails.
            Topic reference = pDocument.Selection.PrimaryTopic;
            Topic topic = reference.AddSubTopic(_caption);

            string connectionUri = reference.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri);
            string server = reference.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
            string database = reference.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
            string table = reference.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            string data = reference.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData);

            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeConnectionUri, connectionUri);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeServer, server);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, database);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, table);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeData, data);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeRelationUri, _uri);

            // Selecting only the new topic makes it the primary topic for the next command.
            pDocument.Selection.RemoveAll();
            pDocument.Selection.Add(topic);

            // This object is never used after it is built; the constructor is assumed to register
            // the relation type, which must exist before the uri below is assigned.
            BusinessTypeRelation businessType = new BusinessTypeRelation(DatabaseLinker.UriBusinessTypeRelation, connectionUri);
            
            topic.BusinessTopic.BusinessTypeUri = DatabaseLinker.UriBusinessTypeRelation;
            // The data container is hidden and the title made read-only, so the user cannot edit
            // the relation topic's fields or title.
            topic.DataContainer.Visible = false;
            topic.Title.ReadOnly = true;
            topic.CenterInView();
        }

        /// <summary>
        /// Disposes of the class.
        /// </summary>
        public void Dispose()
        {
            _command.Delete();
            Elnerex.Utility.Release(_command);
            GC.SuppressFinalize(this);
        }
    }
}
