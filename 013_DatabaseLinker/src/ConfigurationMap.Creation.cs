using System;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    // Second half of ConfigurationMap: opening the configuration map of a connection.
    internal partial class ConfigurationMap
    {
        /// <summary>
        /// Opens a new map for the connection with the given uri and fills it (tables, columns, relations, hidden
        /// tables, basic and topic-text columns) in one undo step; saving that map saves the configuration.
        /// </summary>
        public ConfigurationMap(string uri)
        {
            _application = Component.application;
            _uri = uri;
            _connection = Connection.GetConnection(uri);
            _schemaType = SchemaType.GetSchemaType(_connection.type);
            _valid = _schemaType != null && DataLayer.TestConnection(new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables));

            _document = _application.Documents.Add(true);
            _document.Activate();
            documentBar = new DocumentBar(_application, _connection);
            Component.configurationMaps.Add(this);

            Interop.Transaction transaction = _document.NewTransaction(Resources.TransactionConfigurationMap);
            transaction.Execute += transaction_Execute;
            transaction.Start();
        }
    }
}
