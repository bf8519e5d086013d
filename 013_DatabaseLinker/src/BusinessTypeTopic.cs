/*
 * Extends the business type base with relation navigation. One popup menu on the type's context
 * menu holds a command for each relation whose primary table is `_tableName`, and a control strip
 * type registered under the type's URI carries the same commands. `UpdateRelationCommands` tears
 * the menu, commands and strip type down, rebuilds them, and then refreshes the strip on every
 * topic of this type in all open documents. `SetRelation` separately tags a topic with a potential
 * or strong relation strip, depending on a relation query against its parent topic's table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Elnerex;
using Elnerex.MindManager.Interop;


namespace DatabaseLinker
{
    internal abstract partial class BusinessTypeTopic : BusinessType, IDisposable
    {
        #region member variables
        /// <summary>
        /// Created lazily by `AddRealtions` and `AddRelationControlStrip`, and reset to null by
        /// `UpdateRelationCommands` so that a rebuild registers a fresh one.
        /// </summary>
        protected ControlStripType _controlStripType;

        protected Control _control;

        protected List<CommandRelation> _commands;

        protected string _tableName;
        #endregion
        #region constructors & destructors
        public BusinessTypeTopic()
        {
            _commands = new List<CommandRelation>();
        }
        #endregion
        #region public members
        /// <summary>
        /// The teardown order matters. Commands are disposed before the popup holding their buttons
        /// is emptied and deleted, and the strip type is unregistered before both fields are
        /// nulled. Without the nulling, `AddRealtions` would skip re-registering the strip type.
        /// </summary>
        public override void UpdateRelationCommands()
        {
            foreach (CommandRelation commandRelation in _commands)
                commandRelation.Dispose();
            if (_control != null)
            {
                _control.RemoveAllItems();
                _control.Delete();
            }
            if (_commands != null)
                _commands.Clear();
            
            if (_controlStripType != null)
                ControlStrips.UnregisterControlStrip(_controlStripType.Uri);

            Utility.Release(_control);
            Utility.Release(_controlStripType);
            
            _controlStripType = null;
            _control = null;
            AddRealtions();
            Connection connection = Connection.GetConnection(_connectionUri);
            if (connection != null)
            {
                SchemaType schemaType = SchemaType.GetSchemaType(connection.type);
                foreach (Document document in _application.AllDocuments)
                {
                    foreach (Topic topic in document.Range(MmRange.mmRangeAllTopics, true))
                    {
                        // Strips are refreshed only on topics whose type URI equals this one. The
                        // strip is removed and then re-added only while the connection still
                        // reports relations for `_tableName`.
                        if (topic.BusinessTopic.BusinessTypeUri == Uri)
                        {
                            ControlStrips.RemoveControlStrip(topic, Uri);
                            if (connection.ContainsRelation(_tableName))
                            {
                                ControlStrips.AddControlStrip(topic, Uri);
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region protected members
        /// <summary>
        /// Registers the strip type on first use. When the connection is found, any strip of this
        /// type is removed from the topic, and one is added only if `_tableName` has relations.
        /// </summary>
        protected void AddRelationControlStrip(Topic topic)
        {
            if (_controlStripType == null)
                _controlStripType = ControlStrips.RegisterControlStrip(Uri);
            Connection connection = Connection.GetConnection(_connectionUri);
            if (connection != null)
            {
                SchemaType schemaType = SchemaType.GetSchemaType(connection.type);
                ControlStrips.RemoveControlStrip(topic, Uri);
                if (connection.ContainsRelation(_tableName))
                {
                    ControlStrips.AddControlStrip(topic, Uri);
                }
            }
        }

        /// <summary>
        /// Builds the relations popup at context-menu position 2 only when the connection has
        /// relations for `_tableName`.
        /// </summary>
        protected void AddRealtions()
        {
            if (_controlStripType == null)
                _controlStripType = ControlStrips.RegisterControlStrip(Uri);
            Connection connection = Connection.GetConnection(_connectionUri);
            if (connection != null)
            {
                if (connection.ContainsRelation(_tableName))
                {
                    _control = _businessType.ContextMenu.AddPopupMenu(Properties.Resources.ControlRelationsCaption, 2);
                    foreach (Relation relation in connection.Relations)
                    {
                        if (relation.primaryTable == _tableName)
                        {
                            // The command URI is `UriCommandRelation`, then the connection URI
                            // minus its `UriConnection` prefix, then the relation URI, all
                            // dot-separated. For example, a connection URI of `UriConnection` +
                            // ".crm" with relation URI "r1" gives `UriCommandRelation` +
                            // ".crm.r1".
                            CommandRelation commandRelation = new CommandRelation(DatabaseLinker.UriCommandRelation + "." + _connectionUri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + "." + relation.uri, relation.relationName);
                            _control.Controls.AddButton(commandRelation.Command, 0);
                            _commands.Add(commandRelation);
                        }
                    }
                    // Each relation command is added both to the popup and to the strip type's
                    // context menu.
                    foreach (CommandRelation commandRelation in _commands)
                        _controlStripType.ContextMenu.AddButton(commandRelation.Command, 0);
                }
            }
        }
        
        /// <summary>
        /// Every control strip is cleared first, so a topic without a qualifying relation ends up
        /// with none. A strip is added only when the topic's table takes part in a relation in
        /// either direction and the parent topic carries DatabaseLinker attributes. The relation
        /// must also be found with the parent's table as the parent side.
        /// </summary>
        protected void SetRelation(Topic topic)
        {
            Connection connection = Connection.GetConnection(_connectionUri);
            ControlStrips.RemoveAllControlStrips(topic);
            if (connection != null)
            {
                if (connection.ContainsRelationBothWays(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable)))
                {
                    SchemaType schemaType = SchemaType.GetSchemaType(connection.type);
                    if (topic.ParentTopic != null)
                    {
                        if (topic.ParentTopic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                        {
                            DataObject dataObject = new DataObject(connection, schemaType);
                            dataObject.CurrentTable = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                            dataObject.ParentTable = Utility.GetTable(topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                            dataObject.Relation = connection.GetRelation(dataObject.ParentTable.TableName, dataObject.CurrentTable.TableName);
                            if (dataObject.Relation != null)
                            {
                                DataTable dataTable = DataLayer.CheckRelation(dataObject);
                                // A first cell of "0" marks the relation as potential. Any other
                                // value, or an empty result, marks it as strong.
                                if (dataTable.Rows.Count > 0 && dataTable.Rows[0][0].ToString() == "0")
                                {
                                    topic.AddControlStripType(DatabaseLinker.UriControlStripRelationPotential);
                                }
                                else
                                {
                                    topic.AddControlStripType(DatabaseLinker.UriControlStripRelationStrong);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region protected members
        /// <summary>
        /// Does nothing here; subclasses override it to react when the host refreshes a topic.
        /// </summary>
        protected virtual void _businessType_Refresh(Document pDocument, Topic pTopic)
        {
        }
        protected virtual void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
        }
        #endregion
        #region private members
        /// <summary>
        /// Always answers true.
        /// </summary>
        private void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            pCanShowBasicOrAllProperties = true;
        }
        #endregion
    }
}
