/*
 * Copies one SharePoint list item onto a MindManager topic: its title, task dates, percent
 * complete, priority, resources, notes, category tags and custom properties. TranslateFromSP is
 * the entry point. It prunes stale custom properties, applies the StartDate switch first, then
 * passes each remaining field switch to updateTopic. updateTopic routes the value by column name
 * or kind either to a task attribute or, through updateTopicCustomProp, to a typed custom property
 * whose value updateTopicCustomPropVal sets and whose currency format applyLocale sets.
 * GetFieldSwithes and EnsureStockFields build the switch list that drives this, and the conversion
 * methods turn SharePoint strings into MindManager values and a few back.
 */
using Elnerex.MindManager;
using Elnerex.MindManager.Interop;

using TelmeTro.Data;
using TelmeTro.MMHelpers;
using TelmeTro.Utilities;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;

using Document = Elnerex.MindManager.Interop.Document;
using Calendar = Elnerex.MindManager.Interop.Calendar;



using Elnerex;

using DataContainer = Elnerex.MindManager.Interop.DataContainer;
using Logging = TelmeTro.Logging;
using CustomProperties = Elnerex.MindManager.Interop.CustomProperties;

using CustomProperty = Elnerex.MindManager.Interop.CustomProperty;

using CustomPropertyCollection = Elnerex.MindManager.Interop.CustomPropertyCollection;

using CustomPropertyFormat = Elnerex.MindManager.Interop.CustomPropertyFormat;
using ComUtilities = Elnerex.ComUtilities;
using Metrics = TelmeTro.Utilities.Metrics;

namespace TelmeTro.Commands
{
  /// <summary>
  /// Every member is static and the only field is the fallback priority, so no state lives in the
  /// class. What is shared is the Topic, Item, FieldSwitch and SharePointContext objects the caller
  /// passes in, and several methods change these in place.
  /// </summary>
  class MMSPTranslator
  {
    /// <summary>
    /// Priority returned by ConvertPrioritySPtoMM when the value is not blank but the schema offers
    /// no Priority choices to look it up in; a blank value maps to no priority instead.
    /// </summary>
    private static readonly MmTaskPriority _defaultPriority = MmTaskPriority.mmTaskPriority3;

    /// <summary>
    /// Deletes from the topic each custom property whose Uri no longer matches a field switch
    /// accepted by ShouldAddToTopic, so columns dropped from the switch list stop appearing on the
    /// topic. customPropertyInfos is the topic's current property list read by the caller; when it
    /// is empty the method returns at once without opening any COM object.
    /// </summary>
    static void verifyCustomProperties(Topic aTopic, List<FieldSwitch> switches, List<CustomPropertyInfo> customPropertyInfos)
    {
      if (customPropertyInfos.Any())
      {
        var toRemove = new List<string>();
        // URIs are built from SPName with the same MMUtils.CreateCustomPropUri call for every
        // wanted switch, so the matching below is an exact string comparison against info.Uri. A
        // switch rejected by ShouldAddToTopic contributes no URI, so its property is removed.
        var uris = switches.Where(item => SPUtils.ShouldAddToTopic(item)).Select(item => MMUtils.CreateCustomPropUri(item.SPName)).ToArray();

        customPropertyInfos.ForEach(delegate (CustomPropertyInfo info)
        {

          // Example: wanted switches Status and Cost, and topic properties for Status, Cost and
          // Owner, leave toRemove holding only the Uri of Owner.
          if (!uris.Any(uri => uri == info.Uri))
          {
            toRemove.Add(info.Uri);
          }

        });
        // Removal is batched after the scan, so the COM chain from DataContainer down to
        // CustomPropertyCollection is opened only when at least one property must go.
        if (toRemove.Any())
        {
          using (ComObjectWrapper<DataContainer> dataContainer = ComUtilities.CreateComObjectWrapper(aTopic.DataContainer))
          using (ComObjectWrapper<CustomProperties> customProperties = ComUtilities.CreateComObjectWrapper(dataContainer.Item.CustomProperties))
          using (ComObjectWrapper<CustomPropertyCollection> propCollection = ComUtilities.CreateComObjectWrapper(customProperties.Item.CustomPropertyCollection))
          {
            toRemove.ForEach(uri =>
            {
              // Each removal has its own empty catch, so one URI that fails to delete does not
              // stop the rest, and no error from here reaches TranslateFromSP.
              try
              {
                propCollection.Item.RemoveCustomProperty(uri);
              }
              catch { }
            });
          }
        }
      }
    }

    /// <summary>
    /// Returns false when any routed field reports that it could not update the topic, and
    /// otherwise true, including when an exception was caught here; that failure is reported
    /// through _errors instead. spContext is changed in place: PropertyName names the step in
    /// progress so a failure is recorded against it, and ItemName and ItemID are filled in only on
    /// failure.
    /// </summary>
    public static bool TranslateFromSP(Topic aTopic, List spList, Item spItem, List<FieldSwitch> fieldSwitches,
                                       SharePointContext spContext, ref CommandErrors _errors)
    {
      // Starts true and is only ever lowered, by &= for StartDate and by assignment in the loop,
      // so one failing field makes the whole result false.
      bool updatedMMTopic = true;
      try
      {


        // Times each step; reportElapsed is called after the title and after every field switch,
        // with a label naming that step.
        var metrics = new Metrics();

        var schema = spList.Schema;

        // Set before the title step so an exception thrown while reading or writing the title is
        // reported under the title property name.
        spContext.PropertyName = TelmeTro.TopicPropertyName_Title;
        var title = SPUtils.GetItemTitle(spItem, spList.ListType);
        // Writing only on a change avoids a COM property set on topics whose title already
        // matches.
        if (aTopic.Title.Text != title)
        {
          aTopic.Title.Text = title;
        }

        metrics.reportElapsed("TranslateFromSP-SetTitle");

        // Until the loop starts, failures are labelled as the notes property; this covers the
        // pruning of stale properties, the categories check and the StartDate update.
        spContext.PropertyName = TelmeTro.TopicPropertyName_Notes;

        // Read before pruning so verifyCustomProperties can compare the topic's existing
        // properties with the switches.
        var customProperties = MMCustomProperties.GetCustomPropertiesInfo(aTopic, false);
        verifyCustomProperties(aTopic, fieldSwitches, customProperties);
        // Runs before the loop, so a Categories switch turned on here is already in its new state
        // when the loop tests it with ShouldAddToTopic.
        VerifyCategoriesTag(aTopic, fieldSwitches);
        // The StartDate switch is found by TDName and applied once before every other field; the
        // loop skips it, so the start date is not written twice in one pass. Unlike the calls in
        // the loop, this call is not gated by ShouldAddToTopic.
        var startDateSwitch = fieldSwitches.Find(field => field.TDName == "StartDate");
        if (startDateSwitch != null)
        {
          updatedMMTopic &= updateTopic(aTopic, spItem, spList, startDateSwitch, schema);
        }

        foreach (FieldSwitch fieldSwitch in fieldSwitches)
        {
          // Recorded before any check, so even a switch that is skipped leaves its name in
          // spContext if an exception follows.
          spContext.PropertyName = fieldSwitch.SPName;

          if (SPUtils.ShouldAddToTopic(fieldSwitch))
          {
            // DocIcon is not copied to the topic, and StartDate was already applied above.
            if (fieldSwitch.SPName == "DocIcon" || fieldSwitch.TDName == "StartDate")
            {
              continue;
            }

            // updateTopic catches and logs its own exceptions, so an error inside a single field
            // neither reaches the catch below nor stops the loop.
            if (!updateTopic(aTopic, spItem, spList, fieldSwitch, schema))
            {
              updatedMMTopic = false;
            }
          }
          // Timing is reported for every switch, including ones skipped above or rejected by
          // ShouldAddToTopic.
          metrics.reportElapsed("TranslateFromSP-fieldSwitch " + fieldSwitch.DisplayName);
        }


      }
      catch (Exception e)
      {
        // On failure the item's name and ID are added to the shared context, so the error entry
        // identifies which item, as well as which property, was being translated.
        spContext.ItemName = spItem.DisplayName;

        spContext.ItemID = spItem.ID;

        // The exception message becomes the detail text. Any switches after the failing step are
        // not processed.
        handlePropertyError(_errors, spContext, e.Message);
      }

      return updatedMMTopic;
    }


    //helper to handle the fact that we have both.List and View columns.
    public static List<FieldSwitch> GetFieldSwithes(List list)
    {
      // Takes the switches from the list's most recent view, or from its default view when that is
      // null, then adds each list-level switch whose SPName the view lacks, so on a duplicate the
      // view's switch wins. With no view at all, the list's own switches are used. The new List
      // holds the same FieldSwitch objects as the view and the list, so the InView changes
      // EnsureStockFields makes also show in those collections.
      List<FieldSwitch> fieldSwitches = null;

      var View = list.MostRecentView ?? list.DefaultView;

      if (View != null)
      {
        fieldSwitches = new List<FieldSwitch>(View.FieldSwitches);

        // Example: view switches Title and Status plus list switches Status and Cost give Title,
        // the view's Status, then Cost, in that order.
        foreach (var fs in list.FieldSwitches)
          if (!fieldSwitches.Any(item => item.SPName == fs.SPName))
            fieldSwitches.Add(fs);
      }
      else
      {
        fieldSwitches = new List<FieldSwitch>(list.FieldSwitches);
      }

      EnsureStockFields(fieldSwitches, list);
      return fieldSwitches;
    }

    //Ensure that "standard" iset of columns is present - that the end-user shouldn't be toggling.
    public static void EnsureStockFields(List<FieldSwitch> fieldSwitches, List list)
    {
      // Forces a fixed set of columns into view, looking only at switches that are not already
      // InView, and never turns a switch off. A null list is treated as a Generic list, and the
      // schema lookup below then yields a null column.
      var lt = list?.ListType ?? List.ListTypes.Generic;

      foreach (FieldSwitch fs in fieldSwitches)
      {

        // Only hidden switches are examined; a visible one stays visible whatever its name.
        if (!fs.InView)
        {
          // Each named case ends with continue, so a stock column never reaches the schema checks
          // below; names not listed fall out of the switch and are checked against the schema.
          switch (fs.SPName)
          {
            case "Status":
            case "Attachments":
            case "StartDate":
            case "DueDate":
            case "Priority":
            case "PercentComplete":
              fs.InView = true;
              continue;
            // Predecessors is forced on only for Tasks lists; on any other list type it keeps its
            // state and still skips the schema checks.
            case "Predecessors":
              if (lt != List.ListTypes.Tasks)
                continue;
              fs.InView = true;
              continue;

            // URL is forced on only for Hyperlinks lists, and not when a URLwMenu switch exists
            // that is already visible or still at its default, so that both link columns are not
            // shown together.
            case "URL":
              if (lt != List.ListTypes.Hyperlinks)
                continue;
              {
                //Handle cases where the URLwMenu is already present, and likely visible.
                string name = "URLwMenu";
                var seen = fieldSwitches.Find(fld => fld.SPName == name);
                if (seen != null && (seen.InView || seen.IsDefaultValue))
                  continue;
              }
              fs.InView = true;
              continue;
          }

          // The schema column is found by SPName. The description column is forced on only for a
          // Tasks list, while the assigned-to column is forced on for any list type.
          var col = list?.FindSchemaColumn(fs.SPName, true);

          if (lt == List.ListTypes.Tasks && DataUtils.IsDescriptionColumn(list, col))
            fs.InView = true;

          else if (DataUtils.IsAssignedToColumn(list, col))
            fs.InView = true;

        }
      }

    }



    /// <summary>
    /// Copies one field's SharePoint value to the topic. The column is looked up in schema by
    /// SPName, so col is null when schema is null or lacks that name, and the raw value is read
    /// through that possibly null column. Dates, percent complete, priority, notes and assigned-to
    /// resources go to task or topic attributes. EventDate, EndDate, user fields, categories and
    /// any other column are also, or only, stored as a custom property. Any exception is logged and
    /// swallowed.
    /// </summary>
    static bool updateTopic(Topic aTopic, Item aSPItem,
                            List spList, FieldSwitch fldSwitch,
                            SortedList<string, BaseColumn> schema)
    {


      // A null list is treated as Generic, which disables the Calendar-only UTC date handling and
      // the Tasks-only category tagging.
      var lt = spList?.ListType ?? List.ListTypes.Generic;

      bool customPropertyUpdated = false;
      bool updatedMMTopic = true;

      BaseColumn col = null;
      if (schema != null)
        schema.TryGetValue(fldSwitch.SPName, out col);

      // Read once here; the date, user and assigned-to branches may rewrite spValue before it is
      // stored as a custom property at the end.
      string spValue = aSPItem.GetAttributeValue(col, false);

      try
      {
        switch (fldSwitch.SPName)
        {
          // EndDate and DueDate both go to the MindManager due date.

          case "StartDate":
          case "DueDate":
          case "EventDate":
          case "EndDate":
            updateTopicTaskDates(aTopic, aSPItem, fldSwitch.SPName, ref spValue, lt);
            // StartDate and DueDate live only in the task. EventDate and EndDate are written to
            // the task and also kept as custom properties, carrying the value that
            // updateTopicTaskDates left in spValue.
            customPropertyUpdated = fldSwitch.SPName == "EventDate" || fldSwitch.SPName == "EndDate";
            break;

          case "PercentComplete":
            using (ComObjectWrapper<Task> mmTask = ComUtilities.CreateComObjectWrapper(aTopic.Task))
            {
              // When conditional formatting locks completion, the SharePoint value is ignored, so
              // the value set by the formatting rule is not overwritten.
              if (!mmTask.Item.IsCompleteLockedByConditionalFormatting)
              {

                // A blank SharePoint value becomes -1; ConvertTaskPercentSPtoMM also shows how a
                // fraction such as 0.5 becomes 50.
                int mmComplete = ConvertTaskPercentSPtoMM(spValue);
                if (mmTask.Item.Complete != mmComplete)
                {
                  mmTask.Item.Complete = mmComplete;
                }
              }
            }
            break;

          case "Priority":
            using (ComObjectWrapper<Task> mmTask = ComUtilities.CreateComObjectWrapper(aTopic.Task))
            {
              if (!mmTask.Item.IsPriorityLockedByConditionalFormatting)
              {
                customPropertyUpdated = false;

                // Maps the value by its position among the Priority column's choices.
                MmTaskPriority mmPriority = ConvertPrioritySPtoMM(schema, spValue);
                // The topic remembers which column display name last supplied its priority. When
                // that name differs from this switch's name, the custom property named by SPName
                // is removed, and then the new display name is recorded.
                if (MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SPPriorityDisplayName).Equals(fldSwitch.DisplayName) == false)
                  MMCustomProperties.RemoveCustPropIfExist(aTopic, fldSwitch.SPName);
                MMTopic.SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SPPriorityDisplayName, fldSwitch.DisplayName);

                if (mmTask.Item.Priority != mmPriority)
                {
                  mmTask.Item.Priority = mmPriority;
                }
              }
            }
            break;

          // User columns may arrive in a raw form containing '#'. Only then, and only when the
          // schema has the column, is the value passed through the column's formatter. The result
          // is always stored as a custom property.
          case "Author":
          case "Editor":
          case "CheckoutUser":
            if (col != null)
            {
              if (spValue != null && spValue.IndexOf('#') >= 0)
                spValue = col.GetFormattedValue(spValue);
            }
            customPropertyUpdated = true;
            break;

          // Title columns need nothing here, because TranslateFromSP sets the topic title directly
          // before the loop.
          case "Title":

          case "LinkTitle":

          case "LinkTitleNoMenu":

            break;
          default:

            // The default branch classifies the column by kind rather than by name. The
            // description check comes first, so a column that matches more than one kind is
            // treated as the description.
            if (DataUtils.IsDescriptionColumn(spList, col))


            {
              bool isReadOnly;
              // SetTopicNotes reads the item itself using TDName rather than spValue, and the
              // read-only state it reports is copied back onto the item.
              MMTopic.SetTopicNotes(aTopic, aSPItem, fldSwitch.TDName, out isReadOnly);
              aSPItem.ReadOnlyDescription = isReadOnly;

            }

            else if (DataUtils.IsAssignedToColumn(spList, col))
            {
              // Resources are merged: the new set is the SharePoint names followed by every
              // current MindManager resource that SharePoint no longer lists but conditional
              // formatting forbids removing. Example: topic resources A and B, SharePoint value A
              // and C, with B locked, give A, C, B; if B were not locked the result would be A, C.
              // A blank value yields no SharePoint names, which leaves only the locked ones.
              using (ComObjectWrapper<Task> task = ComUtilities.CreateComObjectWrapper(aTopic.Task))
              {
                string[] newSPResources = new string[0];

                if (Utils.IsBlank(spValue) == false)
                {
                  if (col != null)
                  {
                    if (spValue.IndexOf('#') >= 0)
                      spValue = col.GetFormattedValue(spValue);
                  }
                  // As with user fields, a value containing '#' is first formatted by the column
                  // when one exists; StripSPID is then applied with true before the string is
                  // split into names.
                  newSPResources = MMUtils.SplitResources(SPUtils.StripSPID(spValue, true));
                }
                // The lock is checked per resource with
                // IsResourceRemovingLockedByConditionalFormatting, and only for names that
                // SharePoint dropped.
                string[] lockedMMResources = MMUtils.SplitResources(task.Item.Resources).Where(currentResource => !newSPResources.Contains(currentResource) && task.Item.IsResourceRemovingLockedByConditionalFormatting(currentResource)).ToArray();

                // The joined list is compared with the current string by
                // AreResourcesCollectionsDifferent, and Resources is written only when that
                // reports a difference.
                if (MMUtils.AreResourcesCollectionsDifferent(task.Item.Resources, MMUtils.JoinResources(newSPResources.Concat(lockedMMResources).ToArray())))
                {
                  task.Item.Resources = MMUtils.JoinResources(newSPResources.Concat(lockedMMResources).ToArray());
                }
              }
            }


            else if (DataUtils.IsCategoriesColumn(spList, col))
            {
              // Category tags are created only on Tasks lists; on every list type the value is
              // also stored as a custom property.
              if (lt == List.ListTypes.Tasks)
              {
                MMUtils.EnsureCategoryTags(aSPItem, aTopic, col);

              }
              customPropertyUpdated = true;
            }
            else
            {
              customPropertyUpdated = true;
            }
            break;
        }

        // Runs after the switch for every branch that set the flag, using spValue as that branch
        // left it, including the date and user rewrites.
        if (customPropertyUpdated)
        {
          updateTopicCustomProp(aTopic, spValue, fldSwitch, spList, schema);
        }


      }
      catch (Exception e)
      {
        // Logged and swallowed, so a failing field can leave the topic partly updated while the
        // caller carries on with the next switch.
        Logging.LogException(e, "MMSPTranslator.updateTopic");
      }

      return updatedMMTopic;
    }

    /// <summary>
    /// Stores one field as a typed custom property, making sure the property exists with the format
    /// type the schema column implies. An existing property whose format type no longer matches the
    /// column is removed and recreated, not converted. Returns false when the column is missing
    /// from schema, when no property could be obtained, or when any exception occurs; exceptions
    /// are not passed to the caller.
    /// </summary>
    static bool updateTopicCustomProp(Topic aTopic, String SPFieldVal, FieldSwitch fldSwitch, List spList, SortedList<string, BaseColumn> schema)
    {
      bool retVal = true;
      CustomProperty custProp = null;
      try
      {

      
      // Called before the topic's DataContainer and custom properties are read below.
      MMCustomProperties.EnsureCustomProperties(aTopic);

      using (ComObjectWrapper<DataContainer> dataContainer = ComUtilities.CreateComObjectWrapper(aTopic.DataContainer))
      using (ComObjectWrapper<CustomProperties> customProperties = ComUtilities.CreateComObjectWrapper(dataContainer.Item.CustomProperties))
      {
        // Looked up by SPName. custProp is held outside the using blocks and released in the
        // finally, whether it came from here or from AddCustProp.
        custProp = MMCustomProperties.GetCustProp(customProperties.Item, fldSwitch.SPName);
        BaseColumn col;
        schema.TryGetValue(fldSwitch.SPName, out col);

        if (custProp != null && col != null)
        {
          using (ComObjectWrapper<CustomPropertyFormat> format = ComUtilities.CreateComObjectWrapper(custProp.CustomPropertyFormat ))
          {
            // Example: when the column's type now maps to a date format but the stored property is
            // text, the property is dropped, and AddCustProp below rebuilds it with the column's
            // type.
            if (MMCustomProperties.ColumnToPropertyType(col) != format.Item.FormatType)
            {
              // Removed through the properties object that is already open, then cleared so that
              // the creation branch below runs.
              MMCustomProperties.RemoveCustPropIfExist(customProperties.Item, fldSwitch.SPName);
              custProp = null;
            }
          }
        }


        if (custProp == null)
        {
          // Without a schema column there is no type to create the property from, so the failure
          // is logged and the method returns false.
          if (col != null)
          {
            custProp = MMCustomProperties.AddCustProp(customProperties.Item, spList, col, true);
          }
          else
          {
            Logging.LogError("The SharePoint list schema (the columns) did not contain an entry for key '" + fldSwitch.SPName + "'.");
          }
        }

        if (custProp != null)
        {
          // Every property is read-only on lists that are not custom lists; on custom lists it
          // follows the column's own read-only state. The flag is assigned only when it changes.
          bool shouldBeReadOnly = !spList.IsCustomList || SPUtils.IsReadOnlyColumn(col);

          if (shouldBeReadOnly != custProp.ReadOnly)
          {
            custProp.ReadOnly = shouldBeReadOnly;
          }
          // User, number and calculated columns pass through StripSPID with false before storing;
          // other column kinds keep the value as received.
          if (SPUtils.IsSPUserProperty(col) ||
              SPUtils.IsSPNumberProperty(col) ||
              SPUtils.IsSPCalculatedProperty(col))
          {
            SPFieldVal = SPUtils.StripSPID(SPFieldVal, false);
          }

          // The value is written before applyLocale, so a failure while formatting the currency
          // still leaves the new value in place but makes the method return false.
          updateTopicCustomPropVal(custProp, SPFieldVal);

          // Apply the locale's currency settings to currency properties
          applyLocale(custProp, fldSwitch, col);
        }
        else { retVal = false; }
      }
      }
      catch {
        retVal = false;
      }
      finally {
        ComUtilities.Release(custProp);
      }

      return retVal;
    }

    //  For DateTimes MindManger uses the local machine time, ie does not understand UTC time.
    static void updateTopicTaskDates(Topic aTopic, Item aSPItem, string fieldName, ref string dateValue, List.ListTypes spListType)
    {
      // Writes one date field to the task's start or due date. The SharePoint text is taken as
      // local time unless all four conditions hold: the UseUtcTime setting is on, the list is a
      // Calendar, the field is EndDate or EventDate, and the item's fAllDayEvent is true in any
      // letter case. A missing fAllDayEvent counts as false. Only then is the value parsed as UTC
      // and rewritten through the ref parameter.
      bool spDateTimeIsLocal = !(Properties.Settings.Default.UseUtcTime && spListType == List.ListTypes.Calendar && (fieldName == "EndDate" || fieldName == "EventDate") &&
                                 string.Equals(aSPItem.GetAttributeValue("fAllDayEvent", false) ?? "false", "true", StringComparison.CurrentCultureIgnoreCase));

      // The same converter is used for custom property dates; here the flag chooses between local
      // and UTC parsing.
      DateTime mmDateValue = ConvertDateTimeSPtoMM(dateValue, spDateTimeIsLocal);

      if (!spDateTimeIsLocal)
      {
        // The "s" pattern gives a culture-independent yyyy-MM-ddTHH:mm:ss string with no offset,
        // so the custom property that updateTopic stores afterwards holds the same clock time that
        // is written to the task.
        dateValue = mmDateValue.ToString("s");
      }

      using (ComObjectWrapper<Task> mmTask = ComUtilities.CreateComObjectWrapper(aTopic.Task))
      {
        var t = mmTask.Item;
        if (fieldName == "EndDate" || fieldName == "DueDate") /* These 2 SharePoint fields represent in fact the DueDate in MindManager.   */
        {
          // Dates are compared after the document calendar's validation, so a value the calendar
          // would shift still counts as equal and is not rewritten on every pass.
          if (!AreMmTaskAndSpDatesEqual(t.DueDate, mmDateValue, aTopic, false))
          {
            t.DueDate = mmDateValue;
          }
        }
        else
        {
          // StartDate and EventDate both land here and are validated as start dates.
          if (!AreMmTaskAndSpDatesEqual(t.StartDate, mmDateValue, aTopic, true))
            t.StartDate = mmDateValue;
        }
      }
    }
    /// <summary>
    /// Sets the currency presentation of a custom property and leaves every other format type
    /// alone. The LCID comes from the field switch or, when that is -100 and the column is a Number
    /// column, from the column's CustomLCID. Any other LCID builds a CultureInfo for decimal places
    /// and the negative pattern, and a fixed table picks the symbol and the positive placement.
    /// When the LCID stays -100, a Number column's custom symbol is used instead; with neither, the
    /// format is not changed.
    /// </summary>
    static void applyLocale(CustomProperty custProp, FieldSwitch fldSwitch, BaseColumn column)
    {
      using (ComObjectWrapper<CustomPropertyFormat> format = ComUtilities.CreateComObjectWrapper(custProp.CustomPropertyFormat))
      {
        switch (format.Item.FormatType)
        {
          case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency:
            int lcid = fldSwitch.LCID;
            // The column's CustomLCID is consulted only when the switch gives -100.
            if (lcid == -100 && column is Number)
            {
              lcid = (column as Number).CustomLCID;
            }

            // Any LCID other than -100 takes the culture route. An LCID that .NET does not
            // recognise makes the CultureInfo constructor throw, and the catch in
            // updateTopicCustomProp then returns false.
            if (lcid != -100)
            {
              // Get the system setting (as a fallback)
              var culture = new CultureInfo(lcid);
              // Decimal places and the negative pattern come from the culture even for LCIDs that
              // the table below overrides; Utils translates the negative pattern into
              // MindManager's enumeration.
              format.Item.DecimalPlaces = culture.NumberFormat.CurrencyDecimalDigits;
              format.Item.NegativeCurrencyRepresentation = Utils.ConvertSystemToMMNegativeCurrencyRepresentation(culture.NumberFormat.CurrencyNegativePattern);

              // Unfortunately the system/culture settings *aren't* reliable for showing the right currency symbol.
              // We have to special case a few to get the correct result when there are more that one, eg Euro.
              switch (lcid)
              {
                // Each case replaces the culture's symbol and positive placement with fixed
                // values. Several LCIDs share a symbol but differ in placement, so entries cannot
                // be grouped by symbol alone.
                case 1164:
                  format.Item.CurrencySymbol = "؋";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 1052:
                  format.Item.CurrencySymbol = "Lek";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 5121:
                  format.Item.CurrencySymbol = "د.ج.\u200F";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 11274:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1067:
                  format.Item.CurrencySymbol = "֏";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 3081:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 3079:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1068:
                  format.Item.CurrencySymbol = "₼";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 2092:
                  format.Item.CurrencySymbol = "₼";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 15361:
                  format.Item.CurrencySymbol = "د.ب.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2117:
                  format.Item.CurrencySymbol = "৳";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1133:
                  format.Item.CurrencySymbol = "₽";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1059:
                  format.Item.CurrencySymbol = "Br";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2067:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 10249:
                  format.Item.CurrencySymbol = "BZ$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 16394:
                  format.Item.CurrencySymbol = "Bs.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 8218:
                  format.Item.CurrencySymbol = "КМ";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 5146:
                  format.Item.CurrencySymbol = "КМ";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1046:
                  format.Item.CurrencySymbol = "R$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 2110:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1026:
                  format.Item.CurrencySymbol = "лв.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1107:
                  format.Item.CurrencySymbol = "៛";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 3084:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 4105:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 13322:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 9226:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 5130:
                  format.Item.CurrencySymbol = "₡";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1050:
                  format.Item.CurrencySymbol = "kn";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1029:
                  format.Item.CurrencySymbol = "Kč";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1030:
                  format.Item.CurrencySymbol = "kr.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 7178:
                  format.Item.CurrencySymbol = "RD$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 12298:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 3073:
                  format.Item.CurrencySymbol = "ج.م.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 17418:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1061:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1118:
                  format.Item.CurrencySymbol = "ETB";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1080:
                  format.Item.CurrencySymbol = "kr.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1035:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1036:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1079:
                  format.Item.CurrencySymbol = "₾";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1031:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1032:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1135:
                  format.Item.CurrencySymbol = "kr.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 4106:
                  format.Item.CurrencySymbol = "Q";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 18442:
                  format.Item.CurrencySymbol = "L.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 3076:
                  format.Item.CurrencySymbol = "HK$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1038:
                  format.Item.CurrencySymbol = "Ft";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1039:
                  format.Item.CurrencySymbol = "kr.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1081:
                  format.Item.CurrencySymbol = "₹";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1057:
                  format.Item.CurrencySymbol = "Rp";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1065:
                  format.Item.CurrencySymbol = "ريال";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 2049:
                  format.Item.CurrencySymbol = "د.ع.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 6153:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1040:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1037:
                  format.Item.CurrencySymbol = "₪";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 8201:
                  format.Item.CurrencySymbol = "J$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1041:
                  format.Item.CurrencySymbol = "¥";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 11265:
                  format.Item.CurrencySymbol = "د.ا.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1087:
                  format.Item.CurrencySymbol = "₸";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1089:
                  format.Item.CurrencySymbol = "KSh";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1042:
                  format.Item.CurrencySymbol = "₩";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 13313:
                  format.Item.CurrencySymbol = "د.ك.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1088:
                  format.Item.CurrencySymbol = "сом";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1108:
                  format.Item.CurrencySymbol = "₭";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1062:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 12289:
                  format.Item.CurrencySymbol = "ل.ل.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 4097:
                  format.Item.CurrencySymbol = "د.ل.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 5127:
                  format.Item.CurrencySymbol = "CHF";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1063:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 5132:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 5124:
                  format.Item.CurrencySymbol = "MOP";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1071:
                  format.Item.CurrencySymbol = "ден.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1086:
                  format.Item.CurrencySymbol = "RM";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1125:
                  format.Item.CurrencySymbol = "ރ.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1082:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 2058:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 6156:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1104:
                  format.Item.CurrencySymbol = "₮";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 6145:
                  format.Item.CurrencySymbol = "د.م.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1121:
                  format.Item.CurrencySymbol = "रु";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1043:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 5129:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 19466:
                  format.Item.CurrencySymbol = "C$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1128:
                  format.Item.CurrencySymbol = "₦";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1044:
                  format.Item.CurrencySymbol = "kr";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 8193:
                  format.Item.CurrencySymbol = "ر.ع.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1056:
                  format.Item.CurrencySymbol = "Rs";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 6154:
                  format.Item.CurrencySymbol = "B/.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 15370:
                  format.Item.CurrencySymbol = "₲";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 2052:
                  format.Item.CurrencySymbol = "￥";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 10250:
                  format.Item.CurrencySymbol = "S/.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 13321:
                  format.Item.CurrencySymbol = "₱";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1045:
                  format.Item.CurrencySymbol = "zł";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2070:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 20490:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 16385:
                  format.Item.CurrencySymbol = "ر.ق.\u200F\u200F";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1048:
                  format.Item.CurrencySymbol = "lei";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1049:
                  format.Item.CurrencySymbol = "₽";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1159:
                  format.Item.CurrencySymbol = "RWF";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1025:
                  format.Item.CurrencySymbol = "ر.س.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1160:
                  format.Item.CurrencySymbol = "CFA";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 9242:
                  format.Item.CurrencySymbol = "din.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 12314:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 10266:
                  format.Item.CurrencySymbol = "дин.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 4100:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1051:
                  format.Item.CurrencySymbol = "EUR";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1060:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 7177:
                  format.Item.CurrencySymbol = "R";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 3082:
                  format.Item.CurrencySymbol = "€";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1115:
                  format.Item.CurrencySymbol = "රු.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1053:
                  format.Item.CurrencySymbol = "kr";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2055:
                  format.Item.CurrencySymbol = "Fr.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 10241:
                  format.Item.CurrencySymbol = "ل.س.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1028:
                  format.Item.CurrencySymbol = "NT$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1064:
                  format.Item.CurrencySymbol = "смн";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1054:
                  format.Item.CurrencySymbol = "฿";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;

                case 11273:
                  format.Item.CurrencySymbol = "TT$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 7169:
                  format.Item.CurrencySymbol = "د.ت.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1055:
                  format.Item.CurrencySymbol = "₺";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 1090:
                  format.Item.CurrencySymbol = "m.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 1058:
                  format.Item.CurrencySymbol = "₴";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                  break;
                case 14337:
                  format.Item.CurrencySymbol = "د.إ.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2057:
                  format.Item.CurrencySymbol = "£";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 1033:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                case 14346:
                  format.Item.CurrencySymbol = "$U";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1091:
                  // This LCID keeps the culture's own symbol but still forces the symbol after the
                  // number with a space.
                  format.Item.CurrencySymbol = culture.NumberFormat.CurrencySymbol;
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 2115:
                  format.Item.CurrencySymbol = "сўм";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 8202:
                  format.Item.CurrencySymbol = "Bs.F.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                  break;
                case 1066:
                  format.Item.CurrencySymbol = "₫";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 9217:
                  format.Item.CurrencySymbol = "ر.ي.";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                  break;
                case 12297:
                  format.Item.CurrencySymbol = "$";
                  format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                  break;
                default:
                  // Any LCID not listed takes both the symbol and the positive pattern from the
                  // culture, with Utils translating the pattern.
                  format.Item.CurrencySymbol = culture.NumberFormat.CurrencySymbol;
                  format.Item.PositiveCurrencyRepresentation = Utils.ConvertSystemToMMPositiveCurrencyRepresentation(culture.NumberFormat.CurrencyPositivePattern);
                  break;
              }

            }
            else if (!string.IsNullOrEmpty((column as Number)?.CustomCurrencySymbol))
            {
              // SharePoint current does *not* expose currency symbol characters (either "good" characters or bogus ones, unless you run admin API's).
              // Let's use our symbol property
              Number numberColumn = column as Number;
              // Reached only for a -100 LCID with a Number column that has a custom symbol.
              // IsCustomCurrencySymbolOnRight sets the positive and negative placements together,
              // with a space between symbol and number either way, and decimal places are left as
              // they were.
              format.Item.CurrencySymbol = numberColumn.CustomCurrencySymbol;

              // Set the current features to match our display.
              if (numberColumn.IsCustomCurrencySymbolOnRight)
              {
                format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                format.Item.NegativeCurrencyRepresentation = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSpaceSymbol;
              }
              else
              {
                format.Item.PositiveCurrencyRepresentation = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                format.Item.NegativeCurrencyRepresentation = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolSpaceNumber;
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Converts the text to the property's format type and writes it only when it differs from the
    /// stored value, because reading Value and comparing is cheaper than the write. Format types
    /// with no case leave the property unchanged.
    /// </summary>
    static void updateTopicCustomPropVal(CustomProperty custProp, String SPFieldVal)
    {

      //Null/Empty Case - Clear the property value and leave

      if (string.IsNullOrEmpty(SPFieldVal))
      {
        // Empty input always clears the property, even when it had no value already.
        custProp.Value = null;
        return;
      }

      // HasValue is read once and guards each cast below, so the stored Value is unboxed only when
      // the property has one.
      bool hasValue = custProp.HasValue;

      switch (custProp.CustomPropertyFormat.FormatType)
      {

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean:

          // Null cannot reach this point, because empty text returned above;
          // Utils.ConvertStrToBool decides which strings count as true.
          var mmBool = ConvertBoolSPtoMM(SPFieldVal);
          if (hasValue && (bool)custProp.Value == mmBool /*Faster than getting the wrapped value*/)
          {
            // Do nothing - lets skip the slow MM test below.
          }
          else
          {
            custProp.Value = mmBool;
          }

          break;

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency:

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypePercentage:

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal:

          // Currency, percentage and real formats share one double conversion, so a percentage is
          // stored as the number SharePoint sent, with no scaling by 100 here.
          var dblValue = NumberBase.SPNumberToDouble(SPFieldVal, -1);

          // Exact double equality is used; text that parses to the same double skips the write.
          if (hasValue && (double)custProp.Value == dblValue)
          {
            // Do nothing - lets skip the slow MM test below.
          }
          else
          {
            custProp.Value = dblValue;
          }

          break;

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate:
        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime:
          // We always store the DateTime fully localized - which is how they are stored in the .mmap file
          var mmDate = ConvertDateTimeSPtoMM(SPFieldVal);
          // Compared through GetCustomPropDateTimeValue rather than a cast, unlike the other
          // branches. The parse uses local time because ConvertDateTimeSPtoMM is called with its
          // default.
          if (hasValue /*Already has a value*/&& MMCustomProperties.GetCustomPropDateTimeValue(custProp) == mmDate)
          {

          }
          else
          {
            custProp.Value = mmDate;
          }

          break;


        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger:

          // Values are rounded into the Int16 range by ConvertIntSPtoMM, and anything outside that
          // range becomes -1.
          var mmInt = ConvertIntSPtoMM(SPFieldVal);

          if (hasValue && (int)custProp.Value == mmInt)
          {
            // Do nothing - lets skip the slow MM test below.
          }
          else
          {
            custProp.Value = mmInt;
          }

          break;

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMultiLineText:

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList:

        case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText:

          // Text, list and multi-line formats are compared and stored as the plain SharePoint
          // text, exactly as the caller passed it after any stripping.
          if (hasValue /*Already had a value*/ && (string)custProp.Value == SPFieldVal)
          {
            // Do nothing - lets skip the slow MM test below.
          }
          else 
          {
            custProp.Value = SPFieldVal;

          }

          break;


        default:

          break;
      }
    }


    /// <summary>
    /// This function handles storing the data that goes into the error panel 
    /// and is viewable by the user.
    /// </summary>
    /// <param name="errors">the CommandErrors collection this is to be inserted in to</param>
    /// <param name="spContext"></param>
    /// <param name="details"></param>
    static void handlePropertyError(CommandErrors errors, SharePointContext spContext, string details)
    {
      // Stores a clone instead of spContext itself, which TranslateFromSP keeps reassigning. The
      // details are prefixed with ErrMsg_UpdatingTopicProperty and two spaces, and the third
      // CommandError argument is null.
      SharePointContext infoObj = (SharePointContext)spContext.Clone();

      details = TelmeTro.ErrMsg_UpdatingTopicProperty + "  " + details;
      CommandError e = new CommandError(details, infoObj, null);
      errors.Add(e);
    }

    #region Conversion methods

    /// <summary>
    /// Convert a string value from SharePoint to a bool value for MindManager.
    /// </summary>
    /// <param name="strVal">The SharePoint string value to be converted</param>
    public static bool ConvertBoolSPtoMM(string strVal)
    {
      // A null string gives false; any other string is judged by Utils.ConvertStrToBool.
      bool result = false;
      if (strVal != null)
      {
        result = Utils.ConvertStrToBool(strVal);
      }

      return result;
    }

    /// <summary>
    /// Convert a bool value from MindManager to a string value for SharePoint.
    /// </summary>
    /// <param name="boolVal">The MindManager bool value to be converted</param>
    public static string ConvertBoolMMtoSP(bool boolVal)
    {
      string result = "0";
      // SharePoint boolean columns take 1 or 0 as the valid value, not true or false
      if (boolVal)
      {
        result = "1";
      }

      return result;
    }
    /// <summary>
    /// Convert a string value from SharePoint to a DateTime value for MindManager.
    /// </summary>
    /// <param name="spDateTime">The SharePoint string value to be converted as a DateTime value</param>
    /// <param name="useLocaleTime">whether to use local time (locale-independent UTC if false), default to true</param>
    public static DateTime ConvertDateTimeSPtoMM(string spDateTime, bool useLocaleTime = true)
    {

      // Null or empty text yields MindManager's null date. Because TryParse sets its out value to
      // DateTime.MinValue on failure, unreadable text gives MinValue, not the null date. With
      // useLocaleTime, the text is parsed with the current culture, and a value that carries an
      // offset is converted to local time.
      DateTime result;
      if (String.IsNullOrEmpty(spDateTime))
      {
        result = MMUtils.GetMMNullDate();
      }
      else if (useLocaleTime)
      {
        DateTime.TryParse(spDateTime, out result);
      }
      else
      {
        // Text without an offset is taken as local time and converted as well. Example: a time of
        // 10:00 with offset +02:00 becomes 08:00; the Kind is then reset to Unspecified, so
        // AreMmTaskAndSpDatesEqual does not shift the value back to local time.
        DateTime.TryParse(spDateTime, null, DateTimeStyles.AdjustToUniversal, out result);
        //Remove DateTimeKind after converting to universal time.
        result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second, result.Millisecond, DateTimeKind.Unspecified);
      }

      return result;
    }

    /// <summary>
    /// Decides whether a task date already matches the SharePoint date, so callers can skip the
    /// write. A UTC-kind SharePoint date is first moved to local time. Otherwise the SharePoint
    /// date is passed through the document calendar's start or due date validation and compared
    /// with the task value exactly, to the tick.
    /// </summary>
    public static bool AreMmTaskAndSpDatesEqual(DateTime mmDateTime, DateTime spDateTime, IDocumentObject docObject, bool isStartDate)
    {
      if (spDateTime.Kind == DateTimeKind.Utc)
      {
        spDateTime = spDateTime.ToLocalTime();
      }

      // Example: an MM null date with a real SharePoint date gives false, while two null dates
      // give true and skip the calendar block below.
      bool areEqual = (MMUtils.IsMMDateNull(mmDateTime) == SPUtils.IsSPDateNull(spDateTime));

      if (areEqual && !MMUtils.IsMMDateNull(mmDateTime))
      {
        // Both COM wrappers are opened only when the MindManager date is not null, since the
        // calendar is needed only to validate a real date.
        using (ComObjectWrapper<Document> document = ComUtilities.CreateComObjectWrapper(docObject.Document))
        using (ComObjectWrapper<Calendar> calendar = ComUtilities.CreateComObjectWrapper(document.Item.Calendar))
        {
          DateTime validatedMMdateTime;

          if (isStartDate)
          {
            validatedMMdateTime = calendar.Item.ConvertToValidStartDate(spDateTime);
          }
          else /* Otherwise, it's the end date that needs to be verified.*/
          {
            validatedMMdateTime = calendar.Item.ConvertToValidDueDate(spDateTime);
          }

          // A valid date should now have been defined. Is it and the SP's one identical ?
          areEqual = (mmDateTime == validatedMMdateTime);
        }
      }

      return areEqual;
    }

    /// <summary>
    /// Convert a DateTime value from MindManager to a DateTime value for SharePoint.
    /// </summary>
    /// <param name="mmDateTime">The DateTime value to be converted</param>
    public static DateTime ConvertDateTimeMMtoSP(DateTime mmDateTime)
    {
      // Passes real dates through unchanged and swaps MindManager's null date for SharePoint's,
      // the reverse of the null handling in ConvertDateTimeSPtoMM.
      DateTime returnVal;

      // If MindManager doesn't have a null date, we'll simply use mmDateTime.

      if (!MMUtils.IsMMDateNull(mmDateTime))
      {
        returnVal = mmDateTime;
      }

      // Otherwise we'll convert it to SharePoint's null date.
      else
      {
        returnVal = SPUtils.GetSPNullDate();
      }
      return returnVal;
    }


    /// <summary>
    /// Convert a string value from SharePoint to an int value for MindManager.
    /// </summary>
    /// <param name="spComplete">The SharePoint string value to be converted</param>
    public static int ConvertTaskPercentSPtoMM(string spComplete)
    {
      // Empty text returns -1, the value that ConvertTaskPercentMMtoSP turns back into null.
      // Otherwise a parsed number of at most 1 is treated as a fraction and scaled by 100, and the
      // result is truncated to an int: 0.5 gives 50, 0.456 gives 45, and 75 stays 75.
      var result = 0;

      if (string.IsNullOrEmpty(spComplete))
      {
        result = -1;
      }
      else
      {
        var dblComplete = Number.SPNumberToPercentComplete(spComplete);
        if (dblComplete <= 1)
        {
          dblComplete = dblComplete * 100;
        }
        result = (int)dblComplete;
      }

      return result;
    }

    /// <summary>
    /// Convert a integer value from MindManager to a fraction value for SharePoint.
    /// </summary>
    /// <param name="MMComplete">The integer value to be converted</param>
    public static double? ConvertTaskPercentMMtoSP(int MMComplete)
    {
      // Negative values, such as the -1 used for an empty percentage, give null; others are
      // divided by 100, so 50 becomes 0.5 and 100 becomes 1.
      double? result = null;

      if (MMComplete >= 0)
      {
        var mmCompleteDouble = Convert.ToDouble(MMComplete);
        result = (mmCompleteDouble / 100);
      }
      return result;
    }

    /// <summary>
    /// Convert a string value from SharePoint to an int value for MindManager.
    /// </summary>
    /// <param name="spInt">The SharePoint string value to be converted</param>
    public static int ConvertIntSPtoMM(string spInt)
    {
      // Null gives 0. Otherwise the parsed double goes through Convert.ToInt16, which rounds to
      // the nearest whole number with ties to even, so 12.5 becomes 12 and 13.5 becomes 14. A
      // value outside the Int16 range, such as 40000, throws OverflowException and becomes -1.
      int result = 0;
      if (spInt != null)
      {
        var dblInt = NumberBase.SPNumberToDouble(spInt, 0);
        try
        {
          result = Convert.ToInt16(dblInt);

        }
        catch (OverflowException)
        {
          result = -1;
        }
      }

      return result;
    }

    /// <summary>
    /// Convert a integer value from MindManager to a string value for SharePoint.
    /// </summary>
    /// <param name="mmInt">The integer value to be converted as a string value</param>
    public static string ConvertIntMMToSP(int mmInt)
    {
      return Convert.ToString(mmInt);
    }

    /// <summary>
    /// Convert a string value from SharePoint to a number value for MindManager.
    /// </summary>
    /// <param name="spDbl">The SharePoint string value to be converted</param>
    public static double ConvertDblSPtoMM(string spDbl)
    {
      // Null gives 0.0 without calling the parser.
      double result = 0.0;
      if (spDbl != null)
      {
        result = NumberBase.SPNumberToDouble(spDbl, 0);
      }

      return result;
    }

    /// <summary>
    /// Convert a double value from MindManager to a string value for SharePoint.
    /// </summary>
    /// <param name="mmDbl">The double value to be converted as a string value</param>
    public static string ConvertDblMMtoSP(double mmDbl)
    {
      // Convert.ToString formats with the current culture, so the result uses the machine
      // culture's decimal separator, for example a comma in cultures that use one.
      return Convert.ToString(mmDbl);
    }

    /// <summary>
    /// Convert a SharePoint priority to a MindManager priority
    /// </summary>
    /// <param name="spPriority">a valid SharePoint task priority value string</param>
    public static MmTaskPriority ConvertPrioritySPtoMM(SortedList<string, BaseColumn> schema, string spPriority)
    {
      // If empty, default
      MmTaskPriority mmPriority = _defaultPriority;

      // Blank text means no priority. Otherwise the value's zero-based position among the Priority
      // column's choices goes to MMUtils.GetPriorityByIndex, so the second choice passes 1, and a
      // value not among the choices passes -1, as List.IndexOf returns for a miss. When the schema
      // offers no choices, the default priority from the field is kept.
      if (Utils.IsBlank(spPriority))
      {
        mmPriority = MmTaskPriority.mmTaskPriorityNone;
      }
      else
      {
        List<string> choices = SPUtils.GetColumnChoices(schema, "Priority");
        if (choices != null)
          mmPriority = MMUtils.GetPriorityByIndex(choices.IndexOf(spPriority));
      }

      return mmPriority;
    }

    private static void VerifyCategoriesTag(Topic topic, List<FieldSwitch> fieldSwitches)
    {
      // Marks the first switch with TDName Categories as InView when it is hidden and the topic's
      // document already has a categories tag, and this happens before the loop in TranslateFromSP
      // runs. With no such switch, the ?. gives null, the comparison with false is false, and
      // nothing happens.
      var categoriesFieldSwitch = fieldSwitches.FirstOrDefault(field => field.TDName == "Categories");

      if (categoriesFieldSwitch?.InView == false && MMUtils.IsDocumentHasCategoriesTag(topic))
      {
        categoriesFieldSwitch.InView = true;
      }
    }
    #endregion Conversion methods
  }
}
