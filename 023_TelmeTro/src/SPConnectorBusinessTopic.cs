/*
 * Keeps one shared context object for the add-in and provides helpers for a topic's custom
 * properties. The context is created on first access to Instance. It holds the host application
 * reference, the business topics, control strips, browser and reporters, a SharePoint cache, and
 * lists of open maps, maps pending coedit and deleted topic guids. Dispose disconnects each
 * component from the application before releasing the application itself, then clears the shared
 * instance so the next access builds a new one. The helper class maps list column types to custom
 * property formats and finds, creates, removes, sets and reads properties. Each intermediate COM
 * object is wrapped so it is released when its using block ends.
 */
using System;
using System.Threading;
using Elnerex;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;
using TelmeTro.SharePointItems;
using System.Collections.Generic;
using DraraVan.Connectors;
using DraraVan.Columns;

namespace TelmeTro
{
   /// <summary>
   /// Holds the add-in's shared state, reached through Instance; the constructor is private, so
   /// getInstance is the only place an instance is created.
   /// </summary>
   public class MMAppContext : IDisposable
   {
      /// <summary>
      /// The single shared instance; Dispose sets it back to null, so a later Instance access
      /// creates a fresh context with empty map lists.
      /// </summary>
      private static MMAppContext    _instance = null;

      private Application            _mmApp = null;
      private MMEventHandlers        _eventHandlers = null;
      private XmlActivityReporter    _xmlActivityReporter = null;
      private NestedLogReporter      _nestedLogReporter = null;
      private SPConnectorBusinessTopic _spaiBusinessTopic = null;
      private SPDashboardBusinessTopic _spaiDashBusinessTopic = null;
      private SPLinkedBusinessTopic    _spaiLinkedBusinessTopic = null;
      private SPAIControlStrips      _spControlStrips = null;
      private MMEmbeddedBrowser      _mmEmbeddedBrowser = null;
      bool                           _addInEnabled = true;
      SharePointCache                _sharePointCache = null;
      private IFeedbackManager       m_feedbackManager = null;
      private NestedActivityReporter _addInReporter = null;
      /// <summary>
      /// Keyed by the map identifier; each value only records whether the map was opened during
      /// automatic recovery.
      /// </summary>
      Dictionary<string, OpenMapInfo>_openMaps = new Dictionary<string, OpenMapInfo>();
      /// <summary>
      /// Kept free of duplicates by AddPendingCoeditMap, so one Remove call is enough to take a map
      /// out.
      /// </summary>
      List<string>                   _pendingCoeditMaps = new List<string>();
      /// <summary>
      /// Returned as the mutable list itself through DeletedTopicGuids, so callers add and remove
      /// entries directly; Dispose does not touch it.
      /// </summary>
      List<string>                   _deletedTopicGuids = new List<string>();

      /// <summary>
      /// Captures SynchronizationContext.Current once, so the thread that first reaches Instance
      /// decides the stored context; if that thread has none, the property stays null.
      /// </summary>
      MMAppContext()
      {
         this._sharePointCache = new SharePointCache();
         SynchronizationContext = SynchronizationContext.Current;
      }

      // Properties
      public Application MMApp
      {
         get { return this._mmApp; }
         set { this._mmApp = value; }
      }
      /// <summary>
      /// Get-only, so the context captured in the constructor cannot be replaced for the life of
      /// this instance.
      /// </summary>
      public SynchronizationContext SynchronizationContext { get; }
      public bool AddInEnabled { get { return _addInEnabled; } set { _addInEnabled = value; } }
      public SPConnectorBusinessTopic SPAIBusinessTopic
      {
         get { return this._spaiBusinessTopic; }
         set { this._spaiBusinessTopic = value; }
      }
      public SPDashboardBusinessTopic DashboardBusinessTopic
      {
         get { return this._spaiDashBusinessTopic; }
         set { this._spaiDashBusinessTopic = value; }
      }
      public SPLinkedBusinessTopic LinkedBusinessTopic
      {
         get { return this._spaiLinkedBusinessTopic; }
         set { this._spaiLinkedBusinessTopic = value; }
      }
      public SPAIControlStrips SPControlStrips
      {
         get { return this._spControlStrips; }
         set { this._spControlStrips = value; }
      }
      public MMEventHandlers EventHandlers
      {
         get { return this._eventHandlers; }
         set { this._eventHandlers = value; }
      }
      public MMEmbeddedBrowser EmbeddedBrowser
      {
         get { return this._mmEmbeddedBrowser; }
         set { this._mmEmbeddedBrowser = value; }
      }
      public NestedLogReporter GALVOMEXLogReporter
      {
         get { return this._nestedLogReporter; }
         set { this._nestedLogReporter = value; }
      }
      public XmlActivityReporter XmlReporter
      {
         get { return this._xmlActivityReporter; }
         set { this._xmlActivityReporter = value; }
      }
      public NestedActivityReporter AddInReporter
      {
         get { return this._addInReporter; }
         set { this._addInReporter = value; }
      }

      /// <summary>
      /// Exposes the list only for enumeration, so changes go through AddPendingCoeditMap and
      /// RemovePendingCoeditMap.
      /// </summary>
      public IEnumerable<string> PendingCoeditMaps { get { return _pendingCoeditMaps; } }

      // Instance property
      public static MMAppContext Instance { get { return getInstance(); } }

      public SharePointCache SPCache { get { return this._sharePointCache; } }
      public List<string> DeletedTopicGuids { get { return this._deletedTopicGuids; } }

      /// <summary>
      /// Fetched from the application on first use and then cached, so MMApp must be set before the
      /// first access or the property throws; Dispose releases the cached reference.
      /// </summary>
      internal IFeedbackManager FeedbackManager
      {
         get
         {
            if(m_feedbackManager == null)
            {
               m_feedbackManager = MMAppContext.Instance.MMApp.FeedbackManager;
            }
            return m_feedbackManager;
         }
      }

      /// <summary>
      /// Order matters: the business topics and control strips are disconnected with _mmApp, so the
      /// application reference is released only after them. Each cleanup helper catches and logs
      /// its own errors, so one failing component does not stop the rest.
      /// </summary>
      public void Dispose()
      {
         try
         {
            cleanUpEventHandlers();
            cleanupSPCBusinessTopics();
            cleanupDashboardBusinessTopics();
            cleanupResultBusinessTopics();
            cleanupSPControlStrips();
            cleanupEmbeddedBrowser();
            // The feedback manager was obtained from the application, so it is released before the
            // application reference.
            ComUtilities.Release(m_feedbackManager);
            ComUtilities.Release(_mmApp);
            m_feedbackManager = null;
            _openMaps.Clear();
            _pendingCoeditMaps.Clear();
            _mmApp = null;
            this._addInReporter = null;
            // Clearing the shared field means the next Instance call constructs a new context
            // rather than returning this disposed one.
            _instance = null;
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error disposing the MMAppContext object");
         }
      }

      /// <summary>
      /// Record the open map with the given map identifier, using the givien info.
      /// </summary>
      /// <param name="mapIdentifier">The unique map identifier retrieved using MMUtils.GetMMFileGuidAsString()</param>
      /// <param name="forRecovery">True iff the map was opened as part of automatic MindManager recovery of maps</param>
      public bool AddOpenMap(string mapIdentifier, bool forRecovery)
      {
         // A duplicate identifier returns false and leaves the existing entry alone. For example,
         // AddOpenMap(id, true) then AddOpenMap(id, false) returns false the second time, and the
         // map still reports recovering.
         bool bRet = false;
         if (!_openMaps.ContainsKey(mapIdentifier))
         {
            _openMaps.Add(mapIdentifier, new OpenMapInfo { IsRecovering = forRecovery });
            bRet = true;
         }
         return bRet;
      }
      /// <summary>
      /// Remove the given map from the list of open maps, and remove it from the pending coedit list if it appears there.
      /// </summary>
      /// <param name="mapIdentifier"></param>
      public void RemoveOpenMap(string mapIdentifier)
      {
         // Both removals are no-ops when the identifier is absent, so this can be called for maps
         // that were never recorded.
         RemovePendingCoeditMap(mapIdentifier);
         _openMaps.Remove(mapIdentifier);
      }
      /// <summary>
      /// Signal that the given map, which is already in our list of open maps, has just been recovered.
      /// At this point, we will process its pending unload activities on the background thread.
      /// </summary>
      /// <param name="mapIdentifier"></param>
      /// <returns>True if is found and marked as recovered and should start running activities</returns>
      public bool SetMapRecovered(string mapIdentifier)
      {
         // Returns false for an unknown map without adding it. Because OpenMapInfo is a class,
         // changing mapInfo updates the entry held in the dictionary.
         OpenMapInfo mapInfo;
         bool bRet = _openMaps.TryGetValue(mapIdentifier, out mapInfo);
         if (bRet)
         {
            mapInfo.IsRecovering = false;
         }
         return bRet;
      }
      /// <summary>
      /// Determine if the given map is currently open, and is being recovered.
      /// If so, it will be recovered after MindManager is done updating the UI, and at that point
      /// its activities should be run.
      /// </summary>
      /// <param name="mapIdentifier"></param>
      /// <returns>True if map found and is marked as recovering</returns>
      public bool IsMapRecovering(string mapIdentifier)
      {
         OpenMapInfo mapInfo;
         // Unknown maps and maps added with forRecovery false both give false.
         return _openMaps.TryGetValue(mapIdentifier, out mapInfo) && mapInfo.IsRecovering;
      }
      /// <summary>
      /// Adds the map to the pending coedit maps to ensure that synchronization doesn't occur when the map is closed.
      /// </summary>
      /// <param name="mapIdentifier"></param>
      /// <returns>True if wasn't already found</returns>
      public bool AddPendingCoeditMap(string mapIdentifier)
      {
         // Uses a linear search of the list; a second add of the same identifier returns false and
         // changes nothing.
         bool bRet = !_pendingCoeditMaps.Contains(mapIdentifier);
         if (bRet)
         {
            _pendingCoeditMaps.Add(mapIdentifier);
         }
         return bRet;
      }
      /// <summary>
      /// Does nothing when the identifier is absent; only one copy can exist because
      /// AddPendingCoeditMap refuses duplicates.
      /// </summary>
      public void RemovePendingCoeditMap(string mapIdentifier)
      {
         _pendingCoeditMaps.Remove(mapIdentifier);
      }

      static MMAppContext getInstance()
      {
         // The first call creates the context, and later calls return the same object until
         // Dispose clears the field.
         if (_instance == null)
         {
            _instance = new MMAppContext();
         }
         return _instance;
      }

      /// <summary>
      /// Must stay a reference type: SetMapRecovered changes the flag on the instance taken from
      /// the dictionary, and a struct copy would leave the stored entry unchanged.
      /// </summary>
      class OpenMapInfo
      {
         internal bool IsRecovering { get; set; }
      }

      private void cleanupEmbeddedBrowser()
      {
         try
         {
            // Skips the call when no browser was assigned; failures are logged so Dispose can go
            // on to its remaining steps.
            this._mmEmbeddedBrowser?.Dispose();
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up MM Embedded Browser.");
         }
      }
      private void cleanUpEventHandlers()
      {
         try
         {
            if (this._eventHandlers != null)
            {
               this._eventHandlers.CleanUp();
               // Cleared only after CleanUp succeeds, so a repeated Dispose skips the handlers; if
               // CleanUp throws, the field keeps its value.
               this._eventHandlers = null;
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up event handlers from context object.");
         }
      }
      private void cleanupSPCBusinessTopics()
      {
         try
         {
            if (this._spaiBusinessTopic != null)
            {
               // Disconnect receives the application reference, which is why this runs before
               // Dispose releases _mmApp.
               this._spaiBusinessTopic.Disconnect(this._mmApp);
               this._spaiBusinessTopic = null;
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up SharePoint Business Topics.");
         }
      }
      private void cleanupDashboardBusinessTopics()
      {
         try
         {
            if (this._spaiDashBusinessTopic != null)
            {
               this._spaiDashBusinessTopic.Disconnect(this._mmApp);
               this._spaiDashBusinessTopic = null;
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up SharePoint Business Topics.");
         }
      }
      private void cleanupResultBusinessTopics()
      {
         try
         {
            if (this._spaiLinkedBusinessTopic != null)
            {
               this._spaiLinkedBusinessTopic.Disconnect(this._mmApp);
               this._spaiLinkedBusinessTopic = null;
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up SharePoint Business Topics.");
         }
      }
      private void cleanupSPControlStrips()
      {
         try
         {
            if (this._spControlStrips != null)
            {
               // Nulling after a successful disconnect makes a second Dispose skip the strips.
               this._spControlStrips.Disconnect(this._mmApp);
               this._spControlStrips = null;
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error cleaning up SP Control Strips.");
         }
      }
   }

   /// <summary>
   /// Snapshot of one basic property, built by GetCustomPropertiesInfo; the strings start empty
   /// rather than null, and Value comes from GetCustomPropertyValue.
   /// </summary>
   internal class CustomPropertyInfo
   {
      internal string DisplayName { get; set; } = string.Empty;
      internal string Uri { get; set; } = string.Empty;
      internal object Value { get; set; }
   } /* end internal class CustomPropertyInfo */

   /// <summary>
   /// Static helpers; the Topic overloads check or create the data container's custom properties,
   /// then hand the CustomProperties object to the matching overload.
   /// </summary>
   internal class MMCustomProperties
   {
      /// <summary>
      /// Width set only when SetCustomPropStrVal has to insert custom properties;
      /// EnsureCustomProperties inserts them without setting a width.
      /// </summary>
      public const int              DataContainerWidth = 100;
      /// <summary>
      /// Replaces a space in NameToSafePropName and is turned back into a space by
      /// PropNameToDispName.
      /// </summary>
      public const string           BlankStrReplacement = "_x0020_";
      public static bool HasDataContainerProperties(Topic aTopic)
      {
         bool bRet = false;
         using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
         {
            // Any container type other than none counts, so callers can read CustomProperties only
            // after this returns true.
            bRet = dataContainerWrapper.Item.DataContainerType != MmDataContainerType.mmDataContainerTypeNone;
         }
         return bRet;
      }
      public static bool DoesTopicCustPropExist(Topic aTopic, string internalPropName)
      {
         bool bRet = false;
         // Returns false without touching CustomProperties when the topic has no data container
         // properties.
         if (HasDataContainerProperties(aTopic))
         {
            using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
            using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<CustomProperties>(dataContainerWrapper.Item.CustomProperties))
            {
               bRet = DoesTopicCustPropExist(customPropsWrapper.Item, internalPropName);
            }
         }
         return bRet;
      }
      public static bool DoesTopicCustPropExist(CustomProperties customProps, string internalPropName)
      {
         bool bRet = false;
         // Matching is by the URI built from the internal name, compared with ordinal,
         // case-sensitive string equality.
         string theUri = MMUtils.CreateCustomPropUri(internalPropName);
         foreach (CustomProperty customProp in customProps.CustomPropertyCollection)
         {
            if (customProp.Uri.Equals(theUri))
            {
               bRet = true;
            }
            // Each enumerated property is released, matched or not, before the loop stops on a
            // match; only a boolean leaves the method.
            ComUtilities.Release(customProp);
            if (bRet)
            {
               break;
            }
         }
         return bRet;
      }
      public static CustomProperty GetCustProp(Topic aTopic, string internalName)
      {
         CustomProperty bRet = null;
         if (HasDataContainerProperties(aTopic))
         {
            using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
            using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<CustomProperties>(dataContainerWrapper.Item.CustomProperties))
            {
               // The returned property is not released when the container wrappers are disposed;
               // the caller owns it.
               bRet = GetCustProp(customPropsWrapper.Item, internalName);
            }
         }
         return bRet;
      }
      public static CustomProperty GetCustProp(CustomProperties customProps, string internalName)
      {
         CustomProperty bRet = null;
         using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<Elnerex.MindManager.Interop.CustomPropertyCollection>(customProps.CustomPropertyCollection))
         {
            string theUri = MMUtils.CreateCustomPropUri(internalName);
            foreach (CustomProperty customProp in customPropsWrapper.Item)
            {
               // A match is returned unreleased, and the caller must release it, as
               // SetCustomPropStrVal does in its finally block. Non-matching entries are released,
               // and null is returned when nothing matches.
               if (customProp.Uri.Equals(theUri))
               {
                  bRet = customProp;
                  break;
               }
               ComUtilities.Release(customProp);
            }
         }
         return bRet;
      }
      /// <summary>
      /// Adds a property without checking for an existing one. The base format comes from
      /// ColumnToPropertyType and is then refined by column kind. The new property is returned to
      /// the caller, who owns it.
      /// </summary>
      public static CustomProperty AddCustProp(CustomProperties customProps, List spList, BaseColumn column, bool isBasic = true)
      {
         MmCustomPropertyFormatType theFormat = ColumnToPropertyType(column);
         CustomProperty bRet = customProps.CustomPropertyCollection.AddCustomProperty(MMUtils.CreateCustomPropUri(column.Name), column.DisplayName, theFormat);
         using (var propFormat = ComUtilities.CreateComObjectWrapper<CustomPropertyFormat>(bRet.CustomPropertyFormat))
         {
            // Choice columns keep editing enabled whether or not choices exist, so values outside
            // the option list can still be entered; options are added in the column's order.
            if (column is Choice)
            {
               Choice theChoice = (Choice)column;
               propFormat.Item.EnableEdit = true;
               if (null != theChoice.Choices && theChoice.Choices.Count > 0)
               {
                  foreach (string choice in theChoice.Choices)
                  {
                     propFormat.Item.AddListOption(choice);
                  }
               } // end if some choices defined
               else
               {
                  propFormat.Item.EnableEdit = true;
               }
            }
            else if(column is SingleText)
            {
               SingleText theText = (SingleText)column;
               // A MaxCharacters of zero or less is written as -1 instead of the column value.
               if(theText.MaxCharacters > 0)
               {
                  propFormat.Item.MaximumTextLength = theText.MaxCharacters;
               }
               else
               {
                  propFormat.Item.MaximumTextLength = -1;
               }
            }
            else if (column is NumberBase)
            {
               // Number columns can also map to Integer or UserDefined1, and only the three
               // formats listed here get decimal places. For example, a Number with 2 places maps
               // to Real and gets DecimalPlaces 2, while one with 0 places maps to Integer and is
               // skipped. A negative place count leaves the format's setting unchanged.
               if (propFormat.Item.FormatType == MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency ||
                   propFormat.Item.FormatType == MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal ||
                   propFormat.Item.FormatType == MmCustomPropertyFormatType.mmCustomPropertyFormatTypePercentage)
               {
                  NumberBase theNumber = (NumberBase)column;
                  if (0 <= theNumber.NumberOfDecimalPlaces)
                  {
                     propFormat.Item.DecimalPlaces = theNumber.NumberOfDecimalPlaces;
                  }
               }
            }
            else if ((column is PersonOrGroup) && (propFormat.Item.FormatType == MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList))
            {
               propFormat.Item.EnableEdit = false;
               // If the list is not a BaseConnector or its container is not a Site, no options are
               // added and the list stays empty.
               Site site = ((spList as BaseConnector)?.Container) as Site;
               if(null != site)
               {
                  site.Members.ForEach((Member member)=> propFormat.Item.AddListOption((member as BaseConnector).DisplayName) );
                  if((column as PersonOrGroup).AllowGroupSelection)
                  {
                     // Group names are appended after all member names, and only when the column
                     // allows group selection.
                     site.Groups.ForEach((Member group) => propFormat.Item.AddListOption((group as BaseConnector).DisplayName));
                  }
               }
            }
         }
         // isBasic defaults to true, so properties created here are basic unless the caller says
         // otherwise.
         bRet.Basic = isBasic;
         return bRet;
      }
      public static void RemoveCustPropIfExist(Topic aTopic, string internalName)
      {
         // Any exception, including one from reading the data container, is logged and swallowed,
         // so callers get no signal of failure.
         try
         {
            if (HasDataContainerProperties(aTopic))
            {
               using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
               using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<CustomProperties>(dataContainerWrapper.Item.CustomProperties))
               {
                  RemoveCustPropIfExist(customPropsWrapper.Item, internalName);
               }
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error removing MM custom property.");
         }
      }
      public static void RemoveCustPropIfExist(CustomProperties customProps, string internalName)
      {
         try
         {
            // Removal is only requested after an enumeration has confirmed the URI exists, so a
            // missing property is silently ignored.
            if (DoesTopicCustPropExist(customProps, internalName))
            {
               using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<Elnerex.MindManager.Interop.CustomPropertyCollection>(customProps.CustomPropertyCollection))
               {
                  customPropsWrapper.Item.RemoveCustomProperty(MMUtils.CreateCustomPropUri(internalName));
               }
            }
         }
         catch (Exception e)
         {
            Logging.LogException(e, "Error removing MM custom property.");
         }
      }
      public static void SetCustomPropStrVal(Topic aTopic, string DisplayName, string internalName, string value, bool isBaseProperty, bool assumePropertyExists, bool readOnly)
      {
         // A topic without custom properties gets them inserted and the fixed width applied before
         // the value is set.
         if (!HasDataContainerProperties(aTopic))
         {
            using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
            {
               dataContainerWrapper.Item.InsertCustomProperties();
               dataContainerWrapper.Item.Width = DataContainerWidth;
            }
         }
         // The data container is fetched again here, so the properties inserted above are visible
         // in either case.
         using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
         using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<CustomProperties>(dataContainerWrapper.Item.CustomProperties))
         {
            SetCustomPropStrVal(customPropsWrapper.Item, DisplayName, internalName, value, isBaseProperty, assumePropertyExists, readOnly);
         }
      }
      public static void SetCustomPropStrVal(CustomProperties customProps, string DisplayName, string internalName, string value, bool isBaseProperty, bool assumePropExists, bool readOnly)
      {
         // With assumePropExists false, the property is looked up and created as a Text property
         // if missing. Basic and ReadOnly are applied only on creation, so an existing property
         // keeps its flags while its value is overwritten.
         if (!assumePropExists)
         {
            CustomProperty prop = GetCustProp(customProps, internalName);
            try
            {
               if (null == prop)
               {
                  using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<Elnerex.MindManager.Interop.CustomPropertyCollection>(customProps.CustomPropertyCollection))
                  {
                     prop = customPropsWrapper.Item.AddCustomProperty(MMUtils.CreateCustomPropUri(internalName), DisplayName, MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText);
                     prop.Basic = isBaseProperty;
                     prop.ReadOnly = readOnly;
                  }
               }
               prop.Value = value;
            }
            finally
            {
               // Releases the property whether it was found or created, and also when setting the
               // value throws.
               ComUtilities.Release(prop);
            }
         }
         else
         {
            // Sets the value by URI with no lookup, so isBaseProperty, readOnly and DisplayName
            // are ignored on this path.
            customProps.SetCustomPropertyValue(MMUtils.CreateCustomPropUri(internalName), value);
         }
      }
      public static string NameToSafePropName(string dispName)
      {
         // Example: "Due Date" becomes "Due_x0020_Date"; a name that already contains the
         // replacement text does not come back unchanged from PropNameToDispName.
         return dispName.Replace(" ", BlankStrReplacement);
      }
      public static string PropNameToDispName(string propName)
      {
         // Reverses NameToSafePropName: "Due_x0020_Date" gives "Due Date".
         return propName.Replace(BlankStrReplacement, " ");
      }

      /// <summary>
      /// Convert the given Sharepoint column to a Mind Manager custom property format type.
      /// </summary>
      /// <param name="column"></param>
      /// <returns></returns>
      public static MmCustomPropertyFormatType ColumnToPropertyType(BaseColumn column)
      {
         // default to most restricted type possible
         MmCustomPropertyFormatType returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
         // MM custom prop types don't have hyperlinks
         // no lookup data types

         if (column is Choice)
         {
            returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList;
         }
         else if ((column is SingleText) ||
                  (column is HyperlinkOrPicture) ||
                  (column is Lookup) ||
                  (column is DraraVan.Columns.Attachments))
         {
            returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
         }
         else if (column is YesNo)
         {
            returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean;
         }
         else if (column is MultipleText)
         {
            returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMultiLineText;
         }
         else if (column is Currency)
         {
            returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency;
         }
         else if (column is Number)
         {
            Number theNumber = column as Number;
            // Tested in order: custom currency, then percentage, then zero decimal places, else
            // Real. For example, a percentage column with 0 places gives Percentage, not Integer.
            returnMe =  theNumber.IsCustomCurrency ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypeUserDefined1 :
                        theNumber.Percentage ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypePercentage :
                        theNumber.NumberOfDecimalPlaces == 0 ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger :
                        MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal;
         }
         else if (column is DateAndTime)
         {
            // DisplayDateAndTime chooses DateAndTime; otherwise the date-only format is used.
            returnMe = (column as DateAndTime).DisplayDateAndTime ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime :
                                                                     MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate;
         }
         else if (column is PersonOrGroup)
         {
            // Multiple assignment maps to Text, and single assignment to List, which AddCustProp
            // fills with member and group names.
            returnMe = (column as PersonOrGroup).SupportsMultipleAssignments ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText :
                                                                               MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList;
         }
         else if (column is Computed)
         {
            Computed theComputed = column as Computed;
            // ResultType is compared with exact, case-sensitive strings; any other value,
            // including null, falls to Text at the end.
            if (theComputed.ResultType == "Boolean")
            {
               returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean;
            }
            else if (theComputed.ResultType == "DateTime")
            {
               // "DateOnly" and "DateTime"
               returnMe = theComputed.Format == "DateTime" ? MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime
                                                           : MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate;
            }
            else if (theComputed.ResultType == "Number")
            {
               returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal;
            }
            else if (theComputed.ResultType == "Currency")
            {
               returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency;
            }
            else
            {
               returnMe = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
            }
         }
         return returnMe;
      }
      /// <summary>
      /// Time is also accepted here, though ColumnToPropertyType never produces it, so properties
      /// created elsewhere with that format are still treated as dates.
      /// </summary>
      internal static bool IsDateOrTimeProperty(CustomProperty prop)
      {
         MmCustomPropertyFormatType format = prop.CustomPropertyFormat.FormatType;
         switch (format)
         {
            case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate:
            case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime:
            case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeTime:
               {
                  return true;
               }
         }
         return false;
      }
      internal static DateTime GetCustomPropDateTimeValue(CustomProperty prop)
      {
         // Custom Properties know nothing about DateTimeKind.Local vs DateTimeKind.Unspecified, so they will return
         // all date/time values as DateTimeKind.Unspecified.  This is a problem because DateTimeKind.Unspecified is
         // never stored in SharePoint.
         //
         // Fortunately, however, the DateTime objects returned by Custom Properties are always in fact local times.
         // So in this case, where we know we can safely interpret the value as a local time, we can create an
         // apparently new DateTime object with the same value, saying it's local.
         //
         // See https://msdn.microsoft.com/en-us/library/ms973825.aspx#unspecified for details

         System.DateTime propVal = (System.DateTime)prop.Value;
         // Only Unspecified values are relabelled. The ticks are kept, so the clock time is
         // unchanged: 14:30 Unspecified becomes 14:30 Local, and Utc or Local values pass through
         // unchanged.
         if (propVal.Kind == System.DateTimeKind.Unspecified)
         {
            propVal = new System.DateTime(propVal.Ticks, System.DateTimeKind.Local);
         }
         return propVal;
      }
      internal static object GetCustomPropertyValue(CustomProperty prop)
      {
         object propValue = null;
         // Returns null for a property with no value rather than reading Value.
         if (prop.HasValue)
         {
            // Date, date-time and time properties go through GetCustomPropDateTimeValue so they
            // come back as local times; every other format is returned as read.
            if (IsDateOrTimeProperty(prop))
            {
               propValue = GetCustomPropDateTimeValue(prop);
            }
            else
            {
               propValue = prop.Value;
            }
         }
         return propValue;
      }
      /// <summary>
      /// Inserts custom properties only when missing and leaves the width untouched, unlike
      /// SetCustomPropStrVal.
      /// </summary>
      internal static void EnsureCustomProperties(Topic aTopic)
      {
         if (!MMCustomProperties.HasDataContainerProperties(aTopic))
         {
            using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
            {
               dataContainerWrapper.Item.InsertCustomProperties();
            }
         }
      }
      /// <summary>
      /// Returns an empty list when the topic has no custom properties. It is also empty when only
      /// bidirectional properties are wanted and MMTopic says the topic cannot hold them.
      /// </summary>
      internal static List<CustomPropertyInfo> GetCustomPropertiesInfo(Topic aTopic, bool bidirectionalPropertiesOnly)
      {
         List<CustomPropertyInfo> customPropertiesInfo = new List<CustomPropertyInfo>();
         if (HasDataContainerProperties(aTopic))
         {
            if (!bidirectionalPropertiesOnly || MMTopic.CanContainBidirectionalCustomProperties(aTopic))
            {
               using (var dataContainerWrapper = ComUtilities.CreateComObjectWrapper<DataContainer>(aTopic.DataContainer))
               using (var customPropsWrapper = ComUtilities.CreateComObjectWrapper<CustomProperties>(dataContainerWrapper.Item.CustomProperties))
               using (var propCollectionWrapper = ComUtilities.CreateComObjectWrapper(customPropsWrapper.Item.CustomPropertyCollection))
               {
                  foreach (CustomProperty customProp in propCollectionWrapper.Item)
                  {
                     // When only bidirectional properties are wanted, read-only properties are
                     // skipped.
                     if (!bidirectionalPropertiesOnly || !customProp.ReadOnly)
                     {
                        // Non-basic properties are skipped in every case, so the result only ever
                        // holds basic ones.
                        if (customProp.Basic) // Basic properties show up on the upper left of a topic, non-basic properties can only be seen in a list view
                        {
                           CustomPropertyInfo newPropInfo = new CustomPropertyInfo
                           {
                              DisplayName = customProp.CustomPropertyName,
                              Uri = customProp.Uri,
                              Value = GetCustomPropertyValue(customProp),
                           };
                           customPropertiesInfo.Add(newPropInfo);
                        }
                     }
                  }
               }
            }
         }
         return customPropertiesInfo;
      }

   } /* end internal class MMCustomProperties */
}
