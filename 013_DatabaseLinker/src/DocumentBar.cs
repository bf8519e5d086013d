using System;
using System.Drawing;
using System.Windows.Forms;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// The bar above a configuration map: shows the connection and the selected table and column, and marks the
    /// selected column topics as basic property or topic text, two selected columns as a relation (primary key
    /// first), and the selected table topics as hidden.
    /// </summary>
    internal class DocumentBar : UserControl
    {
        private readonly Interop.Application _application;
        private readonly Connection _connection;
        private readonly Label label_Connection;
        private readonly Label label_Table;
        private readonly Label label_Column;
        private readonly Button button_Basic;
        private readonly Button button_Text;
        private readonly Button button_SetRelation;
        private readonly Button button_ShowTable;

        public DocumentBar(Interop.Application application, Connection connection)
        {
            _application = application;
            _connection = connection;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            label_Connection = new Label { Name = "label_Connection", AutoSize = true, Margin = new Padding(6) };
            label_Table = new Label { Name = "label_Table", AutoSize = true, Margin = new Padding(6) };
            label_Column = new Label { Name = "label_Column", AutoSize = true, Margin = new Padding(6) };
            button_Basic = NewButton("button_Basic", Resources.DocumentBarShowFieldBasic, DatabaseLinker.Basic);
            button_Text = NewButton("button_Text", Resources.DocumentBarShowFieldText, DatabaseLinker.Text);
            button_SetRelation = NewButton("button_SetRelation", Resources.DocumentBarSetRelation, DatabaseLinker.SetRelation);
            button_ShowTable = NewButton("button_ShowTable", Resources.DocumentBarShowTable, DatabaseLinker.Table);
            button_Basic.Click += (s, e) => Toggle(DatabaseLinker.UriConfigurationColumn, DatabaseLinker.AttributeColumnBasic, DatabaseLinker.UriControlStripConfigurationBasic);
            button_Text.Click += (s, e) => Toggle(DatabaseLinker.UriConfigurationColumn, DatabaseLinker.AttributeColumnText, DatabaseLinker.UriControlStripConfigurationTopic);
            button_ShowTable.Click += (s, e) => Toggle(DatabaseLinker.UriConfigurationTable, DatabaseLinker.AttributeTableHidden, DatabaseLinker.UriControlStripConfigurationTable);
            button_SetRelation.Click += (s, e) => SetRelation();
            panel.Controls.AddRange(new Control[] { label_Connection, label_Table, label_Column, button_Basic, button_Text, button_SetRelation, button_ShowTable });
            Controls.Add(panel);
            Size = new Size(900, 36);
            // The host bar takes the PreferredSize, which the filling panel leaves empty: the minimum keeps it this size.
            MinimumSize = Size;
        }

        private static Button NewButton(string name, string text, Image image)
        {
            return new Button { Name = name, Text = text, Image = image, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = true };
        }

        /// <summary>
        /// Shows the connection and the table and column of the primary selected topic.
        /// </summary>
        public void UpdateData()
        {
            label_Connection.Text = Resources.DocumentBarConnection + ": " + _connection.name;
            string table = string.Empty, column = string.Empty;
            Interop.Document document = _application.ActiveDocument;
            Interop.Topic topic = document == null ? null : document.Selection.PrimaryTopic;
            if (topic != null)
            {
                table = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
                column = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeColumn);
            }
            label_Table.Text = Resources.DocumentBarTable + ": " + table;
            label_Column.Text = Resources.DocumentBarColumn + ": " + column;
        }

        /// <summary>
        /// Sets the flag on every selected topic of the kind that lacks it, and removes it where it is set.
        /// </summary>
        private void Toggle(string kind, string attribute, string controlStrip)
        {
            Interop.Document document = _application.ActiveDocument;
            Interop.Transaction transaction = document.NewTransaction(Resources.TransactionSetAttribute);
            transaction.Execute += pDocument =>
            {
                foreach (object item in pDocument.Selection)
                {
                    Interop.Topic topic = item as Interop.Topic;
                    if (topic == null || topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) != kind)
                        continue;
                    if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(attribute))
                    {
                        topic.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(attribute);
                        ControlStrips.RemoveControlStrip(topic, controlStrip);
                    }
                    else
                    {
                        topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(attribute, true.ToString());
                        ControlStrips.AddControlStrip(topic, controlStrip);
                    }
                }
            };
            transaction.Start();
            UpdateData();
        }

        /// <summary>
        /// Joins the first selected column (the primary key) to the second (the foreign key) by a relation.
        /// </summary>
        private void SetRelation()
        {
            Interop.Document document = _application.ActiveDocument;
            var columns = new System.Collections.Generic.List<Interop.Topic>();
            foreach (object item in document.Selection)
            {
                Interop.Topic topic = item as Interop.Topic;
                if (topic != null && topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn)
                    columns.Add(topic);
            }
            if (columns.Count != 2)
                return;
            Interop.Transaction transaction = document.NewTransaction(Resources.TransactionSetRelation);
            transaction.Execute += pDocument =>
            {
                string name = String.Format("{0}: {1} -> {2}: {3}", columns[0].ParentTopic.Text, columns[0].Text, columns[1].ParentTopic.Text, columns[1].Text);
                Interop.Relationship relationship = columns[0].AllRelationships.AddToTopic(columns[1], name);
                relationship.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
            };
            transaction.Start();
        }
    }
}
