/*
 * Keeps a list of challenge strings and moves it between three forms: a text block with one
 * challenge per line, an XML file with one Challenge element per entry, and a numbered message
 * box. ChallengesSet and ChallengesImport each clear the list before filling it, so the last one
 * called decides its contents. The text form round-trips: ChallengesGet ends every entry with a
 * line break, and ChallengesSet drops the empty piece that the final break creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Elnerex.MmBrainstormAddIn.My.Resources;
using VBMath = Microsoft.VisualBasic.VBMath;

namespace Elnerex.MmBrainstormAddIn
{
    internal static class mdlChallenges
    {
        /// <summary>
        /// Shared list read and replaced by every method here.
        /// </summary>
        private static List<String> allchallenges = new List<string>();
        // -----------------------------------------
        public static string ChallengesGet()
        {
            int num = 0;
            // Every entry, the last included, is followed by CRLF, so "a" and "b" give
            // "a\r\nb\r\n".
            string info = "";
            foreach (string str in allchallenges)
            {
                num = checked(num + 1);
                info = info + str + "\r\n";
            }

            return info;
         }
        /// <summary>
        /// Splits on LF, strips CR and trims each line, so both CRLF and LF text are accepted.
        /// </summary>
        public static void ChallengesSet(string chlstr)
        {
            int num;
            // A trailing line break makes one final empty entry, which is not added.
            string[] strArray = Strings.Split(chlstr, "\n", -1, CompareMethod.Binary);
            allchallenges.Clear();
            int num3 = checked(unchecked(strArray.Length) - 1);
            // For "a\r\nb\r\n" the split gives ["a\r","b\r",""], so num3 is 2, and the trailing LF
            // lowers it to 1; only "a" and "b" are added.
            if (Operators.CompareString(Strings.Right(chlstr, 1), "\n", false) == 0)
            {
                num3 = checked(num3 - 1);
            }
            num = 0;
            while (num <= num3)
            {
                strArray[num] = Strings.Replace(strArray[num], "\r", "", 1, -1, CompareMethod.Binary);
                allchallenges.Add(Strings.Trim(strArray[num]));
                num = checked(num + 1);
            }
        }

        public static void ChallengesImport(string filename)
        {
            XmlTextReader reader = new XmlTextReader(filename);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;
            reader.MoveToContent();
            string challengestr = "";
            string textelem = "";
            allchallenges.Clear();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        textelem = reader.Name;
                        if (reader.HasAttributes)
                        {
                            do
                            {

                            } while (reader.MoveToNextAttribute());
                        }

                        break;
                    case XmlNodeType.Text:
                        // Only text inside a Challenge element is kept; text in any other element
                        // is ignored.
                        if (Operators.CompareString(textelem, "Challenge", false) == 0)
                        {
                            challengestr = reader.Value;
                        }

                        break;
                    case XmlNodeType.EndElement:
                        // The closing tag adds the entry and clears the buffer, so a Challenge
                        // element with no text node is added as an empty string.
                        if (Operators.CompareString(reader.Name, "Challenge", false) == 0)
                        {
                            allchallenges.Add(challengestr);
                            challengestr = "";
                        }

                        break;
                }
            }

            reader.Close();
        }

        /// <summary>
        /// Overwrites the file with a challenges element holding one Challenge element per entry.
        /// </summary>
        public static void ChallengesExport(ref string filename)
        {
            string text;
            int num = 0;
            XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteComment(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.xmlBranchComment);
            writer.WriteStartElement("challenges");
            foreach (string challenge in allchallenges)
            {
                text = challenge;
                num = checked(num + 1);
                writer.WriteStartElement("Challenge");
                // Writing a space in place of an empty entry keeps a separate closing tag, so the
                // end-tag branch of ChallengesImport still adds an entry for it.
                if (Strings.Len(text) == 0)
                {
                    text = " ";
                }

                writer.WriteString(text);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
        }
        // =========================================================
        private static void DisplayChallenges()
        {
            // Entries are numbered from 1, one "number:text" per line.
            int num = 0;
            string info = "";
            foreach (string text in allchallenges)
            {
                num = checked(num + 1);
                info = info + Conversions.ToString(num) + ":" + text + "\r\n";
            }

            Interaction.MsgBox(info, MsgBoxStyle.OkOnly, null);
        }
    }
}
