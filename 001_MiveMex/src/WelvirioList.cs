#pragma warning disable 1591

namespace MiveMex
{
using System;
using System.Diagnostics;

/// <summary>
/// Doubly linked list framed by two dummy nodes, start and end, which never hold data. An empty
/// list has start.next == end. current_index is a cursor that Add, Delete, Find and FindBy move, so
/// each call's result depends on where the previous one left it.
/// </summary>
public class WelvirioList : WelvirioDrawable, WelvirioInterface, WelvirioContainer, WelvirioBasicContainer
{
// Element types of the list.
private const byte OBJECT_ELEM = 1;
private const byte CONTAINER_ELEM = 6;

// Dynamic state of the list.
private const int STATIC_LIST = 0;
private const int DYNAMIC_LIST = 3;

// Object types.
private const int DATA_VALUE = 2;
private const int DATA_POINT = 3;
private const int LIST_TYPE = 10;
private const int CURVE_BAR = 13;

private const int LIST_NODE_CACHE = 15;
private const int INACTIVE_VIEW_CLONE = 4;
private const int SPEC_ATTRIBUTE = 66;

// Error handler message types.
private const int ERROR = 0;
private const int WARNING = 3;

// Positions for Add and Delete.
private const int INDIRECT_END_FIRST = 0;
private const int END_BEFORE = 1;
private const int INDIRECT_START_AFTER = 2;
private const int CURRENT_POSITION = 3;
private const int DIRECT_INDEX_AFTER = 4;

// Position modifiers for Add and Delete.
private const int CURRENT_POINT = 0;
private const int BEFORE = 1;
private const int AFTER = 2;

// Start positions for Find and FindBy.
private const int START = 0;
private const int END = 1;
private const int FIRST = 2;
private const int CURRENT = 3;
private const int DIRECT_INDEX_START = 4;

// Search directions.
private const int FORWARD = 0;
private const int DOWN = 1;
private const int UP = 2;

// Search attributes.
private const int ATT_ELEM = 0;
private const int ATT_OBJECT = 1;
private const int ATT_SOURCE_VALUE = 2;
private const int ATT_INTERNAL_NAME = 3;
private const int ATT_STRING = 4;
private const int ATT_TAG_NAME = 6;
private const int ATT_TAG_SOURCE = 7;
private const int ATT_ALARM = 8;

private const int TAG_VALUE = 1;

// Sort types.
private const int SORT_ATT_SOURCE_VALUE = 2;
private const int SORT_ATT_STRING = 4;
private const int SORT_ATT_NUM = 5;
private const int SORT_ATT_TAG_NAME = 6;
private const int SORT_ATT_TAG_VALUE = 7;
private const int SORT_ATT_ALARM_VALUE = 8;
private const int SORT_ATT_USER = 9;

// Filter types.
private const int FIND_SOURCE_STATE = 2;
private const int FIND_STRING = 4;
private const int FIND_TAG_STRING = 6;
private const int FIND_TAG_VALUE = 7;
private const int FIND_ALARM_STATE = 8;

// ZSort.
private const int PICK_MODE = 4;
private const int ZSORT_IN_FRONT = -1;
private const int ZSORT_BEHIND = 1;
private const int NOT_ZSORTABLE_ONLY = 0;
private const int ALL_ELEMENTS = 1;

// Messages.
private const int DISPLAY = 5;
private const int DRAW = 6;
private const int EDIT = 7;
private const int CONTAINER_TRAVERSE = 21;
private const int GET_PARENT = 22;
private const int GET_DOUBLE_ATT = 23;
private const int CLIP = 24;
private const int UNCLIP = 25;
private const int ATTACH = 26;
private const int PLAIN_MODE = 29;
private const int PRINT = 30;
private const int GET_TAG_SOURCES = 31;
private const int RESET_ALARMS = 32;
private const int TRAVERSE = 33;
private const int TRAVERSE_REV = 34;
private const int TRAVERSE_CHILD1 = 35;
private const int SAVE = 36;
private const int UPDATE = 38;
private const int RESET = 39;
private const int RESET_COLORS = 40;
private const int PICK = 41;

// start and end are dummy nodes enclosing the elements.
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioList sorted=null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioListNode sorted_start=null, sorted_end=null;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte type;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool not_saveable;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal int size;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioListNode current_index, start, end;

// type - List element type: AV,CONTAINER or OBJECT. 
// Container type is for lists of containers, used for selection,etc.
public WelvirioList(WelvirioContainerType type_p)
{
  // An animator list is stored as an object list and then treated as WELVIRIO_OBJECT, so it
  // becomes a dynamic list below. A plain container list also holds objects but stays static.
  switch(type_p)
  {
  case WelvirioContainerType.WELVIRIO_CONTAINER:
    type = OBJECT_ELEM; 
    break;

  case WelvirioContainerType.WELVIRIO_ANIMATOR:
    type = OBJECT_ELEM; 
    type_p = WelvirioContainerType.WELVIRIO_OBJECT;
    break;

  default:
    type = (byte)type_p; 
    break;
  }

  object_type = LIST_TYPE;
  // Both dummy nodes come from the shared node cache. They link straight to each other, so the new
  // list starts empty with the cursor on start.
  start = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  end = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  start.next = end;
  end.prev = start;
  current_index = start;
  not_saveable = false;
  if(type_p == WelvirioContainerType.WELVIRIO_OBJECT)
  {
    obj_flags = DYNAMIC_LIST;
  }
  else 
  {
    obj_flags = STATIC_LIST;
  }

  /* Intialize this object's control points. */
  obCreate();
}

// class copy constructor.
// msg - is the WelvirioObject message describing clone operation.
private WelvirioList(WelvirioList object_cs, WelvirioMessage msg)
{ 
  WelvirioListNode local_index;

  object_type = LIST_TYPE;

  // An inactive view clone of an object list always becomes static, whatever the source list was.
  // Every other clone keeps the source's dynamic state.
  if(object_cs.type == OBJECT_ELEM && 
     ((WelvirioCloneMessage)msg).clone_type == INACTIVE_VIEW_CLONE)
    obj_flags = STATIC_LIST;
  else 
    obj_flags = object_cs.obj_flags;
  type = object_cs.type;

  start = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  end = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  start.next = end;
  end.prev = start;
  current_index = start;

  not_saveable = object_cs.not_saveable;
  // A list marked not_saveable is cloned empty. Only its flag is copied.
  if(!object_cs.not_saveable)
  for(local_index = object_cs.start.next; 
      local_index != object_cs.end; 
      local_index = local_index.next)
  {
    object elem = local_index.data;
    // For an inactive view clone, the clone holds the same element references as the source. Every
    // other kind of clone copies each element first.
    if(((WelvirioCloneMessage)msg).clone_type != INACTIVE_VIEW_CLONE)
    {
      elem = WelvirioDynArray.CloneGroupElement(elem, object_cs.type, msg);
    }
    Add(elem, INDIRECT_END_FIRST, CURRENT_POINT, null, null);
  }

  // Add leaves the cursor on the last appended node, so it is reset to start. The next
  // lsGetElemSetNext then returns the first element.
  current_index = start;
}

[DebuggerHidden]
internal object lsGetElemSetNext()
{
  current_index = current_index.next;
  return current_index.data;
}

[DebuggerHidden]
internal object lsGetElemSetPrev()
{
  current_index = current_index.prev;
  return current_index.data;
}

public WelvirioObject Clone(WelvirioMessage msg)
{
  return new WelvirioList(this, msg);
}

[DebuggerHidden]
internal WelvirioList(WelvirioMessage msg)
{ 
  object elem = null;
  int i, size = 0;
  WelvirioStream s = ((WelvirioSLMessage)msg).stream;

  object_type = LIST_TYPE;

  // The same constructor serves saving and loading, depending on the stream's direction. Every
  // read and write below must stay in this same order for the two to agree.
  if(s.open_mode == SAVE) s.WriteByte(type);
  else type = s.ReadByte();

  switch(type)
  {
  case OBJECT_ELEM:
    obj_flags = DYNAMIC_LIST; break;

  // A stored CONTAINER_ELEM marks a static object list (see lsReadWrite). It becomes an object
  // list again here, with its static state restored.
  case CONTAINER_ELEM:
    type = OBJECT_ELEM; 
    obj_flags = STATIC_LIST; break;

  default: obj_flags = STATIC_LIST; break;
  }

  start = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  end = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  start.next = end;
  end.prev = start;
  current_index = start;

  if(s.open_mode == SAVE)  s.WriteInt(size);
  else size = s.ReadInt();

  for(i=0; i < size; i++)
  {
    if(s.open_mode == SAVE)  s.WriteTyped(elem, type);
    else 
    {
      elem = s.ReadTyped((byte)type);
    }
    this.Add(elem, INDIRECT_END_FIRST, CURRENT_POINT, null, null);
  }
}

private int lsReadWrite(WelvirioMessage msg)
{
  object elem;
  int i, size=0;
  byte btype;
  WelvirioStream s = ((WelvirioSLMessage)msg).stream;

  // A static object list writes CONTAINER_ELEM in place of its real type. On load, the list
  // constructor uses this marker to tell static object lists from dynamic ones.
  if(msg.type == SAVE && type == OBJECT_ELEM && obj_flags == STATIC_LIST)
  { 
    btype = CONTAINER_ELEM; 

    if(s.open_mode == SAVE) s.WriteByte(btype);
    else btype = s.ReadByte();
  }
  else 
  {
    if(s.open_mode == SAVE) s.WriteByte(type);
    else type = s.ReadByte();
  }

  // A not_saveable list writes a count of zero and none of its elements. On load it comes back
  // empty.
  if(not_saveable && msg.type == SAVE)
  {
    if(s.open_mode == SAVE) s.WriteInt(size);
    else size = s.ReadInt();
  }
  else
  {
    if(s.open_mode == SAVE) s.WriteInt(this.size);
    else this.size = s.ReadInt();

    // Elements are visited through the cursor, so the cursor ends on the last element written.
    current_index = start;
    for(i=0; i < this.size; i++)
    {
      elem = lsGetElemSetNext();
      if(s.open_mode == SAVE) s.WriteTyped(elem, type);
      else 
      {
        elem = s.ReadTyped((byte)type);
      }
    }
  }

  return 0;
}

// 'add_object' - element to add;
// 'position' - insert at the end, at the start, at the CURRENT element
// position or at the specified direct index. 'modifier' - for the CURRENT
// and direct index positions, AFTER inserts after the element, otherwise
// the new element is inserted before it.
public bool Add(object add_object, int position, int modifier, object index, object info)
{
  WelvirioListNode local_index=null, new_node;

  switch(position)
  {
  case INDIRECT_END_FIRST:
  case END_BEFORE:
    local_index = end; break;
  case INDIRECT_START_AFTER:
    local_index = start.next; break;
  case CURRENT_POSITION:
    local_index = current_index; break;
  case DIRECT_INDEX_AFTER:
    // For DIRECT_INDEX_AFTER, 'index' must be a node of this list, typically one returned through
    // the cursor. A null index is rejected.
    if((local_index = (WelvirioListNode)index) == null)
    {
      WelvirioGlobal.ErrorHandler("Not a valid direct list index in ADD.", ERROR, null);
      return false;
    }
    break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }

  switch(position)
  {
  case CURRENT_POSITION:
  case DIRECT_INDEX_AFTER:
  switch(modifier)
  {
  case CURRENT_POINT:
  case BEFORE:
    break;
  // AFTER is applied by moving one node right and then inserting before that node, which has the
  // same effect.
  case AFTER:
    local_index = local_index.next; break;
  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }
  break;
  }

  new_node = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);
  new_node.data = add_object;
  new_node.info = info;

  // The order matters: local_index.prev is read twice before it is finally overwritten with the
  // new node.
  local_index.prev.next = new_node;
  new_node.next = local_index;
  new_node.prev = local_index.prev;
  local_index.prev = new_node;

  current_index = new_node;
  size ++;
  return true;
}

// position, modifier - same as in Add function.
// if 'replace' is true - replace the element, instead of deleteing it.
// 'replace_object' - specify if replacing with a different object.
// 'index' specifies the index for direct index position.
public bool Delete(int position, int modifier, object index, 
                   bool Replace, object replace_object, object info)
{
  WelvirioListNode local_index=null;

  switch(position)
  {
  case INDIRECT_END_FIRST:
  case END_BEFORE:
    local_index = end.prev; break;
  case INDIRECT_START_AFTER:
    local_index = start.next; break;
  case CURRENT_POSITION:
    local_index = current_index; break;
  case DIRECT_INDEX_AFTER:
    if((local_index = (WelvirioListNode)index) == null)
    {
      WelvirioGlobal.ErrorHandler("Not a valid direct list index in DEL/REPL.", ERROR, null);
      return false;
    }
  break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }


  if(!Replace)
  {
    size --;
    local_index.prev.next = local_index.next;
    local_index.next.prev = local_index.prev;

    switch(modifier)
    {
    case CURRENT_POINT:
    case AFTER:
      current_index = local_index.next;
      break;
  
    case BEFORE:
      current_index = local_index.prev;
      break;

    default:
      WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
      break;
    }
    // The unlinked node goes back to the node cache. Keep no reference to it after this call.
    if(local_index!=null) 
    {
      WelvirioUtil.FreeCacheObject(local_index, LIST_NODE_CACHE);
      local_index = null;
    }
  }
  else 
  {
    local_index.data = replace_object;
    local_index.info = info;
    switch(modifier)
    {
    case CURRENT_POINT:
    case AFTER:
      current_index = local_index.next;
      break;
  
    case BEFORE:
      current_index = local_index.prev;
      break;

    default:
      WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
      break;
    }
  }
  return true;
}

// Delete and free nodes until the end so that this list
// will have a new_size number of nodes. Add elements if
// needed to enlarge the list. Use this function if you
// don't need to have the delted elements.
public void Flush(int new_size)
{
  object last_elem;
  int i, old_size = size;

  if(old_size == new_size) return;

  if(old_size > new_size) // Delete nodes
  {
    current_index = start.next;
    for(i=0; i < new_size; i++)  current_index = current_index.next;
    for(i=0; i < old_size-new_size; i++)  
      Delete(CURRENT_POSITION, CURRENT_POINT, 
             null, false, null, null);
  }
  else // Add nodes
  {
    if(old_size == 0) last_elem = null;
    else last_elem = end.prev.data;
    for(i=0; i < new_size-old_size; i++)
    {
      object elem = WelvirioDynArray.CloneGroupElement(last_elem, type, null);
      Add(elem, INDIRECT_END_FIRST, CURRENT_POINT, null, null);
    }
  }
}

/// <summary>
/// A START or FIRST start always searches upward, and END always searches downward; the passed
/// direction is ignored for these. A match moves the cursor onto the found node. No match returns
/// null and leaves the cursor where it was.
/// </summary>
public object Find(object find_object, int start_pos, int direction,
                   object index, int att, int search_tag_type)
{
  WelvirioObject obj, tag_obj, alarm_obj;
  WelvirioListNode local_index=null;
  bool found = false;

  switch(start_pos)
  {
  case START:
  case FIRST:
    local_index = start.next; direction = UP; break;

  case END:
    local_index = end.prev; direction = DOWN; break;

  case DIRECT_INDEX_START:
    if((local_index = (WelvirioListNode)index) == null)
    {
      WelvirioGlobal.ErrorHandler("Not a valid list index in FIND.", ERROR, null);
      return null;
    }
  break;

  case CURRENT:
    local_index = current_index; break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }

  switch(start_pos)
  {
  case CURRENT:
  case DIRECT_INDEX_START:
  // A cursor or index on a dummy node has no element to start from. This is reported only when the
  // list is not empty; an empty list just returns null.
  if(local_index == start || local_index == end)
  {
    if(size != 0)
      WelvirioGlobal.ErrorHandler("Not a valid list index in FIND.", ERROR, null);

    return null; 
  }
  break;
  }

  switch(direction)
  {
  case UP:
  case FORWARD:
  switch(att)
  {
  case ATT_ELEM:
  case ATT_OBJECT:
    while(local_index != end) 
    {
      if(local_index.data == find_object) {found = true; break;}
      else local_index = local_index.next;
    }
    break;

  case ATT_SOURCE_VALUE:
    while(local_index != end) 
    {
      string str;
      obj = (WelvirioObject)local_index.data;
      // A data point with a source is matched on that source first. If has_resources is set on the point,
      // the search moves on and never looks at the point's data object.
      if(obj.object_type == DATA_POINT) /* It is a data point */
      {
        if(obj.name != null) /* This point has a source specified */
        {
          if(obj.name == (string)find_object) 
          {found = true; break;}
        }
        if(obj.has_resources)
        {
          local_index = local_index.next;
          continue;
        }
        obj = ((WelvirioDataPoint)obj).data_obj;
      }
      str = obj.name;

// Yes, we compare all of them, not checking for obj type. It 
// can only have a string value if it's a string.
      if(str == (string)find_object)
      {found = true; break;}
      local_index = local_index.next;
    }
    break;

  case ATT_TAG_SOURCE:
  case ATT_TAG_NAME:
    while(local_index != end) 
    {
      tag_obj = null;
      obj = (WelvirioObject)local_index.data;
      if(search_tag_type == TAG_VALUE) /* Search value points tag*/
      {
        if(obj.object_type == DATA_POINT) obj = ((WelvirioDataPoint)obj).data_obj;
        tag_obj = ((WelvirioDataValue)obj).tag_obj; /* may be null */
      }
      else if(obj.object_type == DATA_POINT) /* Data point tag. */
        tag_obj = ((WelvirioDataPoint)obj).tag_obj; /* may be null */

      if(tag_obj != null)
      {
        string str;
        if(att == ATT_TAG_NAME) str = ((WelvirioTag)tag_obj).tag_name;
        else str = ((WelvirioTag)tag_obj).tag_source;

        // A missing tag name or source compares as "", so a search for "" also finds tags with no
        // string set.
        if(str == null) str = "";
// Yes, we compare all of them, not checking for obj type. It 
// can only have a string value if it's a string.
        if(str == (string)find_object)
        {found = true; break;}
      }
      local_index = local_index.next;
    }
    break;

  case ATT_ALARM:
    while(local_index != end) 
    {
      obj = (WelvirioObject)local_index.data;
      alarm_obj = null;
      if(obj.object_type == DATA_POINT) obj = ((WelvirioDataPoint)obj).data_obj;
      alarm_obj = ((WelvirioDataValue)obj).alarm_obj;
      if(alarm_obj != null)
      {
        // The alarm state is the string value held by the data point in the alarm transform's
        // obj1.
        string alarm_state = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_obj).obj1).data_obj).value;
        if(alarm_state == null) alarm_state = "";
        if(alarm_state == (string)find_object)
        {found = true; break;}
      }
      local_index = local_index.next;
    }
    break;

  case ATT_INTERNAL_NAME:
    while(local_index != end) 
    {
      string name = ((WelvirioNameInterface)local_index.data).GetSearchName();
      if(name == (string)find_object)
      {found = true; break;}
      local_index = local_index.next;
    }
    break;

  case ATT_STRING:
    while(local_index != end) 
    {
      string str = (string)local_index.data;
      if(str == (string)find_object)
      {found = true; break;}
      local_index = local_index.next;
    }
    break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }
  break;

  case DOWN:
  switch(att)
  {
  case ATT_ELEM:
  case ATT_OBJECT:
    while(local_index != start) 
    {
      if(local_index.data == find_object) {found = true; break;}
      else local_index = local_index.prev;
    }
    break;

  case ATT_SOURCE_VALUE:
    while(local_index != start) 
    {
      string str;
      obj = (WelvirioObject)local_index.data;
      if(obj.object_type == DATA_POINT) /* It is a data point */
      {
        if(obj.name != null) /* This point has a source specified */
        {
          if(obj.name == (string)find_object) 
          {found = true; break;}
        }
        if(obj.has_resources)
        {
          local_index = local_index.prev;
          continue;
        }
        obj = ((WelvirioDataPoint)obj).data_obj;
      }
      str = obj.name;

// Yes, we compare all of them, not checking for obj type. It 
// can only have a string value if it's a string.
      if(str == (string)find_object)
      {found = true; break;}
      local_index = local_index.prev;
    }
    break;

  case ATT_TAG_SOURCE:
  case ATT_TAG_NAME:
    while(local_index != start) 
    {
      tag_obj = null;
      obj = (WelvirioObject)local_index.data;
      if(search_tag_type == TAG_VALUE) /* Search value points tag*/
      {
        if(obj.object_type == DATA_POINT) obj = ((WelvirioDataPoint)obj).data_obj;
        tag_obj = ((WelvirioDataValue)obj).tag_obj; /* may be null */
      }
      else if(obj.object_type == DATA_POINT) /* Data point tag. */
        tag_obj = ((WelvirioDataPoint)obj).tag_obj; /* may be null */

      if(tag_obj != null) 
      {
        string str;
        if(att == ATT_TAG_NAME) str = ((WelvirioTag)tag_obj).tag_name;
        else str = ((WelvirioTag)tag_obj).tag_source;
        if(str == null) str = "";
// Yes, we compare all of them, not checking for obj type. It 
// can only have a string value if it's a string.
        if(str == (string)find_object)
        {found = true; break;}
      }
      local_index = local_index.prev;
    }
    break;

  case ATT_ALARM:
    while(local_index != start) 
    {
      obj = (WelvirioObject)local_index.data;
      alarm_obj = null;
      if(obj.object_type == DATA_POINT) obj = ((WelvirioDataPoint)obj).data_obj;
      alarm_obj = ((WelvirioDataValue)obj).alarm_obj;
      if(alarm_obj != null)
      {
        string alarm_state = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_obj).obj1).data_obj).value;
        if(alarm_state == null) alarm_state = "";
        if(alarm_state == (string)find_object)
        {found = true; break;}
      }
      local_index = local_index.prev;
    }
    break;

  case ATT_INTERNAL_NAME:
    while(local_index != start) 
    {
      string name = ((WelvirioNameInterface)local_index.data).GetSearchName();
      if(name == (string)find_object)
      {found = true; break;}
      local_index = local_index.prev;
    }
    break;

  case ATT_STRING:
    while(local_index != start) 
    {
      string str = (string)local_index.data;
      if(str == (string)find_object)
      {found = true; break;}
      local_index = local_index.prev;
    }
    break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }
  break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }

  if(found)
  {
    current_index = local_index;
    return local_index.data;
  }
  return null;
}

public object FindBy(int count, int start, object index)
{
  WelvirioListNode local_index;

  if(index != null) // Find by direct index.
  {
    // A direct index must be a real element node. It is checked against this list's dummies only.
    if((local_index = (WelvirioListNode)index) == null || local_index == this.start || 
       local_index == end)
    {
      WelvirioGlobal.ErrorHandler("Not a valid list index in FIND_BY_INDX.", ERROR, null);
      return null;
    }
    current_index = local_index;
    return local_index.data;
  }

  // Counts are zero-based from either end. The valid range is 0 to size-1, so on an empty list
  // every count is rejected. Example: count 0 with END returns the last element.
  if(count < 0 || count >= size)
  {
    WelvirioGlobal.ErrorHandler("List boundaries violation in FIND_BY_COUNT.", ERROR, null);
    return null; // Violation of indices.
  }

  switch(start)
  {
  case START:
  case FIRST:
    local_index = this.start.next;
    for(; count > 0; count--) local_index = local_index.next;
    break;

  case END:
    local_index = end.prev;
    for(; count > 0; count--) local_index = local_index.prev;
    break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid start point parameter in FIND_BY_COUNT.", ERROR, null);
    return null;
  }

  current_index = local_index;
  return local_index.data;
}

public int GetSizeI()
{
  return size;
}

private int lsTraverseSaved(WelvirioMessage msg)
{
  // A not_saveable list does not forward these messages to its elements.
  if(not_saveable) return 0;
  return lsTraverseElem(msg);
}

private int lsTraverseElem(WelvirioMessage msg)
{
  WelvirioListNode local_index;

  // Only object lists forward messages. Lists of strings or other values ignore them.
  if(type != OBJECT_ELEM) return 0;

  for(local_index = start.next; local_index != end; 
      local_index = local_index.next)
  {
    if(local_index.data != null) 
      ((WelvirioObject)local_index.data).obSendMessage(msg);
  }

  if(size == 0 && msg.type == DRAW && obj_flags > STATIC_LIST)
// Empty dynamic lists/collections keep their control points undetermined.
// Initalize them to something at this last stage. This forces the parents
// to initialize their control points, so they will also contain valid
// control points for selection. This is needed if the list contains
// scrolling item, such as a table.
  {
    // The -1000 corner is only a placeholder so that parents can compute valid control points. It
    // is set only when drawing an empty dynamic list.
    bounds.p1.x = -1000;
    bounds.p1.y = -1000;
    bounds.p1.z = -1000;
    bounds.p2.x = -1000;
    bounds.p2.y = -1000;
    bounds.p2.z = -1000;
  }

  return 0;
}

private int lsTraverseElemUntil(WelvirioMessage msg)
{
  WelvirioListNode local_index, limit;
  int res = 0;

  for(local_index=start.next, limit=end; local_index != limit; 
      local_index = local_index.next)
  {
    if(local_index.data != null) 
    {
      res = ((WelvirioObject)local_index.data).obSendMessage(msg);
      // The first non-zero result stops the walk and is returned.
      if(res != 0) break;
    }
  }

  return res;
}

// 'rval' is taken from msg.
private int lsTraverseElemUntilArg4(WelvirioMessage msg)
{
  WelvirioListNode local_index, limit;

  for(local_index=start.next, limit=end; local_index != limit; 
      local_index=local_index.next)
  {
    if(local_index.data != null) 
    {
      ((WelvirioObject)local_index.data).obSendMessage(msg);
      // Stops at the first element that sets the result object on the message.
      if(((WelvirioFindResMessage)msg).result != null) break;
    }
  }

  return 0;
}

private int lsTraverseElemRev(WelvirioMessage msg)
{
  WelvirioListNode local_index, limit;

  for(local_index=end.prev, limit=start;
      local_index != limit; 
      local_index = local_index.prev)
  {
    if(local_index.data != null) 
      ((WelvirioObject)local_index.data).obSendMessage(msg);
  }

  return 0;
}

private int lsTraverseElemRevUntil(WelvirioMessage msg)
{
  WelvirioListNode local_index, limit;
  int res=0;

  for(local_index=end.prev, limit=start; local_index != limit; 
      local_index = local_index.prev)
  {
    if(local_index.data != null) 
    {
      res = ((WelvirioObject)local_index.data).obSendMessage(msg);
      if(res != 0) break;
    }
  }
  return res;
}

private int lsTraverseElemRevRval(WelvirioMessage msg)
{
  WelvirioListNode local_index, limit;
  int res=0;

  for(local_index=end.prev, limit=start;
      local_index != limit;
      local_index = local_index.prev)
  {
    if(local_index.data != null) 
      res |= ((WelvirioObject)local_index.data).obSendMessage(msg);
  }
  return res;
}

private int lsTraverse(WelvirioMessage msg)
{
  // a099 picks "stop at the first non-zero result", and a100 picks back-to-front order. The inner
  // message client_msg, not msg itself, is what is sent to the elements.
  if(!((WelvirioTraverseMessage)msg).a099)
  {
    if(!((WelvirioTraverseMessage)msg).a100)
      return lsTraverseElem(((WelvirioTraverseMessage)msg).client_msg);
    else 
      return lsTraverseElemRev(((WelvirioTraverseMessage)msg).client_msg);
  }
  else  // until != 0
  {
    if(!((WelvirioTraverseMessage)msg).a100)
      return lsTraverseElemUntil(((WelvirioTraverseMessage)msg).client_msg);
    else 
      return lsTraverseElemRevUntil(((WelvirioTraverseMessage)msg).client_msg);
  }
}

// Sorts with the insertion sort algoritm. Ascending order only.
[DebuggerHidden]
internal void lsSort(int sort_type, bool unique, WelvirioSortInterface func)
{
  WelvirioListNode i, j, start_i, end_i, next_i;
  int ret=0;

  if(size < 2) return;

  start_i = start; end_i = end;
  // Each pass takes i and compares it with the already ordered prefix, from the left. At the first
  // j with i < j, i is spliced in before j and the pass ends. If no j is greater, j reaches i and
  // i stays where it is. i is saved as next_i beforehand because splicing rewires i.next.
  for(i = start_i.next.next; i != end_i; ) // Start at the second element.
  {
    for(j = start_i.next; j != i; j = j.next)
// One element cannot be less then itself (funnny, eh?)
    {
      switch(sort_type)
      {
      case SORT_ATT_STRING:
        // Null strings sort before any non-null string, and two nulls compare equal.
        ret = ((string)i.data == null) ? ((string)j.data == null) ? 0 : -1 :
               ((string)j.data == null) ? 1 : ((string)i.data).CompareTo((string)j.data);
        break;

      case SORT_ATT_NUM:
        int i_int, j_int;
        try // I usually hate try-catch constructs ! :-(  
        {
          // Elements must be integer strings in the invariant culture. Example: "10" sorts after
          // "9". A parse failure makes this pair compare equal, so the element stays where it is.
          i_int = int.Parse((string)i.data, System.Globalization.CultureInfo.InvariantCulture);
          j_int = int.Parse((string)j.data, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch(Exception)
        {
          WelvirioGlobal.ErrorHandler("Invalid string number.", ERROR, null);
          i_int = 0; j_int = 0;
        }
        if (i_int < j_int) ret = -1;
        else if (i_int == j_int) ret = 0;
        else ret = 1;
        break;

      case SORT_ATT_SOURCE_VALUE:
      {
        WelvirioObject i_obj = (WelvirioObject)(i.data);
        WelvirioObject j_obj = (WelvirioObject)(j.data);

// We compare all of them, not checking for obj type. It 
// can only have a string value if it's a string.
        if(i_obj.object_type == DATA_POINT && 
           (i_obj.name == null || !i_obj.has_resources))
          i_obj = ((WelvirioDataPoint)i_obj).data_obj;

        if(j_obj.object_type == DATA_POINT && 
           (j_obj.name == null || !j_obj.has_resources))
          j_obj = ((WelvirioDataPoint)j_obj).data_obj;

         ret = i_obj.name == null ?
              j_obj.name == null ? 0 : -1 :
              j_obj.name == null ? 1 : i_obj.name.CompareTo(j_obj.name);
      }
      break;

      case SORT_ATT_TAG_VALUE:
      case SORT_ATT_TAG_NAME:
      {
        WelvirioObject i_obj = (WelvirioObject)(i.data);
        WelvirioObject j_obj = (WelvirioObject)(j.data);
        WelvirioObject it=null, jt=null;
        string i_str, j_str;

        switch(i_obj.object_type)
        {
        case DATA_POINT: it = ((WelvirioDataPoint)i_obj).tag_obj; break;
        case DATA_VALUE: it = ((WelvirioDataValue)i_obj).tag_obj; break;

        default:
          WelvirioGlobal.ErrorHandler("Invalid tag type.", ERROR, null); 
          it = null;
          break;
        }
        switch(j_obj.object_type)
        {
        case DATA_POINT: jt = ((WelvirioDataPoint)j_obj).tag_obj; break;
        case DATA_VALUE: jt = ((WelvirioDataValue)j_obj).tag_obj; break;
        default:
          WelvirioGlobal.ErrorHandler("Invalid tag type.", ERROR, null); 
          jt = null;
          break;
        }
        // An element with no tag compares equal, so it keeps its place relative to the element it
        // is compared with.
        if(it == null || jt == null) 
        {
          WelvirioGlobal.ErrorHandler("Null tag!", ERROR, null); 
          ret = 0;
        }
        else /* Now sort by tag */
        {
          if(sort_type == SORT_ATT_TAG_NAME)
          {
            i_str = ((WelvirioTag)it).tag_name;
            j_str = ((WelvirioTag)jt).tag_name;
          }
          else
          {
            i_str = ((WelvirioTag)it).tag_source;
            j_str = ((WelvirioTag)jt).tag_source;
          }
          ret = i_str == null ? j_str == null ? 0 : -1 :
               j_str == null ? 1 : i_str.CompareTo(j_str);
        }
      }
      break;

      case SORT_ATT_ALARM_VALUE:
      {
        WelvirioObject i_dv = (WelvirioObject)(i.data);
        WelvirioObject j_dv = (WelvirioObject)(j.data);

        WelvirioObject i_obj = ((WelvirioDataValue)i_dv).alarm_obj;
        WelvirioObject j_obj = ((WelvirioDataValue)j_dv).alarm_obj;
        if(i_obj == null || j_obj == null)
        { 
          WelvirioGlobal.ErrorHandler("Null alarm!", ERROR, null);
          ret = 0;
        }
        else
        {
          string i_str = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)i_obj).obj1).data_obj).value;

          string j_str = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)j_obj).obj1).data_obj).value;
          ret = i_str == null ? j_str == null ? 0 : -1 :
                j_str == null ? 1 : i_str.CompareTo(j_str);
        }
      }
      break;

      case SORT_ATT_USER:
        // The user comparer must return a negative number when its first argument belongs before
        // its second.
        ret = func.compare((WelvirioObject)i.data, (WelvirioObject)j.data);
        break;

      default:
        WelvirioGlobal.ErrorHandler("Invalid sort type.", ERROR, null);
        break;
      }

      if(ret < 0) // wrong order, exch elements
      {
        next_i = i.next; // Save address of i->next_elem.
// Remove i from the list.
        i.prev.next = i.next; // left-> right 
        i.next.prev = i.prev; // left<-right 
// Insert i back into the list so it becomes j's neighbour
        j.prev.next = i;      // left-> i-> right 
        i.next = j;           // i  -> right
        i.prev = j.prev;      // i<-right
        j.prev = i;           // left<-i<-right<-j 
        i = next_i; // Make i point back to the right position.
        break;
      }
      else if(unique && ret == 0)
      {
        // With 'unique', an element equal to any element before it is unlinked and dropped from
        // the count, so the first of the equal elements is the one kept.
        next_i = i.next;
        i.prev.next = i.next;
        i.next.prev = i.prev;
        size --;
        i = next_i;
        break;
      }
    }

// We couln't insert i before j, because j > i, advance to
// the next element
    if(j == i) i = i.next; 
  } //for(i = start_i.next.next; i != end_i; ) 
}

[DebuggerHidden]
internal WelvirioObject lsFilter(string pattern, int type, 
                                   bool exclude, string exclude_tail, bool single_mode)
{
  object elem;
  WelvirioListNode local_index, limit, i;
  bool match = false;

  if(pattern == null || pattern.Length == 0) return null;

//Better handles case with a lot of '*'.
  if(pattern.Equals("*"))
  {
    if(single_mode)
    {
      if(size == 0) return null;
      return (WelvirioObject)start.next.data;
    }
    return this;
  }

  for(local_index=start.next, limit = end; local_index != limit; )
  {
    elem = local_index.data;
    switch(type)
    {
    case FIND_STRING:
      match = WelvirioExp.PatternMatch(pattern, (string)elem, exclude_tail);
      break;
    case FIND_SOURCE_STATE:
    {
      string str;

      WelvirioObject o = (WelvirioObject)elem;
      if(o.object_type == DATA_POINT && (o.name == null || !o.has_resources))
        elem = ((WelvirioDataPoint)elem).data_obj;

      str = ((WelvirioObject)elem).name;
      match = WelvirioExp.PatternMatch(pattern, str, exclude_tail);
      break;
    }
    case FIND_TAG_VALUE:
    case FIND_TAG_STRING:
    {
      WelvirioObject obj;
      string str;

      switch(((WelvirioObject)elem).object_type)
      {
      case DATA_POINT: obj = ((WelvirioDataPoint)elem).tag_obj; break;
      case DATA_VALUE: obj = ((WelvirioDataValue)elem).tag_obj; break;

      default: 
        WelvirioGlobal.ErrorHandler("Invalid tag parent type.", ERROR, null);
        obj = null; break;
      }

      if(obj == null) match = false;
      else
      {
        if(type == FIND_TAG_STRING) str = ((WelvirioTag)obj).tag_name;
        else str = ((WelvirioTag)obj).tag_source;

        match = WelvirioExp.PatternMatch(pattern, str, exclude_tail);
      }
      break;
    }
    case FIND_ALARM_STATE:
    {
      string alarm_state;
      WelvirioObject alarm;

      alarm = ((WelvirioDataValue)elem).alarm_obj;
      if(alarm == null) match = false;
      else
      {
        alarm_state = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm).obj1).data_obj).value;
        match = WelvirioExp.PatternMatch(pattern, alarm_state, exclude_tail);
      }
      break;
    }
    default:
      WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null); 
      break;
    }

    if(exclude) match = !match;

    if(match)
    {
      if(single_mode) return (WelvirioObject)elem;
      else local_index = local_index.next; 
    }
    else // delete the element from the list
    {  
      i = local_index.next;

      local_index.prev.next = local_index.next; 
      local_index.next.prev = local_index.prev; 
      size --;

      local_index = i;
    }
  }
  if(single_mode) return null;

  return this;
}

[DebuggerHidden]
internal bool lsMoveToTop(object elem, int type)
{
  if(size < 2) return false;

  // Find leaves the cursor on the found node. That node is then unlinked and relinked right after
  // start, with the cursor still on it.
  if(Find(elem, START, FORWARD, null, type, 0) == null) return false;

  /* remove found elem from the list and put it at the top of the list */
  current_index.prev.next = current_index.next;  /* left-> right */
  current_index.next.prev = current_index.prev;  /* left<-right */

  start.next.prev = current_index;    /* cur<-left */
  current_index.prev = start;         /* st<-cur<-left */

  current_index.next = start.next;    /* cur-> left */
  start.next = current_index;         /* st->cur-> left */

  return true;
}

  private static WelvirioList stored_foo=null;
  static int error_counter=0;

[DebuggerHidden]
internal static void lsZSort(WelvirioList object_cs, int mode)
{
  WelvirioListNode i, j, start_i, end_i;
  WelvirioListNode temp_i, start_sort, end_sort;
  bool did_something = true;
  int ret=0;
  int max_size;

  // Sorts the list back to front for drawing: the element with the largest z centre comes first.
  // Elements that cannot be z-sorted are set aside and appended after the sorted ones, in their
  // original order.
  if(object_cs.size < 2) return;

  max_size = (int)((WelvirioDDataValue)WelvirioGlobal.MaxNonGLZSortSize).value;

  // Example: a limit of 200 becomes 2000 for pick mode. Lists larger than the limit are left
  // unsorted. The warning is shown at most three times, and only when the configured limit is not
  // negative.
  if(mode == PICK_MODE)
  {
//Maximal size for ZSort in pick list is 10x larger then ZSort limit
    max_size *= 10;
  }

//Limit the size of the sort, to avoid n^3 time sort when we won't support this.
  if(object_cs.size > max_size)
  {
    if(((WelvirioDDataValue)WelvirioGlobal.MaxNonGLZSortSize).value >= 0 && error_counter < 3)
    {
      WelvirioGlobal.ErrorHandler("Maximum ZSort size exceeded for a non-OpenGL driver. Use OpenGL or set $config/WelvirioMaxNonGLZSortSize to override.", WARNING, null);
      error_counter ++;
    }
    return;
  }

  // One static sorted list, with its dummies, is reused by all calls. It must be empty between
  // calls; each splice below takes all of its nodes back out.
  if(sorted == null) /* Intialize the sort list */
  {
    sorted = new WelvirioList(WelvirioContainerType.WELVIRIO_OBJECT);
    sorted_start = sorted.start;
    sorted_end = sorted.end;
  }

  stored_foo = sorted;

  // These temporary dummy nodes hold the elements that cannot be z-sorted. The nodes return to the
  // cache at the end.
  WelvirioListNode start_not_zsortable = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE); 
  WelvirioListNode end_not_zsortable = (WelvirioListNode)WelvirioUtil.GetCacheObject(LIST_NODE_CACHE);

  start_not_zsortable.prev = null;
  start_not_zsortable.next = end_not_zsortable;

  end_not_zsortable.next = null; 
  end_not_zsortable.prev = start_not_zsortable;

  start_i = object_cs.start;
  end_i = object_cs.end;

  TreatNotZSortables(start_i, end_i, start_not_zsortable, end_not_zsortable, NOT_ZSORTABLE_ONLY);

  if(start_i.next != end_i)
  {
//Since the algorithm is very slow, quickly sort first elements by z 
//to put them as close to the right position as possible.
    for(i = start_i.next; i != end_i; )
    {
      WelvirioCube cube_i, cube_j;
      cube_i = ((WelvirioDrawable)i.data).bounds;
      temp_i = i.next;

      for(j = sorted_start.next; j != sorted_end; j = j.next)
      {
        cube_j = ((WelvirioDrawable)j.data).bounds;
        // The z centre is (p1.z + p2.z) / 2. Example: a box from z 0 to 4 has centre 2 and goes in
        // front of a box with centre 1.
        if((cube_i.p1.z + cube_i.p2.z) / 2.0 > (cube_j.p1.z + cube_j.p2.z) / 2.0)
          break;
      }

      i.prev.next = i.next;
      i.next.prev = i.prev;

      j.prev.next = i;
      i.next = j;  // i-> next (on the right side) 
      i.prev = j.prev; 
      j.prev = i;

      i = temp_i;
    }

// start_sort is a dummy node, containing the sorted list, but it is
// not a part of the sorted list - we need to chop it off, otherwise
// we will sort it in, which is not desirable.
    start_sort = sorted_start.next;
    end_sort = sorted_end.prev;
    // Detaches the sorted run from the shared sorted list's dummies, leaving that list empty. The
    // run is then spliced back after the element list's own start node.
    start_sort.prev.next = end_sort.next;
    end_sort.next.prev = start_sort.prev;

// Insert sorted list before the first element
    start_sort.prev = start_i; 
    end_sort.next = start_i.next; 
    start_i.next.prev = end_sort;
    start_i.next = start_sort;
  
// For pick it is enough to sort once. For anything else sort n times
// or until no changes occur, which always happens before n if
// the list is sorted correctly.

    if(mode != PICK_MODE)
    for(int n=0; n < object_cs.size && did_something == true; n++) 
    {
      did_something = false;

      for(i = start_i.next; i != end_i; )
      {
        WelvirioCube cube_i, cube_j;
        cube_i = ((WelvirioDrawable)i.data).bounds;

        temp_i = i.next;

// Find the first sorted elem (from the back) that this elem belongs in front of.
// Also determine an element that it cannot be back of (optimization)
        WelvirioListNode back_elem=null, lowest_elem=null;
        for(j = sorted_start.next; j != sorted_end; j = j.next)
        {
          cube_j = ((WelvirioDrawable)j.data).bounds;
          // The pairwise test runs only when the two bounding boxes overlap on all three axes.
          if(cube_i.p1.x <= cube_j.p2.x && cube_i.p2.x >= cube_j.p1.x &&
             cube_i.p1.y <= cube_j.p2.y && cube_i.p2.y >= cube_j.p1.y &&
             cube_i.p1.z <= cube_j.p2.z && cube_i.p2.z >= cube_j.p1.z)
          {
            ret = WelvirioZSort.ObjectInFrontOfObjectSymm((WelvirioObject)i.data, (WelvirioObject)j.data);

            switch(ret)
            {
            case ZSORT_BEHIND:
              back_elem = j;
              break;
            case ZSORT_IN_FRONT:
              lowest_elem = j;
              break;

            default:
              break;
            }
            // The scan stops at the first element this one belongs in front of. back_elem is the
            // last element seen before that which this one belongs behind.
            if(lowest_elem != null) break;
          }
        }

        if(back_elem != null && lowest_elem != null)
        {
// Clean up the removal area
          for(j = back_elem.next; j != lowest_elem; j = j.next)
          {
            cube_j = ((WelvirioDrawable)j.data).bounds;
            if((cube_i.p1.z + cube_i.p2.z) / 2.0 > (cube_j.p1.z + cube_j.p2.z) / 2.0)
              break;
          }
        }

        // If a place was found before the end of the sorted list, something may have moved, and
        // another pass follows. Passes are limited to size.
        if(j != sorted_end) did_something = true;

// Remove current element from the non-sorted list
        i.prev.next = i.next; 
        i.next.prev = i.prev; 

// Insert current element into the sorted list
        j.prev.next = i;      // left-> i-> right 
        i.next = j;           // i  -> right
        i.prev = j.prev;      // i<-right
        j.prev = i;           // left<-i<-right<-j 

        i = temp_i;
      }
// Everything out of order has been put back at the beginning. Close up the split,
// wrap around. The result is back in non-sorted list.
      start_sort = sorted_start.next;
      end_sort = sorted_end.prev;
      start_sort.prev.next = end_sort.next;
      end_sort.next.prev = start_sort.prev;

      start_sort.prev = start_i; 
      end_sort.next = start_i.next; 
      start_i.next.prev = end_sort;
      start_i.next = start_sort;
    }
  }

// Now add the non-sortable elements at the end.
  TreatNotZSortables(start_not_zsortable, end_not_zsortable, start_i, end_i, ALL_ELEMENTS);

  // Clearing stored_foo marks that no sort is running.
  stored_foo = null; /* Done, don't trace */

  if(start_not_zsortable != null)
  {
    WelvirioUtil.FreeCacheObject(start_not_zsortable, LIST_NODE_CACHE);
    start_not_zsortable = null;
  }
  if(end_not_zsortable != null)
  {
    WelvirioUtil.FreeCacheObject(end_not_zsortable, LIST_NODE_CACHE);
    end_not_zsortable = null;
  }
  return;
}

// position = NOT_ZSORTABLE_ONLY - move the not z-sortable elements
//   of the from list to the end of the to list.
// position = ALL_ELEMENTS - move all elements of the from list
//   to the end of the to list.
[DebuggerHidden]
internal static void TreatNotZSortables(WelvirioListNode start_from, WelvirioListNode end_from,
                        WelvirioListNode start_to, WelvirioListNode end_to, int position)
{
  WelvirioListNode temp;
  switch(position)
  {
  // An element goes to the non-sortable group when a015 is set, when it is a curve bar, or when
  // is_visible is not set.
  case NOT_ZSORTABLE_ONLY: // insert at the end,
    for(temp = start_from.next; temp != end_from; ) 
// Non-sortable objects don't have correct z coord. 
    if(((WelvirioObject)temp.data).a015 || ((WelvirioObject)temp.data).object_type == CURVE_BAR || 
       !((WelvirioObject)temp.data).is_visible)
    { 
      WelvirioListNode foo = temp;

      temp = temp.next;

      foo.prev.next = foo.next;
      foo.next.prev = foo.prev;

      end_to.prev.next = foo; 
      foo.next = end_to;   //-> right 
      foo.prev = end_to.prev; 
      end_to.prev = foo;
    }
    else temp = temp.next;
  break;

  // Each node is relinked onto the end of the 'to' list. The 'from' dummies are not updated.
  case ALL_ELEMENTS: // insert at the end
    for(temp = start_from.next; temp != end_from; ) 
    {
      WelvirioListNode foo = temp;

      temp = temp.next;

      end_to.prev.next = foo; 
      foo.next = end_to;   //-> right 
      foo.prev = end_to.prev; 
      end_to.prev = foo;
    }
  break;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null); 
    break;
  }
}

[DebuggerHidden]
internal void lsMakeCurrFirst()
{
  // The cursor moves to the node after elem before elem is moved to the front, even when elem is
  // already first.
  WelvirioListNode elem = current_index;
  current_index = elem.next;

  if(elem == start.next) return;

  elem.prev.next = elem.next;
  elem.next.prev = elem.prev;

  start.next.prev = elem;
  elem.prev = start;
  elem.next = start.next;
  start.next = elem;

  return;
}

public object GetSpecAttribute(int attr_type)
{
  switch(attr_type)
  {
  case SPEC_ATTRIBUTE:
    return WelvirioUtil.NewDoubleValue(a024);
    default:
      WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }
  return null;
}

public bool SetSpecAttribute(int attr_type, object attr)
{
  switch(attr_type)
  {
  case SPEC_ATTRIBUTE:
    // The double is cut down to a byte, so the fraction is dropped. Example: 3.7 is stored as 3.
    a024 = (byte)((WelvirioDouble)attr).dvalue; 
    return true;

  default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", ERROR, null);
    break;
  }
  return false;
}

  public int SendMessage(WelvirioMessage msg)
  {
    // Messages that are not listed here return 0 and do nothing.
    switch(msg.type)
    {
    case SAVE:
      return lsReadWrite(msg);
    case DISPLAY:
    case DRAW:
    case EDIT:
    case CLIP:
    case UNCLIP:
    case ATTACH:
    case UPDATE:
    case RESET:
    case RESET_COLORS:
    case PICK:
      return lsTraverseElem(msg);
    case PLAIN_MODE:
    case PRINT:
    case GET_TAG_SOURCES:
    case RESET_ALARMS:
      return lsTraverseSaved(msg);
    case TRAVERSE:
    case TRAVERSE_REV:
    case TRAVERSE_CHILD1:
      return lsTraverseElemUntilArg4(msg);
    case GET_PARENT:
      return lsTraverseElemRevUntil(msg);
    case GET_DOUBLE_ATT:
      return lsTraverseElemRevRval(msg);
    case CONTAINER_TRAVERSE:
      return lsTraverse(msg);
    default:
      return 0;
    }
  }
}
}
