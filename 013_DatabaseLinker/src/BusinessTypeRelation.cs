/*
 * Maps the rows of a relation's result table onto child topics of a mind map topic, one child per
 * visible row. Each child stores its row as XML with schema, plus connection details and a
 * ParentGuid that ties it to the topic that created it. transaction_Execute walks
 * `_results.DefaultView`, matches existing children by primary key (or, without keys, by whole row
 * content), and marks each child as new, read, out of date or orphan. ApplyRowFilter decides what
 * that view contains by marking matching rows Modified. The paging and search values live in
 * custom properties and are mirrored into topic attributes, and SetRelation puts strong or
 * potential relation strips on a topic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;
using Elnerex.MindManager;
using Elnerex;
using System.Data;

namespace DatabaseLinker
{
    partial class BusinessTypeRelation : BusinessType, IDisposable
    {
        /// <summary>
        /// Supplies the uri, server and database copied onto each child, the relation lookup, and
        /// the header-column settings used for titles.
        /// </summary>
        private Connection _connection;
        private SchemaType _schemaType;
        /// <summary>
        /// Its DefaultView decides which rows become children; ApplyRowFilter changes row states
        /// here, so the view's contents depend on the last filter run.
        /// </summary>
        private DataTable _results;

        /// <summary>
        /// Initial value of the Start custom property, set the first time a topic is added.
        /// </summary>
        private const int __start = 1;
        /// <summary>
        /// Upper bound on the non-key columns used both for generated titles and for
        /// CreateDataColumns.
        /// </summary>
        private const int __columns = 2;

        /// <summary>
        /// Reads the business type uri and connection uri from the topic's own attributes, then
        /// calls CheckConnection with false; the string-based constructor below does no such check.
        /// </summary>
        public BusinessTypeRelation(Topic topic)
        {
            CreateBusinessType(topic.BusinessTopic.BusinessTypeUri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            CheckConnection(topic, false);
        }
        public BusinessTypeRelation(string uri, string connectionUri)
        {
            CreateBusinessType(uri, connectionUri);
        }
        /// <summary>
        /// True only when both key arrays have the same length and each position has the same
        /// column text and type name; order matters, so (Id, Name) against (Name, Id) is false, and
        /// two empty arrays give true.
        /// </summary>
        private bool CheckPrimaryKeys(DataColumn[] currentPk, DataColumn[] parentPk)
        {
            if(currentPk.Length == parentPk.Length)
            {
                for(var column = 0; column < currentPk.Length; column++)
                {
                    if(currentPk[column].ToString() != parentPk[column].ToString() ||
                        currentPk[column].DataType.ToString() != parentPk[column].DataType.ToString())
                        return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the connection's configured title when the table has header columns. Otherwise it
        /// takes the first two non-key columns that are not byte, sbyte or byte[], as "[A] [B]".
        /// Example: Id (key), Photo (byte[]), Name, City, Zip gives "[Name] [City]".
        /// </summary>
        private string GetVisibleColumns()
        {
            string visibleColumns = String.Empty;
            if(_connection.ContainsHeaderColumns(_results.TableName))
                visibleColumns = _connection.GetTopicTitle(_results.TableName);
            else
            {
                int counter = 0;
                foreach (DataColumn column in _results.Columns)
                {
                    if(counter < __columns && !Utility.IsPrimaryKey(column.ColumnName, _results) && column.DataType != typeof(sbyte) &&
                       column.DataType != typeof(Byte[]) && column.DataType != typeof(Byte))
                    {
                        visibleColumns += "[" + column.ColumnName + "] ";
                        counter++;
                    }
                    if(counter == __columns)
                        break;
                }
                // Drops the trailing space; the length guard keeps Remove from getting -1 when no
                // column qualified, so the result is then an empty string.
                if(visibleColumns.Length > 0)
                    visibleColumns = visibleColumns.Remove(visibleColumns.Length - 1);
            }
            return visibleColumns;
        }
        /// <summary>
        /// Clears every control strip first so stale markers disappear, then adds one only when the
        /// parent topic points at the same connection, server, database and table as this topic.
        /// </summary>
        private void SetRelation(Topic topic)
        {
            Connection connectionParent = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            ControlStrips.RemoveAllControlStrips(topic);

            // A missing connection or a table without a relation both ways leaves the topic with
            // no strips at all.
            if(connectionParent != null &&  connectionParent.ContainsRelationBothWays(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable)))
            {
                SchemaType schemaType = SchemaType.GetSchemaType(connectionParent.type);

                var connectionUriParent1 = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri);
                var server1 = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
                var database1 = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
                var table1 = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
                var results1 = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));

                if(topic.ParentTopic != null && topic.ParentTopic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                {
                    var connectionUriParent2 = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri);
                    var server2 = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeServer);
                    var database2 = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeDatabase);
                    var table2 = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
                    var results2 = Utility.GetTable(topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));

                    // All four values are compared as strings; then matching key definitions (by
                    // name and type, in order) give a strong relation, and anything else gives a
                    // potential one.
                    if(connectionUriParent2 == connectionUriParent1 && server2 == server1 && database2 == database1 && table2 == table1)
                    {
                        if(CheckPrimaryKeys(results2.PrimaryKey, results1.PrimaryKey))
                            topic.AddControlStripType(DatabaseLinker.UriControlStripRelationStrong);
                        else
                            topic.AddControlStripType(DatabaseLinker.UriControlStripRelationPotential);
                    }
                }
            }
        }
        /// <summary>
        /// Serializes a single row with its table's schema into the new child's Data attribute and
        /// records where it came from. The title comes from `_results` columns, not from the row's
        /// values.
        /// </summary>
        private Topic CreateNewTopic(Topic _topic, DataRow row, string uri, string table)
        {
            DataSet dataSet = new DataSet();

            System.IO.StringWriter sw = new System.IO.StringWriter();

            // Clone copies structure and keys but no rows; the values go in through ItemArray
            // because a DataRow cannot be added to a second table.
            dataSet.Tables.Add(_results.Clone());
            dataSet.Tables[0].Rows.Add(row.ItemArray);

            dataSet.WriteXml(sw, XmlWriteMode.WriteSchema);

            // The child's text starts as the table name; the keyless branch of transaction_Execute
            // may append a " (n)" count to it.
            Topic topicChild = _topic.AddSubTopic(table);
            CustomAttributes attributes = topicChild.GetAttributes(DatabaseLinker.Uri);

            attributes.SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeConnectionUri, _connection.uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeServer, _connection.server);
            attributes.SetAttributeValue(DatabaseLinker.AttributeDatabase, _connection.database);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTable, table);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTitle, GetVisibleColumns());
            attributes.SetAttributeValue(DatabaseLinker.AttributeData, sw.ToString());
            // Check, CheckPK and the orphan pass only look at subtopics whose ParentGuid equals
            // this topic's Guid.
            attributes.SetAttributeValue(DatabaseLinker.AttributeParentGuid, _topic.Guid);
            topicChild.BusinessTopic.BusinessTypeUri = uri;

            return topicChild;
        }
        /// <summary>
        /// Compares the stored Count attribute text with the number's string form, so "3" matches
        /// 3.
        /// </summary>
        private bool CheckCount(Topic topic, int count)
        {
            if(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount) == count.ToString())
                return true;
            return false;
        }
        /// <summary>
        /// Compares every column of the child's stored row, by name and as strings, with view row
        /// `row` of `_results`; columns present only in `_results` are not compared. `row` is a
        /// DefaultView index, not a table index.
        /// </summary>
        private bool CheckData(Topic topic, DataTable table, int row)
        {
            DataTable results = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));

            for(int column = 0; column < results.Columns.Count; column++)
            {
                if(results.Rows[0][results.Columns[column].ColumnName].ToString() !=
                    _results.DefaultView[row].Row[results.Columns[column].ColumnName].ToString())
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the first child of this topic whose stored key values equal those of view row
        /// `row`; other columns may differ. Example: OrderId 7 matches a child holding OrderId "7",
        /// and CheckData then decides read or out of date.
        /// </summary>
        private Topic CheckPK(Topic topic, DataTable table, int row)
        {
            foreach (Topic subTopic in topic.AllSubTopics)
            {
                if(subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeParentGuid) == topic.Guid)
                {
                    DataTable results = Utility.GetTable(subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                    var foundPk = true;

                    for(int pk = 0; pk < table.PrimaryKey.Length; pk++)
                    {
                        if(results.Rows[0][table.PrimaryKey[pk].ColumnName].ToString() !=
                            _results.DefaultView[row].Row[table.PrimaryKey[pk].ColumnName].ToString())
                        {
                            foundPk = false;
                            break;
                        }
                    }
                    if(foundPk)
                        return subTopic;
                }
            }
            return null;
        }
        /// <summary>
        /// For keyless tables the whole row is its identity: it walks the child's stored columns
        /// and compares each by name with the view row, so identical rows map to the same child.
        /// </summary>
        private Topic Check(Topic topic, DataTable table, int row)
        {
            foreach (Topic subTopic in topic.AllSubTopics)
            {
                if(subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeParentGuid) == topic.Guid)
                {
                    DataTable results = Utility.GetTable(subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                    var foundRow = true;

                    for(int column = 0; column < results.Columns.Count; column++)
                    {
                        if(results.Rows[0][table.Columns[column].ColumnName].ToString() !=
                            _results.DefaultView[row].Row[table.Columns[column].ColumnName].ToString())
                        {
                            foundRow = false;
                            break;
                        }
                    }
                    if(foundRow)
                        return subTopic;
                }
            }
            return null;
        }
        /// <summary>
        /// Counts the rows whose every column, as a string, equals that of table row `row`,
        /// including the row itself. Example: rows (A,1), (A,1), (B,2) with row 0 give 2.
        /// </summary>
        private int GetCount(DataTable results, int row)
        {
            var count = 0;

            foreach (DataRow item in results.Rows)
            {
                var foundRow = true;

                for(int column = 0; column < results.Columns.Count; column++)
                {
                    if(results.Rows[row][results.Columns[column].ColumnName].ToString() != 
                        item[results.Columns[column].ColumnName].ToString())
                    {
                        foundRow = false;
                        break;
                    }
                }
                count = foundRow ? ++count : count;
            }      
            return count;
        }
        /// <summary>
        /// Marks in `_results` the rows that match every space-separated term in some non-key,
        /// non-byte column, case-insensitively, then shows only those rows. Example: "john berlin"
        /// keeps rows containing "john" in one column and "berlin" in the same or another column.
        /// </summary>
        private void ApplyRowFilter(DataTable results, string searchTerm)
        {
            // Clears the previous filter and accepts changes, so Modified marks from an earlier
            // search do not carry over; this also commits any pending row edits.
            results.DefaultView.RowStateFilter = DataViewRowState.None;
            results.AcceptChanges();
            
            // The copy is marked and shrunk term by term, so `results` keeps all of its rows.
            DataTable copyTable = results.Copy();
                
            // Records each row's position so that rows surviving GetChanges can be mapped back to
            // the original table.
            copyTable.Columns.Add("OriginalRowNumber", typeof(int));
            for(int index = 0; index < copyTable.Rows.Count; index++)
                copyTable.Rows[index]["OriginalRowNumber"] = index;

            // Writing OriginalRowNumber left every row Modified; accepting here resets them to
            // Unchanged, so only search hits become Modified.
            copyTable.AcceptChanges();

            if(searchTerm != string.Empty)
            {
                foreach (string term in searchTerm.Split(' '))
                {
                    if(term != string.Empty)
                    {
                        foreach (DataColumn column in results.Columns)
                        {
                            if(!Utility.IsPrimaryKey(column.ColumnName, results) && column.DataType != typeof(sbyte) &&
                               column.DataType != typeof(Byte[]) && column.DataType != typeof(Byte))
                            {
                                var rowCounter = 1;
                                foreach (DataRow row in copyTable.Rows)
                                {
                                    // A row already matched by an earlier column for this term is
                                    // not tested again.
                                    if(row.RowState != DataRowState.Modified)
                                    {
                                        // Any error while reading or comparing a cell counts as no
                                        // match for that cell.
                                        try
                                        {
                                            if(row[column.ColumnName].ToString().ToLower().Contains(term.ToLower()))
                                                row.SetModified();
                                        }
                                        catch { }
                                    }
                                    rowCounter++;
                                }
                            }
                        }
                        // Leaves only this term's hits, so each term narrows the previous result;
                        // GetChanges returns null when nothing matched.
                        copyTable = copyTable.GetChanges(DataRowState.Modified);

                        // With no hits the loop stops and copyTable stays null, so no row is
                        // marked and the view ends up empty.
                        if(copyTable == null)
                            break;

                        // Resets the hits to Unchanged so the next term starts marking from
                        // scratch.
                        copyTable.AcceptChanges();
                    }
                }
            }
            
            // With an empty search every row of the copy survives, so every row is marked and
            // shown.
            if(copyTable != null)
            {      
                for(var row = 0; row < copyTable.Rows.Count; row++)
                    _results.Rows[Convert.ToInt32(copyTable.Rows[row]["OriginalRowNumber"])].SetModified();
            }
            // Shows only rows whose state is Modified, in their current version.
            results.DefaultView.RowStateFilter = DataViewRowState.ModifiedCurrent;
        }
        /// <summary>
        /// Takes the first two non-key columns, with no byte-type filtering, and shrinks the array
        /// when fewer exist; if every column is a key it returns an empty array.
        /// </summary>
        private DataColumn[] CreateDataColumns()
        {
            DataColumn[] columns = new DataColumn[__columns];
            int counter = 0;
            foreach (DataColumn column in _results.Columns)
            {
                if(!Utility.IsPrimaryKey(column.ColumnName, _results))
                    columns[counter++] = column;
                if(counter == __columns)
                    break;
            }
            if(counter < __columns)
                Array.Resize(ref columns, counter);

            return columns;
        }
        /// <summary>
        /// Refreshes relation strips on each add, but initializes paging and search only once: a
        /// topic that already carries Exists keeps its stored values.
        /// </summary>
        protected override void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            // check relation links
            SetRelation(pTopic);

            if(pTopic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeExists) == false)
            {
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(DatabaseLinker.AttributeStart, __start);
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(DatabaseLinker.AttributeCount, Component.settings.CountShownRelationObjects);
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(DatabaseLinker.AttributeSearch, string.Empty);

                // The values are read back from the custom properties rather than taken from the
                // constants, so the attributes hold exactly what the properties report.
                int count = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeCount).ToString());
                int start = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeStart).ToString());
                string search = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeSearch).ToString();

                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeCount, count.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeStart, start.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeSearch, search);
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeExists, true.ToString());

                // Refresh runs only after the attributes are written, so it sees the new values.
                pTopic.BusinessTopic.Refresh();
            }
        }
        /// <summary>
        /// Stops unless CheckConnection with true succeeds. Writes and refreshes only when count,
        /// start or search differ from the stored attributes, so submitting an unchanged editor
        /// triggers no refresh. A non-numeric stored count or start makes Convert.ToInt32 throw.
        /// </summary>
        private void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
            if(CheckConnection(pTopic, true) == false)
                return;

            int count = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeCount).ToString());
            int start = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeStart).ToString());
            string search = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(DatabaseLinker.AttributeSearch).ToString();

            if(count != Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount)) ||
               start != Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeStart)) ||
               search != pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeSearch))
            {
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeCount, count.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeStart, start.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeSearch, search);
                pTopic.BusinessTopic.Refresh();
            }
        }
        private void transaction_Execute(Document pDocument)
        {
            Topic topic = pDocument.Selection.PrimaryTopic;
            var relationUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeRelationUri);
            var connectionUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri);
            // Strips the prefix UriCommandRelation + "." + connection id + ".", where the id is
            // the connection uri without its UriConnection + "." prefix. Example: with "R", "U",
            // connection "U.c1" and relation "R.c1.orders", the lookup key is "orders".
            Relation relation = _connection.GetRelation(relationUri.Replace(DatabaseLinker.UriCommandRelation + "." + connectionUri.Replace(DatabaseLinker.UriConnection + ".", String.Empty) + ".", String.Empty));

            DataColumn[] columns = CreateDataColumns();

            string uri = CreateBusinessTypeUri(_connection, _results, columns, false);

            // The child business type is registered before any child is created, so each new child
            // can carry its uri.
            AddBusinessType(uri, _results, _connection, columns, true);

            // Without keys, rows are matched by content, and identical rows share one child whose
            // text carries a " (n)" count.
            if(_results.PrimaryKey.Length == 0)
            {
                for(var row = 0;row < _results.DefaultView.Count; row++)
                {
                    Topic topicChild = Check(topic, _results, row);
                    // GetCount works on table indexes, so the view row is mapped back to its
                    // position in `_results.Rows`.
                    var count = GetCount(_results, _results.Rows.IndexOf(_results.DefaultView[row].Row));

                    if(topicChild != null)  
                    {
                        // Position is set when a child has already been matched this run, so a
                        // later identical view row does not update the same child again.
                        if(topicChild.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributePosition) == false)
                        {
                            if(CheckCount(topicChild, count))
                                topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationRead;
                            else
                            {
                                topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationOutOfDate;
                                // With a new count of 1 the old "(n)" is removed; otherwise it is
                                // replaced. Example: "Orders (2)" with a count now of 3 becomes
                                // "Orders (3)".
                                topicChild.Text = count == 1 ? 
                                    topicChild.Text.Replace("(" + topicChild.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount) + ")", String.Empty) :
                                    topicChild.Text.Replace("(" + topicChild.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount) + ")", "(" + count.ToString() + ")");
                                topicChild.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeCount, count.ToString());
                            }
                        }
                    }
                    else
                    {
                        topicChild = CreateNewTopic(topic, _results.DefaultView[row].Row, uri, relation.foreignTable);
                        topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationNew;
                        topicChild.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeCount, count.ToString());
                        // A new child gets a count suffix only when its row occurs more than once.
                        topicChild.Text = count == 1 ? topicChild.Text : topicChild.Text + " (" + count.ToString() + ")";
                    }
                    // Position is a temporary marker meaning "seen this run"; it holds the view
                    // index.
                    topicChild.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributePosition, row.ToString());  
                }
            }
            // parent table has Primary Keys
            if(_results.PrimaryKey.Length != 0)
            {
                for(var row = 0;row < _results.DefaultView.Count; row++)
                {
                    Topic topicChild = CheckPK(topic, _results, row);

                    if(topicChild != null)  
                    {
                        // Same key but different stored values means the row changed in the
                        // database since the child was created.
                        if(CheckData(topicChild, _results, row))
                            topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationRead;
                        else
                            topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationOutOfDate;
                    }
                    else
                    {
                        topicChild = CreateNewTopic(topic, _results.DefaultView[row].Row, uri, relation.foreignTable);
                        topicChild.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationNew;
                    }
                    topicChild.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributePosition, row.ToString());
                }
            }
            // topics without any position-attribute are orphans
            foreach (Topic subTopic in topic.AllSubTopics)
            {
                // Children of this topic that got no Position, including rows that are now
                // filtered out of the view, are marked as orphans.
                if(subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeParentGuid) == topic.Guid &&
                   subTopic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributePosition) == false)
                    subTopic.BusinessTopic.BusinessTypeVariationUri = DatabaseLinker.UriBusinessTypeVariationOrphan;
            }

            //remove all temporary position attributes
            foreach (Topic subTopic in topic.AllSubTopics)
                subTopic.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(DatabaseLinker.AttributePosition);
        }
        /// <summary>
        /// Always reports false through the out parameter.
        /// </summary>
        private void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            pCanShowBasicOrAllProperties = false;
        }   
    }
}
