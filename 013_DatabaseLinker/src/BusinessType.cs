/*
 * Defines the shared base for the database-backed business types registered with the host
 * application. Static helpers derive a type URI from a query result's columns and connection, and
 * pick the concrete subclass to construct either from markers in an existing topic's type URI or
 * from whether the result table has a primary key. Protected helpers let subclasses fill
 * `_businessType`'s variations, context menu and custom property definitions, and copy the first
 * result row into a topic's properties and title. `AddAttribute`'s type mapping accepts its own
 * enum names, so definitions can be rebuilt from an existing topic. The static `_topic` is shared
 * by every instance and is read by the transaction handlers at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;
using Application = Elnerex.MindManager.Interop.Application;


namespace DatabaseLinker
{
    // Business Type

    internal abstract partial class BusinessType : IDisposable
    {
        #region member variables
        /// <summary>
        /// Taken from `Component.application` in the constructor; every other reference field
        /// starts null and is left for subclasses to set.
        /// </summary>
        protected Application _application;

        /// <summary>
        /// `Uri` and the variation and context-menu helpers read this handle, so it must be
        /// assigned before they are called.
        /// </summary>
        protected Elnerex.MindManager.Interop.BusinessType _businessType;

        protected DataContainerDefinition _dataContainerDefinition;

        protected CustomPropertiesDefinition _customPropertiesDefinition;

        /// <summary>
        /// Static, so one topic is shared across all business type instances; it must be set before
        /// either transaction handler runs, since both read it.
        /// </summary>
        protected static Topic _topic;

        /// <summary>
        /// Variations created through `AddVariation`, kept so the instance holds a reference to
        /// each.
        /// </summary>
        protected List<BusinessTypeVariation> _variations;

        protected bool _isCreated;

        /// <summary>
        /// Read by subclasses to look up their `Connection`.
        /// </summary>
        protected string _connectionUri;
        #endregion
        #region public properties
        /// <summary>
        /// Reads straight from `_businessType`, so it throws until a subclass has assigned that
        /// handle.
        /// </summary>
        public string Uri
        {
            get
            {
                return _businessType.Uri;
            }
        }

        public string ConnectionUri
        {
            get
            {
                return _connectionUri;
            }
        }
        #endregion
        #region constructors & destructors
        public BusinessType()
        {
            _application = Component.application;
            _variations = new List<BusinessTypeVariation>();
        }
        #endregion
        #region private members
        /// <summary>
        /// Walks the registry and returns the first entry whose URI matches exactly, or null when
        /// none does. Non-matching entries go to `Utility.Release` as they are passed over; the
        /// match is not released, so the caller is responsible for it.
        /// </summary>
        private Elnerex.MindManager.Interop.BusinessType GetBusinessType(string uri)
        {
            Elnerex.MindManager.Interop.BusinessType businessType = null;
            foreach (Elnerex.MindManager.Interop.BusinessType type in Component.application.BusinessTypeRegistry)
            {
                if (type.Uri == uri)
                {
                    businessType = type;
                    break;
                }
                else
                    Utility.Release(type);
            }
            return businessType;
        }
        #endregion
        #region public members
        /// <summary>
        /// Builds the type URI as prefix, connection part and column hash joined by dots. The
        /// prefix is the identifier marker when the table has a primary key and the no-identifier
        /// marker otherwise. The connection part is the connection URI with the `UriConnection`
        /// prefix and its dot removed. The hash covers the non-key columns, each written as its
        /// name followed by "/Basic/" or "/". For example, columns Id (key), Name (basic) and Price
        /// give "Name/Basic/Price/".
        /// </summary>
        public static string CreateBusinessTypeUri(Connection connection, DataTable results, DataColumn[] columns, bool excludeConfig)
        {
            string uri;
            if (results.PrimaryKey.Length > 0)
                uri = DatabaseLinker.UriBusinessTypeIdentifier;
            else
                uri = DatabaseLinker.UriBusinessTypeNoIdentifier;
            string temp = string.Empty;
            foreach (DataColumn column in results.Columns)
            {
                // Primary keys and sbyte, byte[] and byte columns are skipped, the same filter
                // `AddAttributes` uses, so the hash and the attribute definitions describe the
                // same columns; change both together.
                if (!Utility.IsPrimaryKey(column.ColumnName, results))
                {
                    if (column.DataType != typeof(sbyte))
                    {
                        if (column.DataType != typeof(byte[]))
                        {
                            if (column.DataType != typeof(byte))
                            {
                                string isbasic = string.Empty;
                                // Stored per-table basic-column configuration wins unless
                                // `excludeConfig` is set or the table has none; otherwise a column
                                // is basic when it appears in `columns`.
                                if (!(excludeConfig) && connection.ContainsBasicColumns(results.TableName))
                                {
                                    if (connection.IsBasicColumn(results.TableName, column.ColumnName))
                                    {
                                        isbasic = "/Basic/";
                                    }
                                    else
                                    {
                                        isbasic = "/";
                                    }
                                }

                                else
                                {
                                    if (Utility.CheckColumns(columns, column.ColumnName))
                                    {
                                        isbasic = "/Basic/";
                                    }
                                    else
                                    {
                                        isbasic = "/";
                                    }
                                }
                                // Column order is kept, so the same columns in a different order
                                // hash differently.
                                temp = temp + column.ColumnName + isbasic;
                            }
                        }
                    }
                }
            }
            return uri + "." + connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + "." + Utility.CreateHash(temp);
        }

        /// <summary>
        /// Rebuilds the URI for an existing topic from the connection URI and serialized table
        /// stored in its DatabaseLinker attributes. The call below passes true for `excludeConfig`
        /// whatever argument was given, so basic columns always come from `columns`.
        /// </summary>
        public static string CreateBusinessTypeUri(Topic topic, DataColumn[] columns, bool excludeConfig)
        {
            Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            DataTable results = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
            return (CreateBusinessTypeUri(connection, results, columns, true));
        }

        /// <summary>
        /// Chooses the subclass from markers found in the topic's existing type URI. The checks are
        /// independent, so every marker present constructs its matching type for the topic. The
        /// business topic is released afterwards.
        /// </summary>
        public static void AddBusinessType(Topic topic)
        {
            BusinessTopic businessTopic = topic.BusinessTopic;
            if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeIdentifier))
                new BusinessTypeIdentifier(topic);
            if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeNoIdentifier))
                new BusinessTypeUnkown(topic);
            if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeOffline))
                new BusinessTypeOffline(topic);
            if (businessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeRelation))
                new BusinessTypeRelation(topic);
            Utility.Release(businessTopic);
        }

        /// <summary>
        /// Reads the connection and serialized result table back from the topic's DatabaseLinker
        /// attributes, then defers to the overload below.
        /// </summary>
        public static void AddBusinessType(string uri, Topic topic, DataColumn[] columns, bool includeConfig)
        {
            Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            DataTable results = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
            AddBusinessType(uri, results, connection, columns, includeConfig);
        }

        /// <summary>
        /// A table with at least one primary key column gets the identifier type; any other table
        /// gets the no-identifier type.
        /// </summary>
        public static void AddBusinessType(string uri, DataTable results, Connection connection, DataColumn[] columns, bool includeConfig)
        {
            if (results.PrimaryKey.Length > 0)
                new BusinessTypeIdentifier(uri, results, connection, columns, includeConfig);
            else
                new BusinessTypeUnkown(uri, results, connection, columns, includeConfig);
        }

        /// <summary>
        /// Deletes every attribute in the DatabaseLinker namespace on the topic, including the
        /// connection, table, data and title values the other helpers read back.
        /// </summary>
        public static void RemoveAllInformation(Topic topic)
        {
            topic.GetAttributes(DatabaseLinker.Uri).DeleteAll();
        }
                
        /// <summary>
        /// Does nothing here; `BusinessTypeTopic` overrides it to rebuild the relation menus.
        /// </summary>
        public virtual void UpdateRelationCommands()
        {
        }
        #endregion
        #region protected members
        /// <summary>
        /// The variation is registered on the host type, given its tooltip, and also recorded in
        /// `_variations`.
        /// </summary>
        protected void AddVariation(string uri, string imagePath, string toolTip)
        {
            BusinessTypeVariation businessTypeVariation = _businessType.Variations.AddVariation(uri, imagePath);
            businessTypeVariation.ToolTip = toolTip;
            _variations.Add(businessTypeVariation);
        }

        /// <summary>
        /// Looks up the command by URI, inserts it into the type's context menu at `index`, then
        /// releases the local command reference.
        /// </summary>
        protected void AddContextCommand(string uri, int index)
        {
            Command command = Commands.GetCommand(uri);
            _businessType.ContextMenu.AddButton(command, index);
            Utility.Release(command);
        }

        /// <summary>
        /// Copies the first result row into the topic, so `results` must contain at least one row.
        /// The title template stored on the topic has each "[PropertyName]" placeholder replaced
        /// with that column's value in row 0; for example, "Order [Number]" becomes "Order 42" when
        /// Number is 42.
        /// </summary>
        protected void SetAttributes(Topic topic, DataTable results)
        {
            string title = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                if (title.Contains("[" + customProperty.CustomPropertyName + "]"))
                    title = title.Replace("[" + customProperty.CustomPropertyName + "]", results.Rows[0][customProperty.CustomPropertyName].ToString());
            }
            topic.Text = title;
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                try
                {
                    switch (customProperty.CustomPropertyFormat.FormatType)
                    {
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, results.Rows[0][customProperty.Uri].ToString());
                            break;
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, Convert.ToInt32(results.Rows[0][customProperty.Uri]));
                            break;
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, Convert.ToDouble(results.Rows[0][customProperty.Uri].ToString()));
                            break;
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, Convert.ToBoolean(results.Rows[0][customProperty.Uri]));
                            break;
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeTime:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, Convert.ToDateTime(results.Rows[0][customProperty.Uri].ToString()));
                            break;
                        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, Convert.ToDateTime(results.Rows[0][customProperty.Uri]));
                            break;
                        default:
                            topic.DataContainer.CustomProperties.SetCustomPropertyValue(customProperty.Uri, results.Rows[0][customProperty.Uri].ToString());
                            break;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds a property definition and maps a .NET type name to a host format. For example,
        /// "System.Int32" maps to Integer and "System.Guid" maps to Text.
        /// </summary>
        protected void AddAttribute(string uri, string name, bool basic, string type)
        {
            CustomPropertyDefinition customPropertyDefinition = _customPropertiesDefinition.CustomPropertyDefinitionCollection.AddCustomPropertyDefinition(uri, name);
            CustomPropertyFormatDefinition customPropertyFormatDefinition = customPropertyDefinition.Format;
            customPropertyDefinition.Basic = basic;

            if (type == "System.String" || type == "System.Guid")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
            }
            else if (type == "System.Decimal" || type == "System.Single" || type == "System.Double")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal;
            }
            else if (type == "System.Int64" || type == "System.Int32" || type == "System.Int16" || type == "System.UInt64" || type == "System.UInt32" || type == "System.UInt16")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger;
            }
            else if (type == "System.Boolean")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean;
            }
            else if (type == "System.TimeSpan")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeTime;
            }
            else if (type == "System.DateTime")
            {
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime;
            }
            else if (type.Contains("mmCustomPropertyFormat"))
            {
                customPropertyFormatDefinition.FormatType = (MmCustomPropertyFormatType)Enum.Parse(typeof(MmCustomPropertyFormatType), type);
            }
            else
            {
                // Any other type, such as "System.Char" or "System.Byte[]", falls back to the
                // Custom format.
                customPropertyFormatDefinition.FormatType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCustom;
            }
        }

        /// <summary>
        /// Recreates one definition per property already on the topic, keeping its basic flag and
        /// format. The URI is also used as the display name.
        /// </summary>
        protected void AddAttributes(Topic topic)
        {
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                AddAttribute(customProperty.Uri, customProperty.Uri, customProperty.Basic, customProperty.CustomPropertyFormat.FormatType.ToString());
            }
        }

        /// <summary>
        /// Uses the same column filter as `CreateBusinessTypeUri`. Basic flags come from the stored
        /// per-table configuration when both it exists and `includeConfig` is true; otherwise they
        /// come from membership in `columms`.
        /// </summary>
        protected void AddAttributes(DataTable results, DataColumn[] columms, Connection connection, bool includeConfig)
        {
            // A non-short-circuit `&`, so `ContainsBasicColumns` is evaluated even when
            // `includeConfig` is false.
            if (connection.ContainsBasicColumns(results.TableName) & includeConfig)
            {
                foreach (DataColumn column in results.Columns)
                {
                    if (!Utility.IsPrimaryKey(column.ColumnName, results))
                    {
                        if (column.DataType != typeof(sbyte))
                        {
                            if (column.DataType != typeof(byte[]))
                            {
                                if (column.DataType != typeof(byte))
                                {
                                    AddAttribute(column.ColumnName, column.ColumnName, connection.IsBasicColumn(results.TableName, column.ColumnName), column.DataType.ToString());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (DataColumn column in results.Columns)
                {
                    if (!Utility.IsPrimaryKey(column.ColumnName, results))
                    {
                        if (column.DataType != typeof(sbyte))
                        {
                            if (column.DataType != typeof(byte[]))
                            {
                                if (column.DataType != typeof(byte))
                                {
                                    AddAttribute(column.ColumnName, column.ColumnName, Utility.CheckColumns(columms, column.ColumnName), column.DataType.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }
        
        protected virtual void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
        }
        #endregion
        #region private members
        /// <summary>
        /// Decides whether the property editor may open. Relation types may always be edited. Other
        /// types are blocked when the edit-permission registry key is off or the type carries the
        /// no-identifier or offline marker; otherwise editing is allowed only if `CheckConnection`
        /// succeeds.
        /// </summary>
        private void _dataContainerDefinition_StartEditor(Topic pTopic, out bool pCancel)
        {
            if (pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeRelation))
            {
                pCancel = false;
                return;
            }
            else
            {
                if (!Utility.GetKey(DatabaseLinker.RegistryAllowEditMbo) || pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeNoIdentifier) || pTopic.BusinessTopic.BusinessTypeUri.Contains(DatabaseLinker.UriBusinessTypeOffline))
                {
                    pCancel = true;
                }
                else
                {
                    pCancel = !CheckConnection(pTopic, false);
                }
            }
        }

        /// <summary>
        /// Always answers false.
        /// </summary>
        private void _customPropertiesDefinition_CanDefineProperties(out bool pCanDefineProperties)
        {
            pCanDefineProperties = false;
        }

        /// <summary>
        /// Marks the shared `_topic` with the no-connection variation, then releases the document
        /// passed in.
        /// </summary>
        private static void transaction_SetBusinessTypeNoConnection_Execute(Document pDocument)
        {
            _topic.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationNoConnection;
            Utility.Release(pDocument);
        }

        /// <summary>
        /// Clears the shared `_topic`'s variation by setting it to an empty URI, then releases the
        /// document passed in.
        /// </summary>
        private static void transaction_SetBusinessTypeEmpty_Execute(Document pDocument)
        {
            _topic.BusinessTopic.BusinessTypeVariationUri = string.Empty;
            Utility.Release(pDocument);
        }
        #endregion
    }
}
