/*
 * Wizard page that lets the user choose which icon groups of the map go into an export: all, none,
 * or only those checked in a list, plus whether icons are exported as graphics when the format
 * allows it. UpdateData(false) copies Settings.ExportSettings.IconsGroups into the controls, fills
 * the list once from Settings.Reader and Settings.MapInfo, and restores the checks.
 * UpdateData(true) writes the choice back and sets Settings.Mode to Custom. Three flags guard
 * against re-entry: m_updatingData mutes the handlers and UpdateControls while code sets the
 * controls, m_iconsListResizing stops nested column sizing, and m_iconsListFilled keeps the list
 * from being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.Shell;
using Elnerex.UI.Controls;
using Elnerex.UI.Controls.Wizard;
using Elnerex.UI;
using LinqExtensions = Elnerex.MmExcel.LinqExtensions;


namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
	public partial class IconsPage : Page
	{
		/// <summary>
		/// Set while code, not the user, changes checks or selection; UpdateControls and
		/// OnIconSelected do nothing while it is true.
		/// </summary>
		private bool m_updatingData;
		/// <summary>
		/// Set while UpdateIconsListColumnsSize runs from the Resize handler, so a Resize raised
		/// during that call is ignored.
		/// </summary>
		private bool m_iconsListResizing;
		/// <summary>
		/// Becomes true after the first PopulateIconsList call, even if no reader was available
		/// then, so the list is built at most once per page instance.
		/// </summary>
		private bool m_iconsListFilled;

		public IconsPage()
		{
			this.InitializeComponent();
			// Runs after InitializeComponent because it reads the header label's designer font
			// size.
			this.InitializeResources();
		}

		public override string Title => Resources.PageIcons_Title;
		internal ExportWizard.SettingsInfo Settings { get; set; }
		/// <summary>
		/// Falls back to Excel while Settings is not yet assigned.
		/// </summary>
		internal ExportFormat Format => Settings?.Format ?? ExportFormat.Excel;

		public override void UpdateData(bool save)
		{
			base.UpdateData(save);
			var settings = Settings.ExportSettings;

			if (save)
			{
				Settings.Mode = ExportWizardMode.Custom;

				if (m_allIconsButton.Checked)
					settings.IconsGroups.IncludedInfo = IncludeType.All;
				else if (m_selectedIconsButton.Checked)
				{
					settings.IconsGroups.IncludedInfo = IncludeType.SelectedOnly;
					// The selection is rebuilt from the Tag of each checked item; in the All and
					// None modes the stored Selected list is left as it was.
					settings.IconsGroups.Selected = m_iconsListView.Items.Cast<ListViewItem>()
					                                                .Where(i => i.Checked)
					                                                .Select(i => i.Tag as ExportSettings.MarkersGroup)
					                                                .ToList();
				}
				else
					settings.IconsGroups.IncludedInfo = IncludeType.None;

				// When the format has no graphics support, RepresentationType keeps its previous
				// value.
				if (ExportWizardUtils.IsSupportGraphics(Format))
					settings.IconsGroups.RepresentationType = m_graphicalIconsExportBox.Checked ? ExportType.Graphic : ExportType.Text;
			}
			else
			{
				ParentWizard.SetNavigationButtonsVisible(true);

				if (ParentForm != null)
				{
					// Scrolling of the list is turned off while the parent form is being
					// drag-resized and turned back on when the resize ends.
					ParentForm.ResizeBegin += this.OnResizeBegin;
					ParentForm.ResizeEnd += this.OnResizeEnd;
				}

				// The flag is held for the whole load so the CheckedChanged events raised below do
				// not run UpdateControls halfway; it runs once at the end instead.
				using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
				{
					// An IncludedInfo value outside these three cases leaves the buttons as they
					// were.
					switch (settings.IconsGroups.IncludedInfo)
					{
						case IncludeType.All:
						{
							m_allIconsButton.Checked = true;
							m_noneIconsButton.Checked = false;
							m_selectedIconsButton.Checked = false;
						}
						break;
						case IncludeType.None:
						{
							m_allIconsButton.Checked = false;
							m_noneIconsButton.Checked = true;
							m_selectedIconsButton.Checked = false;
						}
						break;
						case IncludeType.SelectedOnly:
						{
							m_allIconsButton.Checked = false;
							m_noneIconsButton.Checked = false;
							m_selectedIconsButton.Checked = true;
						}
						break;
					}

					this.PopulateIconsList();

					// Only a non-empty stored selection overrides the checks: each item is then
					// checked exactly when its group Id appears in it, otherwise every item keeps
					// the Checked = true it was created with.
					if (settings.IconsGroups.Selected?.Any() == true)
					{
						m_iconsListView.Items.Cast<ListViewItem>().ForEach(i =>
						                                                   {
							                                                   var result = settings.IconsGroups.Selected?.Any(g => g.Id == (i.Tag as ExportSettings.MarkersGroup).Id) == true;
							                                                   i.Checked = result;
						                                                   });
					}

					m_graphicalIconsExportBox.Checked = ExportWizardUtils.IsSupportGraphics(Format) && (settings.IconsGroups.RepresentationType == ExportType.Graphic);
				}
			}

			// Runs after the guard is released, so the enabled states match the values just loaded
			// or saved.
			this.UpdateControls();
		}

		private void OnResizeBegin(object sender, EventArgs e)
		{
			m_iconsListView.Scrollable = false;
		}

		private void OnResizeEnd(object sender, EventArgs e)
		{
			m_iconsListView.Scrollable = true;
		}

		private void OnIconsIncludedTypeChanged(object sender, EventArgs e)
		{
			this.UpdateControls();
		}

		private void OnIconSelected(object sender, EventArgs e)
		{
			// A click on a row toggles its check box instead of leaving it selected; the flag
			// stops the SelectedIndexChanged raised by clearing Selected from toggling the item a
			// second time.
			if (!m_updatingData)
			{
				using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
				{
					m_iconsListView.SelectedItems.Cast<ListViewItem>().ForEach(i =>
					                                                           {
						                                                           i.Checked = !i.Checked;
						                                                           i.Selected = false;
						                                                           i.Focused = false;
					                                                           });
				}
			}
		}

		private void OnIconsListResized(object sender, EventArgs e)
		{
			if (!m_iconsListResizing)
			{
				using (new RAIIGuard(() => m_iconsListResizing = true, () => m_iconsListResizing = false))
					this.UpdateIconsListColumnsSize();
			}
		}

		private void OnIconsListPanelMouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// A left click on the list's area while the list is disabled and has items
				// switches to selected-only mode, which enables the list through UpdateControls.
				// e.Location is in panel coordinates, the same ones Bounds uses.
				if (m_iconsListView.Bounds.Contains(e.Location) &&
				    m_iconsListView.Items.Cast<ListViewItem>().Any() &&
				    !m_iconsListView.Enabled)
				{
					m_selectedIconsButton.Checked = true;
					this.UpdateControls();
				}
			}
		}

		private void InitializeResources()
		{
			m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
		}

		private void PopulateIconsList()
		{
			if (!m_iconsListFilled)
			{
				if (Settings?.Reader != null)
				{
					// Both image lists use the 16×16 base size scaled by AssetsManager, so every
					// icon is drawn at one size.
					var iconSize = AssetsManager.GetRibbonScaledSize(new Size(16, 16));
					m_iconsListView.SmallImageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit, ImageSize = iconSize};
					m_iconsListView.LargeImageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit, ImageSize = iconSize};

					IMapReader reader = Settings.Reader;
					var groups = Settings.MapInfo.IconsGroups;
					if (groups.Any() == true)
					{
						using (new RAIIGuard(() => m_iconsListView.BeginUpdate(), () => m_iconsListView.EndUpdate()))
						{
							groups.ForEach(g =>
							               {
								               // Only the group's first marker is looked at; when
								               // it is an IconMarker with a non-null image stream,
								               // its scaled image becomes the item's icon,
								               // otherwise the item has no image.
								               using (var group = (IGroupReader) reader.GetIconsGroup(g.Id))
								               {
									               var item = new ListViewItem
									                          {
										                          Tag = new ExportSettings.MarkersGroup
										                                {
											                                Name = g.Name,
											                                Id = g.Id
										                                },
										                          Text = g.Name,
										                          Checked = true,
										                          Selected = false
									                          };

									               if (group.Markers.FirstOrDefault() is IconMarker marker)
									               {
										               using (var stream = (Stream) reader.GetGroupIconImage(g.Id, marker.Signature))
										               {
											               if (stream != null)
											               {
												               using (var image = Image.FromStream(stream))
												               {
													               using (var icon = AssetsManager.GetScaledImage(image, iconSize))
													               {
														               // Each list gets its own copy: Mono's ImageList keeps and draws the image it is given.
														               m_iconsListView.SmallImageList.Images.Add((Image)icon.Clone());
														               m_iconsListView.LargeImageList.Images.Add((Image)icon.Clone());
														               // Images are appended only for groups that have one,
														               // so the index comes from the image count, not the
														               // item position: if the first group has no icon and
														               // the second does, the second item gets ImageIndex
														               // 0.
														               item.ImageIndex = m_iconsListView.SmallImageList.Images.Count - 1;
													               }
												               }
											               }
										               }
									               }

									               m_iconsListView.Items.Add(item);
								               }
							               });

							// Sorting and column sizing run inside the BeginUpdate/EndUpdate pair,
							// so the list repaints once.
							this.SortIconsList();
							this.UpdateIconsListColumnsSize();
						}
					}
				}

				m_iconsListFilled = true;
			}
		}

		private void SortIconsList()
		{
			// Assigning a sorter makes the ListView sort its current items; clearing it right
			// after keeps later changes from being re-sorted.
			m_iconsListView.ListViewItemSorter = new IconsListSorter();
			m_iconsListView.ListViewItemSorter = null;
			m_iconsListView.Sorting = SortOrder.None;
		}

		private class IconsListSorter : System.Collections.IComparer, IComparer<ListViewItem>
		{
			public int Compare(object o1, object o2)
			{
				return this.Compare(o1 as ListViewItem, o2 as ListViewItem);
			}

			public int Compare(ListViewItem i1, ListViewItem i2)
			{
				// Orders by display text with the shell's logical comparison, which compares digit
				// runs as numbers, so "Group 2" sorts before "Group 10".
				return WinShellApi.StrCmpLogicalW(i1.Text, i2.Text);
			}
		}

		private void UpdateIconsListColumnsSize()
		{
			// The single headerless column fills the client area minus the list's horizontal
			// margins: a client width of 300 with margins of 3 on each side gives 294.
			var width = m_iconsListView.ClientRectangle.Width - m_iconsListView.Margin.Size.Width;
			m_iconNameColumn.Width = width;
		}

		private void UpdateControls()
		{
			// Skipped while data is being loaded; UpdateData calls it again once loading is done.
			if (!m_updatingData)
			{
				var supportsGraphics = ExportWizardUtils.IsSupportGraphics(Format);
				var allIcons = m_allIconsButton.Checked;
				var selectedIcons = m_selectedIconsButton.Checked;
				var anyIcons = m_iconsListView.Items.Cast<ListViewItem>().Any();

				// With All: list disabled, graphics box enabled. With None: both disabled. With
				// Selected but an empty list: the Selected button is disabled as well, and so is
				// the graphics box.
				m_iconsListView.Enabled = anyIcons && selectedIcons;
				m_selectedIconsButton.Enabled = anyIcons;

				// The graphics box is hidden, not just disabled, for formats without graphics
				// support.
				m_graphicalIconsExportBox.Visible = supportsGraphics;
				m_graphicalIconsExportBox.Enabled = allIcons || (anyIcons && selectedIcons);
			}
		}
	}
}
