/*
 * Holds an ordered list of groupings and moves it to and from an XML file with XmlSerializer. The
 * serializer writes the public Groupings property and, through each grouping, its nested sets;
 * Count has no setter and is not written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TelmeTro
{
  [Serializable()]
  public class GroupingSet
  {
    public List<Grouping> Groupings
    {
      get { return _groupings; }
      set { _groupings = value; }
    }

    /// <summary>
    /// Count and Add use the backing list directly, so they throw once Groupings has been set to
    /// null.
    /// </summary>
    public int Count
    {
      get { return _groupings.Count; }
    }

    public void Add(Grouping grouping)
    {
      _groupings.Add(grouping);
    }

    /// <summary>
    /// When overwrite is set, any existing file is deleted first so FileMode.CreateNew can succeed; the folder is created
    /// when missing. Errors are handled, not rethrown.
    /// </summary>
    public void Save(string path, bool overwrite)
    {
      Stream streamOut = null;
      try
      {
        DirectoryInfo targetFolder = Directory.GetParent(path);
        if (!(targetFolder.Exists))
        {
          Directory.CreateDirectory(targetFolder.FullName);
        }
        if (overwrite && File.Exists(path))
        {
          File.Delete(path);
        }


        XmlSerializer xSerializer = new XmlSerializer(this.GetType());
        // CreateNew throws if the file exists, so with overwrite false an existing file is left
        // untouched and the error goes to ErrorHandling.
        streamOut = new FileStream(path, FileMode.CreateNew);
        xSerializer.Serialize(streamOut, this);
      }
      catch (Exception x)
      {
        ErrorHandling.HandleException(x, "Error trying to save the Grouping information.", false);
      }
      finally
      {
        if (streamOut != null)
        {
          streamOut.Close();
        }
      }

    }

    /// <summary>
    /// Returns an empty set when the file is missing, the deserialized set on success, and null
    /// after an error has been passed to ErrorHandling, so callers must handle all three outcomes.
    /// </summary>
    public static GroupingSet Load(string groupingDefinitionFilePath)
    {
      GroupingSet groupings = new GroupingSet();

      if (File.Exists(groupingDefinitionFilePath))
      {
        Stream streamIn = null;
        try
        {
          XmlSerializer xSerializer = new XmlSerializer(groupings.GetType());
          streamIn = new FileStream(groupingDefinitionFilePath, FileMode.Open);
          groupings = (GroupingSet)xSerializer.Deserialize(streamIn);
        }
        catch (Exception x)
        {
          ErrorHandling.HandleException(x, Utils.StringFormat(TelmeTro.ErrMsg_LoadingGroupingInfo, x.Message), true);
          groupings = null;
        }
        finally
        {
          if (streamIn != null)
            streamIn.Close();
        }
      }

      return groupings;
    }


    /// <summary>
    /// Initialized here so a new or deserialized set starts with an empty list instead of null.
    /// </summary>
    private List<Grouping> _groupings = new List<Grouping>();

  }
}
