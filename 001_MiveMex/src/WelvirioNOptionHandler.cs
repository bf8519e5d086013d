/*
 * Drives a combo-box viewport as an option menu. The ADD_HANDLER event builds an option hierarchy
 * in the viewport's hdata. It holds format and origin strings, the initial item list and index,
 * hard links to the SelectedIndex and SelectedItem resources, and an internal string array that
 * mirrors the widget's items. UpdateOption rebuilds the widget from a list through
 * CreateOptionMenu and then fixes the selection through SelectOptionItem. A user choice arrives
 * through SelectionChangeCommittedCS and OptionSelection, which copy the widget index into the
 * resources and send a Select message. ADD_HANDLER must run before the other events, because they
 * find a null hdata otherwise and either skip or report an error.
 */
namespace MiveMex
{
  using System;
  using System.Windows.Forms;

  using Global = MiveMex.WelvirioGlobal;
  using Util = MiveMex.WelvirioUtil;
  using AWT = MiveMex.WelvirioAWT;
  using Message = MiveMex.WelvirioMessage;
  using Hierarchy = MiveMex.WelvirioHUtil;
  using Resource = MiveMex.WelvirioResUtil;
  using Ref = MiveMex.WelvirioResourceReference;
  using IH = MiveMex.WelvirioIHUtil;

  /************************************************************
  *            WELVIRIO option handler.
  ************************************************************/

  class WelvirioNOptionHandler : WelvirioHandler
  {
    /// <summary>
    /// Replaced at the start of every EntryPoint call. The combo-box listener later reads it
    /// through OptionSelection, so it always refers to the last viewport passed in.
    /// </summary>
    WelvirioObject viewport;
    /// <summary>
    /// OptionSelection returns at once while this is true. INITIALIZE and UpdateOption set it only
    /// for the length of their own programmatic selection changes.
    /// </summary>
    bool suspend = false; // Suspend listening to SelectionChange events.

    /// <summary>
    /// Returns a fresh handler with no viewport, so it holds none of this instance's state.
    /// </summary>
    public WelvirioHandler Clone()
    {
      return new WelvirioNOptionHandler();
    }

    public void EntryPoint( WelvirioCallEvent call_event )
    {
      viewport = call_event.welvirio_object;
      WelvirioObject option_menu, option_hierarchy;

      switch( call_event.type )
      {
        case WelvirioCE.ADD_HANDLER:
          // Every cast to WelvirioViewport below relies on this type check.
          if( viewport.obj_type != WelvirioObj.VIEWPORT )
          {
            Global.ErrorHandler( "Invalid viewport of the handler.", WelvirioG.NONFATAL, null );
            return;
          }

          // The cast chain assumes the viewport's screen is a WelvirioScreen; a non-combo widget
          // would break the ComboBox cast used to register the listener below.
          if( ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget_type != AWT.AWT_TYPE_COMBO_BOX )
          {
            Global.ErrorHandler( "Invalid widget type for WelvirioNOption handler.", WelvirioG.FATAL, null );
            return;
          }

          // Clears any suspension left over from earlier use of this handler instance.
          suspend = false;

          WelvirioObject item_list = Resource.obGetTypedResource( viewport, "InitItemList", WelvirioObj.DYN_ARRAY_OBJECT, WelvirioG.STRING_VALUE, false, true );
          //item_list may be null

          option_hierarchy = IH.CreateMessage( viewport );
          ((WelvirioViewport)viewport).hdata = option_hierarchy;

          // Records the option format and the name of the owning viewport in the new hierarchy.
          Resource.obSetTypedResourceGen( option_hierarchy, IH.FORMAT_RNAME, WelvirioG.STRING_VALUE, IH.OPTION_FORMAT, false, false );
          Resource.obSetTypedResourceGen( option_hierarchy, IH.ORIGIN_RNAME, WelvirioG.STRING_VALUE,
                                          viewport.name, false, false );

          if( item_list != null )
            ((WelvirioContainer)option_hierarchy).Add( item_list, 0, 0, null, null );

          WelvirioObject initial_index = Resource.obGetTypedResource( viewport, IH.INIT_SELECTED_INDEX_RNAME, 
                                                                 WelvirioObj.DATA_VALUE, WelvirioG.DOUBLE_VALUE, false, true );
          //initial may be null
          if( initial_index != null )
            ((WelvirioContainer)option_hierarchy).Add( initial_index, 0, 0, null, null );

          WelvirioObject selected_index = Resource.obGetTypedResource( viewport, IH.SELECTED_INDEX_RNAME, WelvirioObj.DATA_VALUE, WelvirioG.DOUBLE_VALUE, false, true );
          // When the viewport has no SelectedIndex resource, a standalone data value is created so
          // that the hard link below still has a target.
          if( selected_index == null )
          {
            selected_index = new WelvirioDDataValue( (WelvirioObject)null );
            selected_index.name = IH.SELECTED_INDEX_RNAME;
          }

          // SelectOptionItem and UpdateOption later look up SELECTED_INDEX_RNAME in
          // option_hierarchy and cast the result to WelvirioDDataValue, so this link must resolve
          // to selected_index.
          WelvirioObject index_ref = Ref.obCreateHardLink( selected_index, IH.SELECTED_INDEX_RNAME, null );
          ((WelvirioContainer)option_hierarchy).Add( index_ref, 0, 0, null, null );

          // Starts the selection at the initial index when one exists, or at 0.0 otherwise.
          // msChange then announces the new value.
          if( initial_index != null )
            ((WelvirioDDataValue)selected_index).value = ((WelvirioDDataValue)initial_index).value;
          else
            ((WelvirioDDataValue)selected_index).value = 0.0;

          Message.msChange( selected_index );

          WelvirioObject selected_item = Resource.obGetTypedResource( viewport, IH.SELECTED_ITEM_RNAME, WelvirioObj.DATA_VALUE, WelvirioG.STRING_VALUE, false, true );
          // A newly created item value starts as null. An existing one is blanked to "" and
          // announced, since UpdateOption sets the real item right after.
          if( selected_item == null )
          {
            selected_item = new WelvirioSDataValue( (String)null );
            selected_item.name = IH.SELECTED_ITEM_RNAME;
          }
          else
          {
            ((WelvirioSDataValue)selected_item).value = "";
            Message.msChange( selected_item );
          }

          WelvirioObject item_ref = Ref.obCreateHardLink( selected_item, IH.SELECTED_ITEM_RNAME, null );
          ((WelvirioContainer)option_hierarchy).Add( item_ref, 0, 0, null, null );

          // The internal item list starts empty and typed STRING. CreateOptionMenu fills it with
          // the same strings, in the same order, that it adds to the widget.
          WelvirioObject all_items = new WelvirioDynArray( WelvirioContainerType.STRING, 0, 0 );
          all_items.name = IH.ITEM_LIST_RNAME;
          ((WelvirioContainer)option_hierarchy).Add( all_items, 0, 0, null, null );

          // Register an event listener; our event handler will be invoked
          // when the combo box selection has been committed.

          ((ComboBox)((WelvirioScreen)((WelvirioViewport)viewport).screen).widget).SelectionChangeCommitted +=
              new EventHandler( this.SelectionChangeCommittedCS );

          // item_list is never the empty all_items here, so all_items is flushed and refilled.
          // Example: initial index 2 with three items selects the third item. With a null
          // item_list the selection becomes NO_SELECTION and "".
          UpdateOption( viewport, item_list );

          break; // case ADD_HANDLER

        // Later events find a null hdata. INITIALIZE and UPDATE_MESSAGE then do nothing, and
        // MESSAGE reports an error.
        case WelvirioCE.RESET_HANDLER:
          ((WelvirioViewport)viewport).hdata = null;
          break;

        case WelvirioCE.INITIALIZE:
          option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;
          
          // Check if the handler has been properly set up. It won't be, if the option menu was 
          // created as a non-new-style drawable of the 2D Chart and the option handler was not specified.
          if( option_hierarchy == null )
            break;        

          // Suspends OptionSelection so that no Select message is sent while the stored index is
          // applied.
          suspend = true;
          // SELECT mode ignores the position argument and re-applies the index held in
          // SelectedIndex.
          SelectOptionItem( viewport, IH.SELECT, 0, true );
          suspend = false;

          break; // INITIALIZE

        case WelvirioCE.RESET_ANIMATION:
          ((WelvirioViewport)viewport).handler.reset_initialize = false;

          break; // RESET_ANIMATION

        case WelvirioCE.UPDATE_MESSAGE:
          option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;

          // Check if the handler has been properly set up. It won't be, if the menu, as a drawable
          // of the 2D Chart, did not have the handler specified.
         if( option_hierarchy == null )
            break;        

          WelvirioObject message = call_event.message;
          // Standard actions are handled locally. Any other action is forwarded to the parent.
          String action = (String)Resource.obGetTypedResourceGen( message, IH.ACTION_RNAME, WelvirioG.STRING_VALUE, true, false, false );

          if( !IH.ProcessStandardActions( action, viewport, option_hierarchy ) )
            IH.SendParentMessage( viewport, message );

          break; // UPDATE_MESSAGE

        case WelvirioCE.MESSAGE:

          // Check if the handler has been properly set up. It won't be, if the option menu was 
          // created as a non-new-style drawable of the 2D Chart and the option handler was not specified.
          option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;

          if( option_hierarchy == null )
          {
            Global.ErrorHandler( "Can't handle message: setup hierarchy first.", WelvirioG.FATAL, null );
            return;
          }

          String message_name = call_event.message_name;
          WelvirioObject inner_item_list;

          // Every branch reads lists from option_hierarchy. call_event.used stays false for
          // unknown names and for branches that find no internal list.
          if( message_name.Equals( "SetInitItemList" ) )
          {
            // Reads back the initial list stored under INIT_ITEM_LIST_RNAME and rebuilds the
            // widget from it.
            item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.INIT_ITEM_LIST_RNAME,
                                                                   WelvirioG.OBJECT_VALUE, true, false, false );
            call_event.used = UpdateOption( viewport, item_list );
          }
          else if( message_name.Equals( "SetItemList" ) )
          {
            // data1 is taken as the new item list. used reports whether UpdateOption succeeded.
            item_list = (WelvirioObject)call_event.data1;
            call_event.used = UpdateOption( viewport, item_list );
          }
          else if( message_name.Equals( "GetItemList" ) )
          {
            inner_item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy,
                                                                         IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );

            if( inner_item_list != null )
            {
              // Returns the internal list object itself, so the caller's AddItem or DeleteItem
              // edits act on the same object.
              call_event.rval = inner_item_list;
              call_event.used = true;
            }
          }
          else if( message_name.Equals( "UpdateItemList" ) )
          {
            // Passing the internal list as the new list makes UpdateOption skip flushing it. The
            // widget is then rebuilt from the list's current contents, which lets AddItem and
            // DeleteItem changes show up.
            inner_item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy,
                                                                         IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );
            call_event.used = UpdateOption( viewport, inner_item_list );
          }
          else if( message_name.Equals( "AddItem" ) )
          {
            inner_item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy,
                                                                         IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );
            if( inner_item_list == null )
              break;

            ((WelvirioContainer)inner_item_list).Add( call_event.data1, call_event.data2 == null ? 0 : ( (WelvirioInteger)call_event.data2 ).ivalue, 0, null, null );

            // Only the internal list changes here; the widget keeps its old items until
            // UpdateItemList runs. A null data2 passes position 0 to Add.
            call_event.used = true;
          }
          else if( message_name.Equals( "DeleteItem" ) )
          {
            inner_item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, 
                                                                         IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );
            if( inner_item_list == null )
              break;

            ((WelvirioContainer)inner_item_list ).Delete( call_event.data1 == null ? 0 : ((WelvirioInteger)call_event.data1).ivalue, 0, null, false, null, null );

            // As with AddItem, the widget is left untouched. A null data1 passes 0 as the position
            // to Delete.
            call_event.used = true;
          }
          else if( message_name.Equals( "GetItemCount" ) )
          {
            inner_item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );
            if( inner_item_list == null )
              break;

            // The count is returned as a cached WelvirioInteger object rather than a plain int.
            call_event.rval = Util.NewIntegerValue( ((WelvirioDynArray)inner_item_list).size );
            call_event.used = true;
          }

          break; // MESSAGE
      }
    }

    //Event when the combo box selection is changed by the end user.
    internal void SelectionChangeCommittedCS(Object source, EventArgs e)
    {
      // Forwards the widget's commit event to OptionSelection.
      OptionSelection();
    }

    /// <summary>
    /// Returns true once the widget is rebuilt and the selection is settled. It returns false, with
    /// an error, when the hierarchy or any of its resources cannot be found.
    /// </summary>
    bool UpdateOption( WelvirioObject viewport, WelvirioObject new_item_list )
    {
      WelvirioObject option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;
      if( option_hierarchy == null )
      {
        Global.ErrorHandler( "Unset option handler.", WelvirioG.FATAL, null );
        return false;
      }

      WelvirioObject stored_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );

      if( stored_list != null )
      {
        // When the new list is the internal list itself, it must not be flushed before it is read,
        // so it is treated as having no stored copy.
        if( stored_list == new_item_list )
          stored_list = null;

        WelvirioObject selected_index_obj = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.SELECTED_INDEX_RNAME,
                                                                                  WelvirioG.OBJECT_VALUE, true, false, false );
        WelvirioObject selected_item_obj = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.SELECTED_ITEM_RNAME,
                                                                                 WelvirioG.OBJECT_VALUE, true, false, false );

        if( selected_index_obj != null && selected_item_obj != null )
        {
          suspend = true; //Suspend listening to the state change events

          CreateOptionMenu( viewport, new_item_list, stored_list );

          // On a non-empty list, NO_SELECTION selects the first item. Any other index is
          // re-applied, and an index outside the list is reported and reset to 0 inside
          // SelectOptionItem.
          if( new_item_list != null && ((WelvirioDynArray)new_item_list).size != 0 )
          { //If item list is not empty, initialize selection
            if( ((WelvirioDDataValue)selected_index_obj).value == WelvirioG.NO_SELECTION ) 
              //If selected index is not set, always set selection to the first item.
              SelectOptionItem( viewport, IH.DATA, 0, true );
            else //if index is set, set item based on the index.
              SelectOptionItem( viewport, IH.SELECT, 0, true );
          }
          else //Item list is empty
          {
            ((WelvirioDDataValue)selected_index_obj).value = WelvirioG.NO_SELECTION;
            // An empty list clears both the index and the item and announces each change.
            Message.msChange( selected_index_obj );
            ((WelvirioSDataValue)selected_item_obj).value = "";
            Message.msChange( selected_item_obj );
          }
          suspend = false; //Resume listening to the state change events

          return true;
        }
      }

      // Reached when the internal list or either of the selection resources is missing.
      Global.ErrorHandler( "Reset the handler before running if resource names changed!", WelvirioG.FATAL, null );
      return false;
    }

    internal void OptionSelection()
    {
      // Returns when suspended. It also returns when run_mode is 1 or API edit mode is on while
      // the viewport sits under the main drawing area viewport.
      if( suspend || ( Global.run_mode == 1 || Global.api_edit_mode ) &&
          Hierarchy.obIsChildOf( viewport, Global.main_drawing_area_vp, false ) )
        return;

      WelvirioObject option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;
      if( option_hierarchy == null )
      {
        Global.ErrorHandler( "Unset option handler.", WelvirioG.FATAL, null );
        return;
      }

      // select_widget is false below because the widget already shows this index.
      int widget_state = AWT.GetOptionSelectedIndex( ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget );

      SelectOptionItem( viewport, IH.DATA, widget_state, false );

      // The Select message goes out only after both selection resources have been updated.
      IH.UpdateSendMessage( viewport, option_hierarchy, "Select", null, true );
    }

    /// <summary>
    /// The SELECT mode reads the index from SelectedIndex. Every other mode uses position as the
    /// index.
    /// </summary>
    internal void SelectOptionItem( WelvirioObject viewport, char mode, int position, bool select_widget )
    {
      WelvirioObject option_hierarchy = (WelvirioObject)((WelvirioViewport)viewport).hdata;
      if( option_hierarchy == null )
      {
        Global.ErrorHandler( "Unset option handler.", WelvirioG.FATAL, null );
        return;
      }

      WelvirioObject selected_index_obj = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.SELECTED_INDEX_RNAME,
                                                                                WelvirioG.OBJECT_VALUE, true, false, false );
      WelvirioObject selected_item_obj = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.SELECTED_ITEM_RNAME,
                                                                               WelvirioG.OBJECT_VALUE, true, false, false );
      if( selected_item_obj != null && selected_index_obj != null )
      {
        int index;
        WelvirioObject item_list;

        switch( mode )
        {
          case IH.SELECT:
            // The stored double is truncated, so 2.0 gives index 2.
            index = (int)((WelvirioDDataValue)selected_index_obj).value;
            break;

          default:
            index = position;
            break;
        }

        item_list = (WelvirioObject)Resource.obGetTypedResourceGen( option_hierarchy, IH.ITEM_LIST_RNAME, WelvirioG.OBJECT_VALUE, true, false, false );

        if( item_list != null )
        {
          // Example: a size of 3 and an index of 5 reports an error and then selects item 0. The
          // recursion ends because index 0 is valid once the size is non-zero. With an empty list
          // the resources are left as they are.
          if( index < 0 || index >= ((WelvirioDynArray)item_list).size )
          { 
            if( ((WelvirioDynArray)item_list).size != 0 ) //No need to report an error if the list is empty
            {
             Global.ErrorHandler( "Option index out of range.", WelvirioG.FATAL, null ); 
              SelectOptionItem( viewport, IH.DATA, 0, true );
            }
            return;
          }

          // The internal list is typed STRING, so its elements are read as strings.
          String new_item = (String)((WelvirioDynArray)item_list).array[index];

          // Each value is written and announced only when it differs, which avoids needless change
          // notifications.
          if( ((WelvirioSDataValue)selected_item_obj).value != new_item )
          {
            ((WelvirioSDataValue)selected_item_obj).value = new_item;
            Message.msChange( selected_item_obj );
          }

          if( ((WelvirioDDataValue)selected_index_obj).value != index )
          {
            ((WelvirioDDataValue)selected_index_obj).value = index;
            Message.msChange( selected_index_obj );
          }

          // Moves the widget's shown item only when asked. OptionSelection passes false.
          if( select_widget )
            AWT.SetMotifOptionHistory( ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget, index );

          return;
        }
      }

      Global.ErrorHandler( "Reset the handler before running if resource names changed!", WelvirioG.FATAL, null );
    }

    /// <summary>
    /// Clears the widget and the stored copy, then adds each element of item_list, as a string, to
    /// both. Finally it points the widget at item 0.
    /// </summary>
    internal void CreateOptionMenu( WelvirioObject viewport, WelvirioObject item_list, WelvirioObject stored_list )
    {
      if( ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget_type != AWT.AWT_TYPE_COMBO_BOX )
      {
        Global.ErrorHandler( "Invalid option menu/combo box widget.", WelvirioG.NONFATAL, null );
        return;
      }

      // Empties the stored copy first, so it ends up holding only the new items.
      if( stored_list != null )
        ((WelvirioBasicContainer)stored_list).Flush( 0 ); //Flush stored items list.

      String item;
      int list_size;

      Object widget = ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget;
      AWT.RemoveAllOptionItems( widget ); //remove all items before adding new ones

      if( item_list != null )
        list_size = ((WelvirioDynArray)item_list).size;
      else
        list_size = 0;

      if( list_size == 0 )
        return; //empty list

      // Resets the list's cursor before the loop. A LIST begins at its start element; a dynamic
      // array begins at -1, so the pre-increment reads index 0 first.
      if( item_list.obj_type == WelvirioObj.LIST )
        ((WelvirioList)item_list).current_index = ((WelvirioList)item_list).start;
      else
        ((WelvirioDynArray)item_list).current_index = -1;

      for( int position = 0; position < list_size; position++ )
      {
        Object value = item_list.obj_type == WelvirioObj.LIST ? ((WelvirioList)item_list).lsGetElemSetNext() :
                       ((WelvirioDynArray)item_list).array[++((WelvirioDynArray)item_list).current_index];

        // The element type is read through a WelvirioDynArray cast, so a LIST is assumed to share
        // that type field.
        switch( ((WelvirioDynArray)item_list).type )
        {
          // STRING elements are used as they are.
          case (byte)WelvirioContainerType.STRING:
            item = (String)value;
            break;

          case (byte)WelvirioContainerType.OBJECT:
            // OBJECT elements must be STRING-typed DATA_VALUE or DATA_POINT objects. Example: two
            // strings followed by a double leave two items in the widget and the stored copy, and
            // item 0 is never selected.
            if( ((WelvirioObject)value).obj_type != WelvirioObj.DATA_VALUE && ((WelvirioObject)value).obj_type != WelvirioObj.DATA_POINT ||
                ( value is WelvirioDataPoint ? ((WelvirioDataPoint)value).type : ((WelvirioDataValue)value).type ) != WelvirioG.STRING_VALUE )
            {
              Global.ErrorHandler( "Invalid option menu list element type.", WelvirioG.FATAL, null ); 
              return;
            }

            // A DATA_POINT holds its string in data_obj; a plain string DATA_VALUE holds it
            // directly.
            item = value is WelvirioDataPoint ? ((WelvirioSDataValue)((WelvirioDataPoint)value).data_obj).value :
                   ((WelvirioSDataValue)value).value;
            break;

          default:
            // Any other container type stops before the first item is added, which leaves the
            // widget empty.
            Global.ErrorHandler( "Invalid option menu list element type.", WelvirioG.FATAL, null ); 
            return;
        }

        // The stored copy keeps the widget's order, so index i in SelectOptionItem names the same
        // string the widget shows at i.
        if( stored_list != null ) //Store list item
          ((WelvirioContainer)stored_list).Add( item, 0, 0, null, null );

        AWT.AddOptionItem( widget, item );
      }

      // UpdateOption afterwards moves the widget to the actual selection through SelectOptionItem.
      AWT.SetMotifOptionHistory( widget, 0 );
    }
  }
}
