using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
	/// <summary>
	/// The order of the exported column groups after the topic columns (written from ExportWizard and the
	/// settings it fills: ExportSettings.ColumnsSorting, which DataColumnViewFactory sorts the columns by).
	/// </summary>
	public class ContentOrderPage : Page
	{
		private readonly ListView m_listItems = new ListView { View = View.List, HideSelection = false, MultiSelect = false, Dock = DockStyle.Fill };
		private readonly Button m_upButton = new Button { Text = "\u25B2", Width = 32, Dock = DockStyle.Top };
		private readonly Button m_downButton = new Button { Text = "\u25BC", Width = 32, Dock = DockStyle.Top };

		public ContentOrderPage()
		{
			var buttons = new Panel { Dock = DockStyle.Right, Width = 36 };
			buttons.Controls.Add(m_downButton);
			buttons.Controls.Add(m_upButton);
			Controls.Add(m_listItems);
			Controls.Add(buttons);
			m_upButton.Click += (s, e) => MoveSelected(-1);
			m_downButton.Click += (s, e) => MoveSelected(1);
		}

		public override string Title => Resources.PageContentOrder_Title;

		internal ExportWizard.SettingsInfo Settings { get; set; }

		public override void UpdateData(bool save)
		{
			base.UpdateData(save);
			ExportSettings.ColumnsSortingInfo sorting = Settings.ExportSettings.ColumnsSorting;
			if (save)
			{
				Settings.Mode = ExportWizardMode.Custom;
				sorting.Sort = true;
				sorting.Order = m_listItems.Items.Cast<ListViewItem>().Select(i => (ExportSettings.ColumnSortingInfo)i.Tag).ToList();
			}
			else
			{
				ParentWizard.SetNavigationButtonsVisible(true);
				m_listItems.BeginUpdate();
				m_listItems.Items.Clear();
				foreach (ExportSettings.ColumnSortingInfo info in GetOrder(sorting))
					m_listItems.Items.Add(new ListViewItem(GetTitle(info.BaseType)) { Tag = info });
				m_listItems.EndUpdate();
			}
		}

		/// <summary>The saved order, followed by the column groups it does not name in their default order.</summary>
		private static List<ExportSettings.ColumnSortingInfo> GetOrder(ExportSettings.ColumnsSortingInfo sorting)
		{
			var order = (sorting.Sort ? sorting.Order : new List<ExportSettings.ColumnSortingInfo>()).ToList();
			foreach (ExportColumnType type in Enum.GetValues(typeof(ExportColumnType)).Cast<ExportColumnType>())
			{
				if (type == ExportColumnType.NotSpecified || type == ExportColumnType.Topic || ExportDataColumn.GetBaseColumnType(type) != type)
					continue;
				if (!order.Any(o => o.BaseType == type))
					order.Add(new ExportSettings.ColumnSortingInfo { BaseType = type });
			}
			return order;
		}

		/// <summary>The type's name in words ("TaskPriority" gives "Task Priority").</summary>
		private static string GetTitle(ExportColumnType type) => Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");

		private void MoveSelected(int offset)
		{
			ListViewItem item = m_listItems.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
			if (item == null)
				return;
			int index = item.Index + offset;
			if (index < 0 || index >= m_listItems.Items.Count)
				return;
			m_listItems.Items.Remove(item);
			m_listItems.Items.Insert(index, item);
			item.Selected = true;
		}
	}
}
