/*
 * Keeps an in-memory table of marker profiles, keyed case-insensitively by icon file name, and
 * uses it to add a marker to a topic or take one away. A profile is captured either from a map
 * marker (f_CacheMarker) or from an icon file path (f_CacheFilename), and a lookup that misses
 * also tries the name as rewritten by f_IconNameConversion. Applying a marker first strips
 * whatever marker the topic's stored profile records, then sets the task priority, the completion
 * or an icon. On success it writes the profile into a topic attribute as pipe-separated title and
 * value pairs, which p_RemoveMarkerByStoredProfile later reads back to undo the change.
 */
using Elnerex.MindManager.Interop;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Elnerex.MmAnalyticViewsAddIn
{
    static class MarkerProfileCache
    {
        /// <summary>
        /// One cached marker description; only the fields that match e_MarkerType (and, for icon
        /// markers, e_IconType) are read when the profile is applied or removed.
        /// </summary>
        public struct structMarkerProfile
        {
            public MmMapMarkerGroupType e_MarkerType;
            public MmTaskPriority e_TaskPriority;
            /// <summary>
            /// Holds -1 when the icon name matched no entry in s__PercentIconNames, the same value
            /// p_RemoveMarkerByProfile writes to clear completion.
            /// </summary>
            public int i_PercentComplete;
            public MmIconType e_IconType;
            public MmStockIcon e_StockIcon;
            /// <summary>
            /// Left empty when the signature lookup in f_CacheFilename throws; apply and remove
            /// then skip the custom icon.
            /// </summary>
            public string s_CustomIconSig;
            public string s_FileName;
        }


        const string T_NamespaceUri = "http://elnerex.com/addins/analysisview/storedmarkerprofile";
        const string T_MarkerProfileAttr = "MarkerProfile";
        const string T_Sep = "|";
        const string T_MarkerType = "MarkerType";
        const string T_TaskPriority = "TaskPriority";
        const string T_PercentComplete = "PercentComplete";
        const string T_IconType = "IconType";
        const string T_StockIcon = "StockIcon";
        const string T_CustomIconSig = "CustomIconSig";
        const string T_Filename = "Filename";

        /// <summary>
        /// Grown one slot at a time by f_ExtendMarkerProfileCache and never shrunk, so an index
        /// handed out earlier stays valid; once allocated, its length equals i__MarkerProfiles.
        /// </summary>
        static structMarkerProfile[] v__MarkerProfiles;
        static int i__MarkerProfiles;

        /// <summary>
        /// Flat list of pairs: each even entry is a file name compared case-insensitively, and the
        /// entry after it is the name that replaces it in f_IconNameConversion.
        /// </summary>
        static string[] s_IconNameConversion = {
                                "3-1.jpg", "TaskPriorityIcon-1.jpg",
                                "3-2.jpg", "TaskPriorityIcon-2.jpg",
                                "3-3.jpg", "TaskPriorityIcon-3.jpg",
                                "3-4.jpg", "TaskPriorityIcon-4.jpg",
                                "3-5.jpg", "TaskPriorityIcon-5.jpg",

                                "4-1.jpg", "TaskCompleteIcon-0.jpg",
                                "4-2.jpg", "TaskCompleteIcon-2.jpg",
                                "4-3.jpg", "TaskCompleteIcon-4.jpg",
                                "4-4.jpg", "TaskCompleteIcon-6.jpg",
                                "4-5.jpg", "TaskCompleteIcon-8.jpg",

                                "5-1.jpg", "StockIcon-46.jpg",
                                "5-2.jpg", "StockIcon-64.jpg",
                                "5-3.jpg", "StockIcon-45.jpg",
                                "5-4.jpg", "StockIcon-44.jpg",
                                "5-5.jpg", "StockIcon-54.jpg",
                                "5-6.jpg", "StockIcon-8.jpg",
                                "5-7.jpg", "StockIcon-15.jpg",
                                "5-8.jpg", "StockIcon-49.jpg",

                                "6-1.jpg", "StockIcon-19.jpg",
                                "6-2.jpg", "StockIcon-22.jpg",
                                "6-3.jpg", "StockIcon-21.jpg",
                                "6-4.jpg", "StockIcon-17.jpg",
                                "6-5.jpg", "StockIcon-23.jpg",
                                "6-6.jpg", "StockIcon-18.jpg",
                                "6-7.jpg", "StockIcon-20.jpg",

                                "7-1.jpg", "StockIcon-36.jpg",
                                "7-2.jpg", "StockIcon-66.jpg",
                                "7-3.jpg", "StockIcon-65.jpg",
                                "7-4.jpg", "StockIcon-37.jpg",

                                "8-1.jpg", "StockIcon-2.jpg",
                                "8-2.jpg", "StockIcon-3.jpg",
                                "8-3.jpg", "StockIcon-4.jpg"
                            };

        /// <summary>
        /// Parallel to s__PercentIconNames: the name at index k maps to the percentage at index k,
        /// so "TaskCompleteIcon-3" gives 35.
        /// </summary>
        static int[] i__PercentValues = { 0, 10, 25, 35, 50, 65, 75, 90, 100 };

        static string[] s__PercentIconNames = {
                                "TaskCompleteIcon-0",
                                "TaskCompleteIcon-1",
                                "TaskCompleteIcon-2",
                                "TaskCompleteIcon-3",
                                "TaskCompleteIcon-4",
                                "TaskCompleteIcon-5",
                                "TaskCompleteIcon-6",
                                "TaskCompleteIcon-7",
                                "TaskCompleteIcon-8"
                            };

        /// <summary>
        /// Parallel to s__PriorityIconNames, so "TaskPriorityIcon-4" gives mmTaskPriority4.
        /// </summary>
        static MmTaskPriority[] e__PriorityLevels = {
                                MmTaskPriority.mmTaskPriority1,
                                MmTaskPriority.mmTaskPriority2,
                                MmTaskPriority.mmTaskPriority3,
                                MmTaskPriority.mmTaskPriority4,
                                MmTaskPriority.mmTaskPriority5,
                                MmTaskPriority.mmTaskPriority6,
                                MmTaskPriority.mmTaskPriority7,
                                MmTaskPriority.mmTaskPriority8,
                                MmTaskPriority.mmTaskPriority9
                            };

        static string[] s__PriorityIconNames = {
                                "TaskPriorityIcon-1",
                                "TaskPriorityIcon-2",
                                "TaskPriorityIcon-3",
                                "TaskPriorityIcon-4",
                                "TaskPriorityIcon-5",
                                "TaskPriorityIcon-6",
                                "TaskPriorityIcon-7",
                                "TaskPriorityIcon-8",
                                "TaskPriorityIcon-9"
                            };

        /// <summary>
        /// Records the marker under the given file name, reusing that name's slot if one exists.
        /// Only the marker type, the file name and the fields for this marker kind are overwritten,
        /// so a reused slot keeps stale values in the other fields. Returns the slot index.
        /// </summary>
        internal static int f_CacheMarker(MapMarker m_Marker, string s_FileName)
        {
            var i = f_FindMarkerByFilename(s_FileName);
            // The cache is extended before the ref is taken, because extending replaces the array
            // and a ref into the old array would not update the cache.
            if (i < 0) { i = f_ExtendMarkerProfileCache(); } 
            ref structMarkerProfile v = ref v__MarkerProfiles[i];

            v.e_MarkerType = m_Marker.Type;
            switch (v.e_MarkerType)
            {
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePercentageComplete:
                    // An icon name not in the percent table stores -1.
                    v.i_PercentComplete = f_PercentIconNameToPercent(m_Marker.Icon.Name); 
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePriority:
                    // An icon name not in the priority table stores mmTaskPriorityNone.
                    v.e_TaskPriority = f_PriorityIconNameToPriority(m_Marker.Icon.Name);
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon:
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon:
                    v.e_IconType = m_Marker.Icon.Type;
                    switch (v.e_IconType)
                    {
                        case MmIconType.mmIconTypeStock:
                            v.e_StockIcon = m_Marker.Icon.StockIcon;
                            break;
                        case MmIconType.mmIconTypeCustom:
                            v.s_CustomIconSig = m_Marker.Icon.CustomIconSignature;
                            break;
                    }
                    break;
            }
            v.s_FileName = s_FileName;

            return i;
        }

        /// <summary>
        /// Builds a custom-icon profile straight from an icon file path, for names that have no
        /// cached map marker; returns the slot index.
        /// </summary>
        internal static int f_CacheFilename(string s_Filename)
        {
            var i = f_FindMarkerByFilename(s_Filename);
            if (i < 0) { i = f_ExtendMarkerProfileCache(); } 
            ref structMarkerProfile v = ref v__MarkerProfiles[i];

            v.e_MarkerType = MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon;
            v.s_FileName = s_Filename;
            v.e_IconType = MmIconType.mmIconTypeCustom;
            try
            {
                // If this call throws, the signature is left empty and the profile can neither add
                // nor remove an icon.
                v.s_CustomIconSig = mdlUtil.m_ApplicationObject.Utilities.GetCustomIconSignature(s_Filename);
            }
            catch (Exception ex)
            {
                v.s_CustomIconSig = "";
            }

            return i;
        }

        /// <summary>
        /// Reallocates the array one slot larger, copies the old entries and returns the new slot's
        /// index; with 2 profiles the new array has length 3, 2 is returned and the count becomes
        /// 3.
        /// </summary>
        static int f_ExtendMarkerProfileCache()
        {
            var v = new structMarkerProfile[i__MarkerProfiles + 1];
            // On the first call no array exists yet, so there is nothing to copy.
            if (v__MarkerProfiles != null)
            {
                Array.Copy(v__MarkerProfiles, v, Math.Min(v__MarkerProfiles.Length, v.Length));
            }
            v__MarkerProfiles = v;
            return i__MarkerProfiles++;
        }

        /// <summary>
        /// Takes off the topic the marker described by the file name's profile, caching it from the
        /// file first if it is unknown.
        /// </summary>
        internal static void p_RemoveMarkerByFilename(Topic m_Topic, string s_FileName)
        {
            var i = f_FindMarkerByFilename(s_FileName);

            if (i < 0)
            {
                i = f_CacheFilename(s_FileName);
            }

            // The ref is taken after any caching, so it points into the current array.
            p_RemoveMarkerByProfile(m_Topic, ref v__MarkerProfiles[i]);
        }

        /// <summary>
        /// Clears the marker the profile describes. Priority goes to none and completion to -1,
        /// while icons are removed only if the topic has them.
        /// </summary>
        internal static void p_RemoveMarkerByProfile(Topic m_Topic, ref structMarkerProfile v_MarkerProfile)
        {
            switch (v_MarkerProfile.e_MarkerType)
            {
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePriority:
                    m_Topic.Task.Priority = MmTaskPriority.mmTaskPriorityNone;
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePercentageComplete:
                    m_Topic.Task.Complete = -1;
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon:
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon:
                    switch (v_MarkerProfile.e_IconType)
                    {
                        case MmIconType.mmIconTypeStock:
                            if (m_Topic.AllIcons.get_HasStockIcon(v_MarkerProfile.e_StockIcon))
                            {
                                m_Topic.AllIcons.RemoveStockIcon(v_MarkerProfile.e_StockIcon);
                            }
                            break;
                        case MmIconType.mmIconTypeCustom:
                            // An empty signature is skipped, so a profile whose signature lookup
                            // failed does nothing here.
                            if (v_MarkerProfile.s_CustomIconSig.Length > 0 && m_Topic.AllIcons.get_HasCustomIcon(v_MarkerProfile.s_CustomIconSig))
                            {
                                m_Topic.AllIcons.RemoveCustomIcon(v_MarkerProfile.s_CustomIconSig);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Undoes the marker recorded by the last successful p_ApplyMarkerByProfile on this topic;
        /// does nothing if no attribute is stored or it is empty.
        /// </summary>
        internal static void p_RemoveMarkerByStoredProfile(Topic m_Topic)
        {
            if (m_Topic.get_HasAttributesNamespace(T_NamespaceUri) && m_Topic[T_NamespaceUri].HasAttribute(T_MarkerProfileAttr))
            {
                var s = m_Topic[T_NamespaceUri].GetAttributeValue(T_MarkerProfileAttr);
                if (s.Length > 0)
                {
                    structMarkerProfile v = new structMarkerProfile();

                    if (f_DeserialiseMarkerProfile(s, ref v))
                    {
                        p_RemoveMarkerByProfile(m_Topic, ref v);
                    }
                    // The attribute is deleted even when decoding failed, so a malformed record is
                    // dropped instead of being read again on every later call.
                    m_Topic[T_NamespaceUri].DeleteAttribute(T_MarkerProfileAttr);
                }
            }
        }

        /// <summary>
        /// Applies the marker for a file name, caching a custom-icon profile from the file when
        /// neither the name nor its converted form is in the cache.
        /// </summary>
        internal static void p_ApplyMarkerByFilename(Topic m_Topic, string s_FileName)
        {
            var i = f_FindMarkerByFilename(s_FileName);

            if (i < 0)
            {
                i = f_CacheFilename(s_FileName);
            }

            p_ApplyMarkerByProfile(m_Topic, ref v__MarkerProfiles[i]);
        }

        /// <summary>
        /// Replaces the topic's previously stored marker with this one and records the new profile
        /// only when the change took effect.
        /// </summary>
        internal static void p_ApplyMarkerByProfile(Topic m_Topic, ref structMarkerProfile v_MarkerProfile)
        {
            bool b_Successful = false;

            // Runs before the new marker is set, so the stored marker is removed even when this
            // apply ends up changing nothing; in that case the attribute is gone and no new one is
            // written.
            p_RemoveMarkerByStoredProfile(m_Topic);

            switch (v_MarkerProfile.e_MarkerType)
            {
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePriority:
                    m_Topic.Task.Priority = v_MarkerProfile.e_TaskPriority;
                    b_Successful = true;
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypePercentageComplete:
                    m_Topic.Task.Complete = v_MarkerProfile.i_PercentComplete;
                    b_Successful = true;
                    break;
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon:
                case MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon:
                    switch (v_MarkerProfile.e_IconType)
                    {
                        case MmIconType.mmIconTypeStock:
                            // An icon the topic already carries is not added and not recorded, so
                            // a later stored-profile removal leaves that pre-existing icon in
                            // place.
                            if (!m_Topic.AllIcons.get_HasStockIcon(v_MarkerProfile.e_StockIcon))
                            {
                                m_Topic.AllIcons.AddStockIcon(v_MarkerProfile.e_StockIcon);
                                b_Successful = true;
                            }
                            break;

                        case MmIconType.mmIconTypeCustom:
                            if (v_MarkerProfile.s_CustomIconSig.Length > 0 && !m_Topic.AllIcons.get_HasCustomIcon(v_MarkerProfile.s_CustomIconSig))
                            {
                                m_Topic.AllIcons.AddCustomIconFromMap(v_MarkerProfile.s_CustomIconSig);
                                b_Successful = true;
                            }
                            break;
                    }
                    break;
            }

            // Priority and completion always count as success; icon markers succeed only when an
            // icon was actually added.
            if (b_Successful)
            {
                m_Topic[T_NamespaceUri].SetAttributeValue(T_MarkerProfileAttr, f_SerialiseMarkerProfile(ref v_MarkerProfile));
            }
        }

        /// <summary>
        /// Tries the name as given, then the name as rewritten by the table in f_IconNameConversion
        /// (no document is passed), so "3-2.jpg" can find a profile cached as
        /// "TaskPriorityIcon-2.jpg". Returns -1 if neither form is cached.
        /// </summary>
        static int f_FindMarkerByFilename(string s_Filename)
        {
            int i_Index = f_SearchForFilename(s_Filename);

            if (i_Index == -1)
            {
                i_Index = f_SearchForFilename(f_IconNameConversion(s_Filename));
            }

            return i_Index;
        }

        static int f_SearchForFilename(string s_Filename)
        {
            int i_Index = -1;
            int i;
            // Bounded by the count rather than the array, so with no array yet the loop body never
            // runs and -1 is returned.
            int loopTo = i__MarkerProfiles - 1;

            for(i = 0; i <= loopTo; i++)
            {
                // Case-insensitive, and the first matching slot wins.
                if (string.Compare(s_Filename, v__MarkerProfiles[i].s_FileName, true) == 0)
                {
                    i_Index = i;
                    break;
                }
            }
            return i_Index;
        }

        /// <summary>
        /// Writes all seven fields in a fixed order as title|value pairs, such as
        /// "MarkerType|3|TaskPriority|0|…|Filename|x.jpg", with enums stored as their integer
        /// values.
        /// </summary>
        static string f_SerialiseMarkerProfile(ref structMarkerProfile v_MarkerProfile)
        {
            string s = "";

            p_AppendToSerialisation(ref s, T_MarkerType, ((int)v_MarkerProfile.e_MarkerType).ToString());
            p_AppendToSerialisation(ref s, T_TaskPriority, ((int)v_MarkerProfile.e_TaskPriority).ToString());
            p_AppendToSerialisation(ref s, T_PercentComplete, v_MarkerProfile.i_PercentComplete.ToString());
            p_AppendToSerialisation(ref s, T_IconType, ((int)v_MarkerProfile.e_IconType).ToString());
            p_AppendToSerialisation(ref s, T_StockIcon, ((int)v_MarkerProfile.e_StockIcon).ToString());
            p_AppendToSerialisation(ref s, T_CustomIconSig, v_MarkerProfile.s_CustomIconSig);
            p_AppendToSerialisation(ref s, T_Filename, v_MarkerProfile.s_FileName);

            return s;
        }

        static void p_AppendToSerialisation(ref string s_Serialised, string s_Title, string s_Value)
        {
            // A separator goes between pairs only, so the result neither starts nor ends with one.
            if (s_Serialised.Length > 0)
            {
                s_Serialised = s_Serialised + T_Sep;
            }
            s_Serialised = s_Serialised + s_Title + T_Sep + s_Value;
        }

        /// <summary>
        /// Fills the struct field by field and returns true only if every title is found and every
        /// number converts. Decoding stops at the first missing title, and fields decoded before it
        /// stay written into the caller's struct. A non-numeric value makes Conversions.ToInteger
        /// throw, which is caught and reported as false.
        /// </summary>
        static bool f_DeserialiseMarkerProfile(string s_Serialised, ref structMarkerProfile v_MarkerProfile)
        {
            bool b_Result;
            string[] s_Split;
            string s_Value = "";
            bool b_Decoding = true;

            try
            {
                b_Result = false;
                s_Split = Microsoft.VisualBasic.Strings.Split(s_Serialised, "|");
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_MarkerType, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.e_MarkerType = (MmMapMarkerGroupType)Conversions.ToInteger(s_Value);
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_TaskPriority, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.e_TaskPriority = (MmTaskPriority)Conversions.ToInteger(s_Value);
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_PercentComplete, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.i_PercentComplete = Conversions.ToInteger(s_Value);
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_IconType, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.e_IconType = (MmIconType)Conversions.ToInteger(s_Value);
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_StockIcon, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.e_StockIcon = (MmStockIcon)Conversions.ToInteger(s_Value);
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_CustomIconSig, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.s_CustomIconSig = s_Value;
                }
                if (b_Decoding)
                {
                    b_Decoding = f_FindSerialisedValue(ref s_Split, T_Filename, ref s_Value);
                }
                if (b_Decoding)
                {
                    v_MarkerProfile.s_FileName = s_Value;
                }
                if (b_Decoding)
                {
                    b_Result = true;
                }
            }
            catch (Exception ex)
            {
                b_Result = false;
            }

            return b_Result;
        }

        /// <summary>
        /// Looks only at even positions, where titles sit, and returns the element after the match
        /// as the value. With four elements the last index checked is 2, so an unpaired trailing
        /// element is never taken as a title.
        /// </summary>
        static bool f_FindSerialisedValue(ref string[] s_Split, string s_Title, ref string s_Value)
        {
            bool foundmatch = false;
            int i;
            int loopTo = s_Split.Count() - 2;

            for(i = 0; i <= loopTo; i += 2)
            {
                if (s_Split[i] == s_Title)
                {
                    s_Value = s_Split[i + 1];
                    foundmatch = true;
                    break;
                }
            }

            return foundmatch;
        }

        /// <summary>
        /// Exact, case-sensitive match against the priority icon names; returns mmTaskPriorityNone
        /// when none matches.
        /// </summary>
        static MmTaskPriority f_PriorityIconNameToPriority(string s_IconName)
        {
            MmTaskPriority v_Result = MmTaskPriority.mmTaskPriorityNone;
            int i;
            int loopTo = e__PriorityLevels.Count() - 1;

            for (i = 0; i <= loopTo; i++)
            {
                if (s_IconName == s__PriorityIconNames[i])
                {
                    v_Result = e__PriorityLevels[i];
                    break;
                }
            }
            return v_Result;
        }

        /// <summary>
        /// Exact, case-sensitive match against the percent icon names; returns -1 when none
        /// matches.
        /// </summary>
        static int f_PercentIconNameToPercent(string s_IconName)
        {
            int i_Result = -1;
            int i;
            int loopTo = i__PercentValues.Count() - 1;

            for(i = 0; i <= loopTo; i++)
            {
                if (s_IconName == s__PercentIconNames[i])
                {
                    i_Result = i__PercentValues[i];
                    break;
                }
            }
            return i_Result;
        }

        /// <summary>
        /// Rewrites the file name part of a path to another icon name and returns the path
        /// unchanged when no rule applies or the path has no file name.
        /// </summary>
        internal static string f_IconNameConversion(string s_FilePath, Document m_Document = null)
        {
            string result;
            int i;
            string s_FileName = System.IO.Path.GetFileName(s_FilePath);
            bool b_Unhandled = false;


            result = s_FilePath;

            if (s_FileName.Length > 0)
            {
                // With a document, a name of the form "a-b.ext" is split into two integers and
                // passed to mdlMapAPI.f_GetMapMarkerName, and the base name in the path is
                // replaced by its result.
                if (m_Document != null)
                {
                    try
                    {
                        var s_Extentapparray = Microsoft.VisualBasic.Strings.Split(s_FileName, ".");
                        var s_Mapxmlarray = Microsoft.VisualBasic.Strings.Split(s_Extentapparray[0], "-");

                        var s_Marker = mdlMapAPI.f_GetMapMarkerName(Conversions.ToInteger(s_Mapxmlarray[0]), Conversions.ToInteger(s_Mapxmlarray[1]));

                        result = s_FilePath.Replace(s_Extentapparray[0], s_Marker);
                        // Set on success; in this code a true value skips the table lookup below.
                        b_Unhandled = true;
                    }
                    catch (Exception ex)
                    {
                        // A name that does not split into two numeric parts throws here and falls
                        // through to the table.
                        b_Unhandled = false;
                    }
                }

                if (!b_Unhandled)
                {
                    int loopTo = s_IconNameConversion.Length - 2;

                    for(i = 0; i <= loopTo; i += 2)
                    {
                        // Case-insensitive, so "icons\3-2.JPG" matches "3-2.jpg" and becomes
                        // "icons\TaskPriorityIcon-2.jpg".
                        if (string.Compare(s_FileName, s_IconNameConversion[i], true) == 0)
                        {
                            result = s_FilePath.Replace(s_FileName, s_IconNameConversion[i + 1]);
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
