/*
 * Shows the export items chosen earlier in the wizard as a drag-and-drop list so the user can
 * change their order, and writes that order back into the export settings. UpdateData(false) sets
 * things up on the first load (controller, image lists, predefined image mapping) and then fills
 * the list from the controller's ordering. UpdateData(true) copies the items' tags, in display
 * order, into the order info. Dragging an item marks the order as non-default and shows the reset
 * button; reset rebuilds the list in default order. Each image is added once to two parallel image
 * lists and its index is cached, with the blank image at index 0 as fallback.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using static Elnerex.MmWordAddIn.Data.ExportSettings;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.UI.Controls;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  public partial class ContentOrderPage : Page
  {
    #region data members

    /// <summary>
    /// Supplies the default and saved orderings and tracks IsDefaultOrder; its Settings and MapInfo
    /// are assigned only in InitPage, so calls that need them must come after that.
    /// </summary>
    ContentOrderController m_orderController = new ContentOrderController();

    /// <summary>
    /// Set once InitPage has run, so the controller, image lists and mapping are built on the first
    /// load only and reused on later visits.
    /// </summary>
    bool m_pageInited = false; //lazy init code
    bool m_updatingData = false;
    /// <summary>
    /// Set while the column width is being updated, so a Resize raised during that update returns
    /// at once instead of recursing.
    /// </summary>
    bool m_iconsListResizing;


    /// <summary>
    /// Caches the image list index per icon id so each icon image is read and added only once; 0
    /// means the blank image.
    /// </summary>
    Dictionary<string, int> m_iconsMapping = new Dictionary<string/*icon id*/, int /*listview index*/>();
    /// <summary>
    /// Built in InitImageMapping; a ListViewIndex of 0 means the image has not been added yet,
    /// since index 0 holds the blank image.
    /// </summary>
    Dictionary<ExportDataItemType, ImageMappingInfo> m_predefinedImageMapping;

    #endregion

    #region constructor + overrides
    public ContentOrderPage()
    {
      InitializeComponent();

      InitializeResources();
    }

    public override string Title
    {
      get
      {
        return Elnerex.MmWordAddIn.Properties.Resources.PageContentOrder_Title;
      }
    }
    #endregion

    #region properties
    internal ExportWizard.SettingsInfo Settings
    {
      get;
      set;
    }
    #endregion


    #region public/protected methods
    public override void UpdateData(bool save)
    {
      base.UpdateData(save);

      ContentOrderInfo contentOrderInfo = this.Settings.ExportSettings.OrderInfo;
      if (save)
      {
        // Saving from this page switches the wizard to Custom mode even if the order was left
        // unchanged.
        this.Settings.Mode = ExportWizardMode.Custom;

        // The saved list is rebuilt from scratch in displayed order; each item's Tag is the
        // ContentOrderItem set in AddListViewItem.
        contentOrderInfo.OrderedExportItems.Clear();
        m_listItems.Items.Cast<ListViewItem>()
          .ForEach(lvi =>
          {
            contentOrderInfo.OrderedExportItems.Add(lvi.Tag as ContentOrderItem);
          });

        contentOrderInfo.IsDefaultOrder = m_orderController.IsDefaultOrder;
      }
      else
      {
        // BeginUpdate and EndUpdate bracket the load so the list is not repainted while items are
        // cleared and re-added.
        using (new RAIIGuard(
        () =>
        {
          m_listItems.BeginUpdate();
        },
        () =>
        {
          m_listItems.EndUpdate();
        }))
        {
          this.ParentWizard.SetNavigationButtonsVisible(true);
          // InitPage must come before the controller calls below, because it gives the controller
          // its Settings and MapInfo and creates the image lists that AddListViewItem uses.
          this.InitPage();


          //render list
          m_orderController.IsDefaultOrder = contentOrderInfo.IsDefaultOrder;
          List<ContentOrderItem> sortedItems = m_orderController.GetOrderedSelectedItems(contentOrderInfo.OrderedExportItems);
          CreateListViewItems(sortedItems);
        }
      }

      // Runs after both save and load so the single, headerless column spans the list's width.
      this.UpdateListViewColumnSize();
      this.UpdateControls();
    }
    #endregion


    #region event handlers
    private void OnResetSortingOrder(object sender, System.EventArgs e)
    {

      // The controller goes back to default order, the list is rebuilt from
      // CreateDefaultOrderedItems, and UpdateControls then hides the reset button.
      m_orderController.IsDefaultOrder = true;
      ResetListView();
      this.UpdateControls();
      
    }

    private void OnIconsListResized(object sender, System.EventArgs e)
    {
      if (m_iconsListResizing)
        return;

      using (new RAIIGuard(
      () =>
      {
        m_iconsListResizing = true;
      },
      () =>
      {
        m_iconsListResizing = false;
      }))
      {
        this.UpdateListViewColumnSize();
      }
    }

    /// <summary>
    /// Any drag start counts as a change of order, even if the item is dropped where it was, so the
    /// reset button appears.
    /// </summary>
    private void OnItemDrag(object sender, ItemDragEventArgs e)
    {
      m_orderController.IsDefaultOrder = false;
      UpdateControls();
    }


    #endregion


    #region private methods

    private void InitializeResources()
    {
      //dynamic font configuration
      m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
    }

    void UpdateControls()
    {
      if (m_updatingData)
        return;

      // The reset button is both enabled and shown only while the controller reports a non-default
      // order.
      m_resetOrderButton.Enabled = !m_orderController.IsDefaultOrder;
      m_resetOrderButton.Visible = !m_orderController.IsDefaultOrder;
    }


    /// <summary>
    /// Example: a client width of 300 with margins of 3 on each side gives Margin.Size.Width 6 and
    /// a column width of 294.
    /// </summary>
    void UpdateListViewColumnSize()
    {
      //dynamic list view resize
      int masterColumnWidth = (m_listItems.ClientRectangle.Width - m_listItems.Margin.Size.Width);
      m_listItemName.Width = masterColumnWidth;
    }


    void ResetListView()
    {
      List<ContentOrderItem> defItems = m_orderController.CreateDefaultOrderedItems();
      CreateListViewItems(defItems);
    }

    /// <summary>
    /// Only the items are cleared, not the image lists, so the indices cached in m_iconsMapping and
    /// the predefined mapping stay valid across rebuilds.
    /// </summary>
    void CreateListViewItems(List<ContentOrderItem> items)
    {
      m_listItems.Items.Clear();
      items.ForEach(oi =>
      {
        AddListViewItem(oi);
      });

    }



    private void InitPage()
    {
      if (m_pageInited)
        return;

      InitOrderController();
      InitImageList();
      InitImageMapping();

      m_pageInited = true;

    }

    /// <summary>
    /// Initializes the order controller. 
    /// </summary>
    void InitOrderController()
    {
      m_orderController.Settings = this.Settings.ExportSettings;
      m_orderController.MapInfo = this.Settings.MapInfo;

    }


    /// <summary>
    /// Both lists share one size, 16x16 scaled the same way as ribbon images; the blank image is
    /// added first so it takes index 0 in each.
    /// </summary>
    private void InitImageList()
    {
      Size imageSize = AssetsManager.GetRibbonScaledSize(new Size(16, 16));
      m_listItems.SmallImageList = new ImageList
      {
        ColorDepth = ColorDepth.Depth32Bit,
        ImageSize = imageSize
      };

      m_listItems.LargeImageList = new ImageList
      {
        ColorDepth = ColorDepth.Depth32Bit,
        ImageSize = imageSize
      };
      using (Image blankImage = AssetsManager.GetScaledImage(Resources.BlankImage, imageSize))
      {
        m_listItems.SmallImageList.Images.Add(blankImage);
        m_listItems.LargeImageList.Images.Add(blankImage);
      }
    }



    /// <summary>
    /// The ContentOrderItem is kept in Tag so UpdateData(true) can read the order back from the
    /// list.
    /// </summary>
    void AddListViewItem(ContentOrderItem orderedItem)
    {
      int imageListViewIndex = AddToImageList(orderedItem);

      ListViewItem item = new ListViewItem()
      {
        Tag = orderedItem,
        Text = orderedItem.Name,
        Selected = false,
        ImageIndex = imageListViewIndex
      };
      m_listItems.Items.Add(item);
    }


    /// <summary>
    /// Icon items get their image from the map file by id; every other type uses a predefined asset
    /// image.
    /// </summary>
    int AddToImageList(ContentOrderItem orderedItem)
    {
      int imageListViewIndex = 0;

      if (orderedItem.ItemType == ExportDataItemType.Icon)
      {
        imageListViewIndex = AddIconImage(orderedItem);
      }
      else
      {
        imageListViewIndex = AddPredefinedImage(orderedItem);
      }

      return imageListViewIndex;
    }

    /// <summary>
    /// Example: blank at 0 and two predefined images at 1 and 2, so a new icon is added at 3 and
    /// the id maps to 3. A repeated id returns the cached index without reading again; a failed
    /// read is cached as 0 and is not retried.
    /// </summary>
    int AddIconImage(ContentOrderItem orderedItem)
    {
      if (!m_iconsMapping.ContainsKey(orderedItem.Id))
      {
        //default
        m_iconsMapping[orderedItem.Id] = 0;

        using (Image iconImage = GetIconImage(orderedItem.Id))
        {
          if (iconImage != null)
          {
            m_listItems.SmallImageList.Images.Add(iconImage);
            m_listItems.LargeImageList.Images.Add(iconImage);
            // Adding to both lists every time keeps their indices in step, so one index serves
            // both.
            m_iconsMapping[orderedItem.Id] = m_listItems.SmallImageList.Images.Count - 1;//last index
          }
        }
      }

      return m_iconsMapping[orderedItem.Id];
    }

    /// <summary>
    /// Uses only the first marker of the icon group; returns null if that marker is not an
    /// IconMarker or the stream is null. The result is scaled to the image list size and is
    /// disposed by the caller after being added.
    /// </summary>
    Image GetIconImage(string id)
    {
      Image image = null;

      //read image from *.mmap file
      var reader = this.Settings.Reader;
      using (var iconReader = reader.GetIconsGroup(id))
      {
        var iconMarker = iconReader.Markers.FirstOrDefault() as AddInLibrary.IconMarker;
        if (iconMarker != null)
        {
          using (var stream = reader.GetGroupIconImage(iconReader.Group.Id, iconMarker.Signature))
          {
            if (stream != null)
            {
              using (var originalImage = Image.FromStream(stream))
              {
                Size imageSize = m_listItems.SmallImageList.ImageSize;
                image = AssetsManager.GetScaledImage(originalImage, imageSize);
              }
            }

          }
        }
      }
      return image;
    }

    int AddPredefinedImage(ContentOrderItem orderedItem)
    {
      // The dictionary indexer throws if the item type has no entry in the mapping.
      if (m_predefinedImageMapping[orderedItem.ItemType].ListViewIndex == 0)
      {
        Size imageSize = m_listItems.SmallImageList.ImageSize;

        // Fetches the asset group at the current image height and appends the entry at AssetsIndex
        // to both lists, recording its new index.
        ImageList imageList = ImageAssetsManager.GetImages(m_predefinedImageMapping[orderedItem.ItemType].AssetsType, imageSize.Height, true);
        Image image = imageList.Images[m_predefinedImageMapping[orderedItem.ItemType].AssetsIndex];
        m_listItems.SmallImageList.Images.Add(image);
        m_listItems.LargeImageList.Images.Add(image);
        m_predefinedImageMapping[orderedItem.ItemType].ListViewIndex = m_listItems.SmallImageList.Images.Count - 1;
      }

      return m_predefinedImageMapping[orderedItem.ItemType].ListViewIndex;
    }



    /// <summary>
    /// Pairs each non-icon export type with an asset group and an index within it; the three cost
    /// types share the same image.
    /// </summary>
    private void InitImageMapping()
    {
      m_predefinedImageMapping = new Dictionary<ExportDataItemType, ImageMappingInfo>
      {
        {ExportDataItemType.Tag, new ImageMappingInfo {AssetsIndex=0, AssetsType = ImageType.Tags } },

        {ExportDataItemType.TaskPriority, new ImageMappingInfo {AssetsIndex=0, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskProgress, new ImageMappingInfo {AssetsIndex=1, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskMilestone, new ImageMappingInfo {AssetsIndex=3, AssetsType = ImageType.TaskInfo } },

        {ExportDataItemType.TaskResource, new ImageMappingInfo {AssetsIndex=2, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskStartDate, new ImageMappingInfo {AssetsIndex=5, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskDueDate, new ImageMappingInfo {AssetsIndex=6, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskDuration, new ImageMappingInfo {AssetsIndex=7, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskEffort, new ImageMappingInfo {AssetsIndex=8, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskDependency, new ImageMappingInfo {AssetsIndex=9, AssetsType = ImageType.TaskInfo } },

        {ExportDataItemType.TaskGeneralCost, new ImageMappingInfo {AssetsIndex=4, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskResourceCost, new ImageMappingInfo {AssetsIndex=4, AssetsType = ImageType.TaskInfo } },
        {ExportDataItemType.TaskTotalCost, new ImageMappingInfo {AssetsIndex=4, AssetsType = ImageType.TaskInfo } },


        {ExportDataItemType.Property, new ImageMappingInfo {AssetsIndex=0, AssetsType = ImageType.Properties } },
        {ExportDataItemType.Callout, new ImageMappingInfo {AssetsIndex=1, AssetsType = ImageType.MapElements } },
        {ExportDataItemType.Relationship, new ImageMappingInfo {AssetsIndex=2, AssetsType = ImageType.MapElements } },
        {ExportDataItemType.Attachment, new ImageMappingInfo {AssetsIndex=6, AssetsType = ImageType.MapElements } },
        {ExportDataItemType.Hyperlink, new ImageMappingInfo {AssetsIndex=4, AssetsType = ImageType.MapElements } },
        {ExportDataItemType.Comments, new ImageMappingInfo {AssetsIndex=5, AssetsType = ImageType.MapElements } },

      };
    }

    #endregion

    /// <summary>
    /// One per predefined item type: where its image comes from among the assets, and where it sits
    /// in this page's image lists once added.
    /// </summary>
    internal class ImageMappingInfo
    {
      public int ListViewIndex
      {
        get;
        set;
      }

      public ImageType AssetsType
      {
        get;
        set;
      }

      public int AssetsIndex
      {
        get;
        set;
      }

    }
  }
}
