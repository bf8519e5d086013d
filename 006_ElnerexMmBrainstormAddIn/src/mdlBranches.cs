/*
 * Keeps two static in-memory lists of named branch sets, one for "categorization" and one for
 * "refinement", and offers index-based create, read, update, delete and count on them, plus bulk
 * text get and set. Each method picks a list by comparing the branch type with those two literals.
 * Other strings show a message box, return an empty result or do nothing, depending on the method.
 * Each set pairs a name with a block of branch lines joined by CR LF. BranchesLoad replaces both
 * lists from XML, and BranchesSave writes them back in the same layout, so the data round-trips
 * through SetName, branches and Branch elements.
 */
#pragma warning disable 1591

namespace Elnerex.MmBrainstormAddIn
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    [StandardModule]
    internal sealed class mdlBranches
    {
        /// <summary>
        /// All methods of the module share these two lists. BranchesLoad and BranchesSetSetAll
        /// clear them before refilling.
        /// </summary>
        private static List<Branchsets> allcategorization = new List<Branchsets>();
        private static List<Branchsets> allrefinement = new List<Branchsets>();
        /// <summary>
        /// Only an index above the count is clamped. With 3 sets, index 7 becomes 3 and the new set
        /// is appended, while index 1 shifts the old sets 1 and 2 to 2 and 3.
        /// </summary>
        public static void BranchSetCreate(string s_BranchType, int i_InsertIndex, string s_Name, string s_Branches = "")
        {
            Branchsets branchsets;
            branchsets = new Branchsets();
            branchsets.branchset = s_Name;
            branchsets.branches = s_Branches;
            // CompareString with textCompare false is a binary, case-sensitive match, so
            // "Categorization" falls through to the message box.
            if (Operators.CompareString(s_BranchType, "categorization", false) == 0)
            {
                if (allcategorization.Count < i_InsertIndex)
                {
                    i_InsertIndex = allcategorization.Count;
                }
                allcategorization.Insert(i_InsertIndex, branchsets);
            }
            else if (Operators.CompareString(s_BranchType, "refinement", false) == 0)
            {
                if (allrefinement.Count < i_InsertIndex)
                {
                    i_InsertIndex = allrefinement.Count;
                }
                allrefinement.Insert(i_InsertIndex, branchsets);
            }
            else
            {
                Interaction.MsgBox("Brainstorm: Invalid BranchSet", MsgBoxStyle.OkOnly, null);
            }
        }

        /// <summary>
        /// Returns the set's name, or an empty string when the index is outside the chosen list.
        /// For an unknown type, indexok returns true, so the last branch runs and shows the message
        /// box.
        /// </summary>
        public static string BranchSetRead(string branchtype, int index)
        {
            string text;
            if (!indexok(branchtype, index))
            {
                text = "";
            }
            else if (Operators.CompareString(branchtype, "categorization", false) == 0)
            {
                text = allcategorization[index].branchset;
            }
            else if (Operators.CompareString(branchtype, "refinement", false) == 0)
            {
                text = allrefinement[index].branchset;
            }
            else
            {
                Interaction.MsgBox("Brainstorm: Invalid BranchSet", MsgBoxStyle.OkOnly, null);
                text = "";
            }
            return text;
        }

        /// <summary>
        /// Branchsets is a struct and the List indexer returns a copy. A field can't be assigned in
        /// place, so a new value is built that carries over the old branches and is stored back
        /// whole.
        /// </summary>
        public static void BranchSetUpdate(string branchtype, int index, string text)
        {
            Branchsets branchsets;
            branchsets = default(Branchsets);
            if (indexok(branchtype, index))
            {
                branchsets.branchset = text;
                if (Operators.CompareString(branchtype, "categorization", false) == 0)
                {
                    branchsets.branches = allcategorization[index].branches;
                    allcategorization[index] = branchsets;
                    return;
                }
                if (Operators.CompareString(branchtype, "refinement", false) == 0)
                {
                    branchsets.branches = allrefinement[index].branches;
                    allrefinement[index] = branchsets;
                }
            }
        }

        /// <summary>
        /// Removing a set moves every later set down one index. A caller holding indexes must
        /// re-read them afterwards.
        /// </summary>
        public static void BranchSetDelete(string branchtype, int index)
        {
            if (indexok(branchtype, index))
            {
                if (Operators.CompareString(branchtype, "categorization", false) == 0)
                {
                    allcategorization.RemoveAt(index);
                    return;
                }
                if (Operators.CompareString(branchtype, "refinement", false) == 0)
                {
                    allrefinement.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Each name is followed by CR LF, including the last. An empty list or an unknown type
        /// gives an empty string.
        /// </summary>
        public static string BranchSetGetAll(string branchtype)
        {
            Branchsets branchsets;
            string text = "";
            if (Operators.CompareString(branchtype, "categorization", false) == 0)
            {
                foreach (Branchsets branchsets2 in allcategorization)
                {
                    branchsets = branchsets2;
                    text = text + branchsets.branchset + "\r\n";
                }
            }
            else if (Operators.CompareString(branchtype, "refinement", false) == 0)
            {
                foreach (Branchsets branchsets3 in allrefinement)
                {
                    branchsets = branchsets3;
                    text = text + branchsets.branchset + "\r\n";
                }
            }
            return text;
        }

            /// <summary>
            /// Splits on LF, strips CR, trims each line and skips blank ones. Every new set gets
            /// empty branch text, so branches held before are lost. Input "A\r\n\r\n B \r\n" yields
            /// sets named "A" and "B". For an unknown type, nothing is cleared or added.
            /// </summary>
            public static void BranchesSetSetAll(string branchtype, string branchstr)
            {
                string[] array = Strings.Split(branchstr, "\n", -1, CompareMethod.Binary);
                if (Operators.CompareString(branchtype, "categorization", false) == 0)
                {
                    allcategorization.Clear();
                }
                else if (Operators.CompareString(branchtype, "refinement", false) == 0)
                {
                    allrefinement.Clear();
                }
                int i = 0;
                while (i <= array.Length - 1)
                {
                    array[i] = Strings.Replace(array[i], "\r", "", 1, -1, CompareMethod.Binary);
                    if (Operators.CompareString(Strings.Trim(array[i]), "", false) != 0)
                    {
                        Branchsets branchsets;
                        branchsets.branchset = Strings.Trim(array[i]);
                        branchsets.branches = "";
                        if (Operators.CompareString(branchtype, "categorization", false) == 0)
                        {
                            allcategorization.Add(branchsets);
                        }
                        else if (Operators.CompareString(branchtype, "refinement", false) == 0)
                        {
                            allrefinement.Add(branchsets);
                        }
                    }
                    i++;
                }
            }
            /// <summary>
            /// Returns 0 for a type that is neither literal, so callers can loop over it without a
            /// guard.
            /// </summary>
            public static int BranchSetCount(string branchtype)
        {
            int result;
            if (Operators.CompareString(branchtype, "categorization", false) == 0)
            {
                result = allcategorization.Count;
            }
            else if (Operators.CompareString(branchtype, "refinement", false) == 0)
            {
                result = allrefinement.Count;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Returns the CR LF-joined branch text of one set, or an empty string for an index out of
        /// range. An unknown type reaches the message box, as in BranchSetRead.
        /// </summary>
        public static string BranchesRead(string branchtype, int setindex)
        {
            string text;
            if (!indexok(branchtype, setindex))
            {
                text = "";
            }
            else if (Operators.CompareString(branchtype, "categorization", false) == 0)
            {
                text = allcategorization[setindex].branches;
            }
            else if (Operators.CompareString(branchtype, "refinement", false) == 0)
            {
                text = allrefinement[setindex].branches;
            }
            else
            {
                Interaction.MsgBox("Brainstorm: Invalid BranchSet", MsgBoxStyle.OkOnly, null);
                text = "";
            }
            return text;
        }

        /// <summary>
        /// Works like BranchSetUpdate with the fields swapped: the name is copied from the stored
        /// set and only the branch text is replaced.
        /// </summary>
        public static void BranchesUpdate(string branchtype, int index, string branchstr)
        {
            Branchsets branchsets;
            branchsets = default(Branchsets);
            if (indexok(branchtype, index))
            {
                branchsets.branches = branchstr;
                if (Operators.CompareString(branchtype, "categorization", false) == 0)
                {
                    branchsets.branchset = allcategorization[index].branchset;
                    allcategorization[index] = branchsets;
                    return;
                }
                if (Operators.CompareString(branchtype, "refinement", false) == 0)
                {
                    branchsets.branchset = allrefinement[index].branchset;
                    allrefinement[index] = branchsets;
                }
            }
        }

        /// <summary>
        /// Empties the branch text but keeps the set and its name in the list.
        /// </summary>
        public static void BranchesDelete(string branchtype, int setindex)
        {
            BranchesUpdate(branchtype, setindex, "");
        }

        /// <summary>
        /// Rebuilds both lists from the XML written by BranchesSave. Sets are collected in order as
        /// each branches element closes.
        /// </summary>
        public static void BranchesLoad(string filename)
        {
            XmlTextReader xmlTextReader = new XmlTextReader(filename);
            // With no resolver, the reader does not fetch external DTDs or entities the file
            // refers to.
            xmlTextReader.XmlResolver = null;
            // Moves to the root element. The loop's first Read then moves past it, so the root
            // itself is never handled.
            xmlTextReader.MoveToContent();
            Branchsets branchsets;
            string text = "";
            string text2 = "";
            branchsets.branchset = "";
            branchsets.branches = "";
            // Both lists are emptied before reading, so a file without one section leaves that
            // list empty.
            allcategorization.Clear();
            allrefinement.Clear();
            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Remembers the last element opened. The next Text node uses it to decide
                        // whether it is a set name or a branch line.
                        text = xmlTextReader.Name;
                        if (Operators.CompareString(text, "categorization", false) == 0 | Operators.CompareString(text, "refinement", false) == 0)
                        {
                            // text2 tracks the current section, so each set that follows goes into
                            // that section's list.
                            text2 = text;
                        }
                        // A self-closing element has no end-element node, so it is ended here.
                        if (xmlTextReader.IsEmptyElement)
                        {
                            goto case XmlNodeType.EndElement;
                        }
                        break;
                    // A Branch value is appended after CR LF unless it is the first one. Branch
                    // elements "Red" and "Blue" give "Red\r\nBlue".
                    case XmlNodeType.Text:
                        if (Operators.CompareString(text, "SetName", false) == 0)
                        {
                            branchsets.branchset = xmlTextReader.Value;
                        }
                        else if (Operators.CompareString(text, "Branch", false) == 0)
                        {
                            if (Operators.CompareString(branchsets.branches, "", false) == 0)
                            {
                                branchsets.branches = xmlTextReader.Value;
                            }
                            else
                            {
                                branchsets.branches = branchsets.branches + "\r\n" + xmlTextReader.Value;
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only the end of a branches element commits a set. A SetName with no
                        // branches element after it is overwritten by the next one. A self-closing
                        // <branches/> comes here through the goto with Name still "branches", so
                        // it adds a set with empty branch text.
                        if (Operators.CompareString(xmlTextReader.Name, "branches", false) == 0)
                        {
                            if (Operators.CompareString(text2, "categorization", false) == 0)
                            {
                                allcategorization.Add(branchsets);
                            }
                            else if (Operators.CompareString(text2, "refinement", false) == 0)
                            {
                                allrefinement.Add(branchsets);
                            }
                            // Resetting here keeps one set's name and branches from leaking into
                            // the next.
                            branchsets.branchset = "";
                            branchsets.branches = "";
                        }
                        break;
                }
            }
            xmlTextReader.Close();
        }

        /// <summary>
        /// Writes UTF-8, indented XML with a resource comment. The layout is branchdata holding
        /// categorization and refinement, and each set is a SetName element followed by a branches
        /// element of Branch lines. The filename is passed by ref but is not changed.
        /// </summary>
        public static void BranchesSave(ref string filename)
        {
            Branchsets branchsets;
            XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteComment(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.xmlBranchComment);
            xmlTextWriter.WriteStartElement("branchdata");
            xmlTextWriter.WriteStartElement("categorization");
            foreach (Branchsets branchsets2 in allcategorization)
            {
                branchsets = branchsets2;
                xmlTextWriter.WriteStartElement("SetName");
                xmlTextWriter.WriteString(branchsets.branchset);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("branches");
                // Same line cleanup as BranchesSetSetAll: blank lines are dropped and each line is
                // trimmed. A reload through BranchesLoad gives back normalized text joined by CR
                // LF.
                string[] array = Strings.Split(branchsets.branches, "\n", -1, CompareMethod.Binary);
                int num = array.Length - 1;
                for (int i = 0; i <= num; i++)
                {
                    array[i] = Strings.Replace(array[i], "\r", "", 1, -1, CompareMethod.Binary);
                    if (Operators.CompareString(Strings.Trim(array[i]), "", false) != 0)
                    {
                        xmlTextWriter.WriteStartElement("Branch");
                        xmlTextWriter.WriteString(Strings.Trim(array[i]));
                        xmlTextWriter.WriteEndElement();
                    }
                }
                // The branches element is always written, even when empty. This matters because
                // BranchesLoad adds a set only when branches closes.
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteStartElement("refinement");
            foreach (Branchsets branchsets3 in allrefinement)
            {
                branchsets = branchsets3;
                xmlTextWriter.WriteStartElement("SetName");
                xmlTextWriter.WriteString(branchsets.branchset);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("branches");
                string[] array = Strings.Split(branchsets.branches, "\n", -1, CompareMethod.Binary);
                int num2 = array.Length - 1;
                for (int i = 0; i <= num2; i++)
                {
                    array[i] = Strings.Replace(array[i], "\r", "", 1, -1, CompareMethod.Binary);
                    if (Operators.CompareString(Strings.Trim(array[i]), "", false) != 0)
                    {
                        xmlTextWriter.WriteStartElement("Branch");
                        xmlTextWriter.WriteString(Strings.Trim(array[i]));
                        xmlTextWriter.WriteEndElement();
                    }
                }
                xmlTextWriter.WriteEndElement();
            }
            // Closes refinement and then branchdata. Close flushes the writer and releases the
            // file.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Close();
        }

        /// <summary>
        /// Returns false only when the type is one of the two literals and the index is outside 0
        /// to Count minus 1. For any other type it returns true, so every caller must check the
        /// type itself.
        /// </summary>
        private static bool indexok(string branchtype, int index)
        {
            bool result;
            if (Operators.CompareString(branchtype, "categorization", false) == 0 && (index < 0 || index >= allcategorization.Count))
            {
                result = false;
            }
            else if (Operators.CompareString(branchtype, "refinement", false) == 0 && (index < 0 || index >= allrefinement.Count))
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Value type holding a set's name and its branch lines joined by CR LF. Since it is copied
        /// on read, updates store a whole new value.
        /// </summary>
        public struct Branchsets
        {
            public string branchset;
            public string branches;
        }
    }
}
