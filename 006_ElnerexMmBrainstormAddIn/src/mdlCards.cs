/*
 * Keeps a deck of cards in a static list and lets callers step through a filtered, shuffled subset
 * of it. It also loads and saves the deck as XML, imports it from a tab-separated text file, and
 * creates, edits, favorites or deletes the current card. Changes to the deck or to the filter are
 * followed by the rebuild methods, which recompute three position-to-index maps: the cards
 * matching the current type and mode, the favorites among them, and a random play order over them.
 * Navigation moves a cursor through one of these maps and stores the resulting deck position in
 * deckindex, which the read, update, favorite and delete methods act on. A deckindex of -1 means
 * there is no current card.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Elnerex.MmBrainstormAddIn.My.Resources;
using VBMath = Microsoft.VisualBasic.VBMath;

namespace Elnerex.MmBrainstormAddIn
{
    internal static class mdlCards
    {
        /// <summary>
        /// One card; each field matches a child element of the same name in DeckLoad and DeckSave.
        /// Being a struct, a card read from the deck list is a copy, so editing it does not change
        /// the list.
        /// </summary>
        public struct Card
        {
            public int Cardno;
            public string Version;
            public string Created;
            public string Modified;
            public string Language;
            public string Type;
            public string Mode;
            public string Name;
            public string Text;
            public string Word;
            public string Image;
            public string BackText;
            public bool Used;
            public bool Favorite;
            public string Custom;
        }

        public static Card gcard;
        /// <summary>
        /// Resource-supplied file name that GetCardsFile places under the add-in folder.
        /// </summary>
        private static string defaultcardsfile = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.CardsFilePath;
        /// <summary>
        /// When true, RebuildRandomLookup shuffles the play order; when false, each play position
        /// maps to itself.
        /// </summary>
        private static bool userandom = true;


        /// <summary>
        /// Master list of cards; every other map stores positions in it, so any add or remove
        /// leaves those maps stale until they are rebuilt.
        /// </summary>
        private static List<Card> deck = new List<Card>();
        /// <summary>
        /// Position in deck of the card last shown, or -1 when there is none.
        /// </summary>
        private static int deckindex = 0;
        /// <summary>
        /// Keys run 0..n-1 in deck order; each value is the deck position of a card that passes the
        /// current type and mode filter.
        /// </summary>
        private static Dictionary<int, int> selection = new Dictionary<int, int>();
        /// <summary>
        /// Cursor into randomlookup for normal navigation.
        /// </summary>
        private static int selectionindex = 0;
        /// <summary>
        /// Keys run 0..m-1; values are deck positions of the selected cards marked Favorite, in
        /// deck order.
        /// </summary>
        private static Dictionary<int, int> favorites = new Dictionary<int, int>();
        private static int favoriteindex = 0;
        /// <summary>
        /// Maps a play position to a selection key, so the shown card is
        /// deck[selection[randomlookup[i]]].
        /// </summary>
        private static Dictionary<int, int> randomlookup = new Dictionary<int, int>() ;
        /// <summary>
        /// Filter remembered so that CardUpdate and RebuildAll can rebuild the selection without
        /// being told it again.
        /// </summary>
        private static string currentcardtype = "Regular";
        private static string currentchallengetype = "Challenge";

        public static string GetCardsFile()
        {
            // Gives a relative path, so it resolves against whatever base folder the caller uses.
            return Path.Combine("BrainstormingAddIn", defaultcardsfile);
        }


        public static void CardSelect(string cardtype, string mode)
        {
      
            // The selection is built first because both the favorites and the random lookup are
            // derived from it.
            RebuildSelection(cardtype, mode);
            RebuildFavorites();
            RebuildRandomLookup();
        }

        // =========================================================
        public static Card CardGetNext(bool favorite = false)
        {
            Card result;
            // This blank card, with Text "No Cards", is what callers get when there is nothing to
            // show.
            Card blanker = default(Card);
            CardInit(ref blanker);
            if (selection.Count <= 0)
            {
                // Setting -1 makes CardRead, CardUpdate, StoreFavorite and CardDelete treat this
                // as having no current card.
                deckindex = -1;
                result = blanker;
                return result;
            }

            if (favorite && favorites.Count <= 0)
            {
                deckindex = -1;
                result = blanker;
                return result;
            }

            if (favorite)
            {
                // Favorites are walked in deck order, not through the random lookup; with 3
                // favorites the cursor goes 1, 2, 0, 1 and so on.
                favoriteindex = checked(favoriteindex + 1);
                if (favoriteindex > checked(favorites.Count - 1))
                {
                    favoriteindex = 0;
                }

                deckindex = favorites[favoriteindex];
                result = deck[deckindex];
                return result;
            }

            // The cursor moves before it is read, and a rebuild leaves it at 0, so the first call
            // after a rebuild returns play position 1; with 3 cards the order is 1, 2, 0, 1.
            selectionindex = checked(selectionindex + 1);
            if (selectionindex > checked(selection.Count - 1))
            {
                selectionindex = 0;
            }

            // Two lookups: play position to selection key, then selection key to deck position.
            deckindex = selection[randomlookup[selectionindex]];
            result = deck[deckindex];
            return result;
        }

        /// <summary>
        /// Mirror of CardGetNext moving backward, wrapping from 0 to the last position; from a
        /// fresh rebuild with 3 cards it visits 2, 1, 0. On the empty early returns deckindex keeps
        /// its old value.
        /// </summary>
        public static Card CardGetPrevious(bool favorite = false)
        {
            Card result;
            Card blanker = default(Card);
            CardInit(ref blanker);
            if (selection.Count <= 0)
            {
                result = blanker;
                return result;
            }

            if (favorite && favorites.Count <= 0)
            {
                result = blanker;
                return result;
            }

            if (favorite)
            {
                favoriteindex = checked(favoriteindex - 1);
                if (favoriteindex < 0)
                {
                    favoriteindex = checked(favorites.Count - 1);
                }

                deckindex = favorites[favoriteindex];
                result = deck[deckindex];
                return result;
            }

            selectionindex = checked(selectionindex - 1);
            if (selectionindex < 0)
            {
                selectionindex = checked(selection.Count - 1);
            }

            deckindex = selection[randomlookup[selectionindex]];
            result = deck[deckindex];
            return result;
        }

        public static bool IsFavorite()
        {
            // Reports false when no card is current, rather than reading the list.
            bool result = deckindex >= 0 ? deck[deckindex].Favorite : false;
            return result;
        }

        public static void StoreFavorite(bool value)
        {
            // The card is copied out, changed and written back whole, because a List of structs
            // returns a copy and a field cannot be assigned through the indexer.
            if (deckindex >= 0)
            {
                Card c = default(Card);
                Current2Card(ref c);
                c.Favorite = value;
                Card2Current(ref c);
                // Rebuilding the favorites resets the favorite cursor to 0.
                RebuildFavorites();
            }
        }

        public static bool HasFavorites()
        {
            return favorites.Count > 0;
        }

        /// <summary>
        /// Copies every field of the current card into c; an out-of-range deckindex throws here,
        /// which CardRead catches.
        /// </summary>
        private static void Current2Card(ref Card c)
        {
            c.Cardno = deck[deckindex].Cardno;
            c.Version = deck[deckindex].Version;
            c.Created = deck[deckindex].Created;
            c.Modified = deck[deckindex].Modified;
            c.Language = deck[deckindex].Language;
            c.Type = deck[deckindex].Type;
            c.Mode = deck[deckindex].Mode;
            c.Name = deck[deckindex].Name;
            c.Text = deck[deckindex].Text;
            c.Word = deck[deckindex].Word;
            c.Image = deck[deckindex].Image;
            c.BackText = deck[deckindex].BackText;
            c.Used = deck[deckindex].Used;
            c.Favorite = deck[deckindex].Favorite;
            c.Custom = deck[deckindex].Custom;
        }

        /// <summary>
        /// Replaces the whole slot at deckindex with a struct built from c, since individual fields
        /// of a list element cannot be set in place.
        /// </summary>
        private static void Card2Current(ref Card c)
        {
            Card deckitem = default(Card);
            deckitem.Cardno = c.Cardno;
            deckitem.Version = c.Version;
            deckitem.Created = c.Created;
            deckitem.Modified = c.Modified;
            deckitem.Language = c.Language;
            deckitem.Type = c.Type;
            deckitem.Mode = c.Mode;
            deckitem.Name = c.Name;
            deckitem.Text = c.Text;
            deckitem.Word = c.Word;
            deckitem.Image = c.Image;
            deckitem.BackText = c.BackText;
            deckitem.Used = c.Used;
            deckitem.Favorite = c.Favorite;
            deckitem.Custom = c.Custom;
            deck[deckindex] = deckitem;
        }

        /// <summary>
        /// Appends the card and rebuilds all maps; afterwards the current card is deck[0], not the
        /// new card. Returns false, after showing a message, only when Add throws.
        /// </summary>
        public static bool CardCreate(Card cardtocreate)
        {
            bool result;
            try
            {
                deck.Add(cardtocreate);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.errorCardCreate, MsgBoxStyle.OkOnly, null);
                result = false;
                ProjectData.ClearProjectError();
                return result;
            }

            RebuildAll();
            result = true;
            return result;
        }

        public static bool CardRead(ref Card card)
        {
            bool result;
            if (deckindex < 0)
            {
                // With no current card the caller gets a new-card template, numbered from the deck
                // count, and false.
                CardInitNew(ref card);
                result = false;
                return result;
            }

            try
            {
                Current2Card(ref card);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                // The failing deck position is appended to the message text.
                Interaction.MsgBox(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.errorCardIndex + deckindex, MsgBoxStyle.OkOnly, null);
                result = false;
                ProjectData.ClearProjectError();
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Overwrites the current card, or appends one when there is none. The rebuild keeps the
        /// remembered type and mode and resets both cursors to 0, while deckindex still points at
        /// the edited card unless a card was created.
        /// </summary>
        public static bool CardUpdate(Card card)
        {
            if (deckindex >= 0)
            {
                Card2Current(ref card);
            }
            else
            {
                CardCreate(card);
            }

            RebuildSelection(currentcardtype, currentchallengetype);
            RebuildFavorites();
            RebuildRandomLookup();
            return default;
        }

        /// <summary>
        /// Does nothing without a current card. When only one card is left, the whole deck is
        /// cleared instead of removing one entry.
        /// </summary>
        public static bool CardDelete()
        {
            if (deckindex >= 0)
            {
                try
                {
                    if (deck.Count > 1)
                    {
                        deck.RemoveAt(deckindex);
                    }
                    else
                    {
                        DeckClear();
                        deckindex = -1;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Interaction.MsgBox(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.errorCardDelete + deckindex, MsgBoxStyle.OkOnly, null);
                    ProjectData.ClearProjectError();
                }

                // Indices after the removed card have shifted down by one, so every map is
                // rebuilt; deckindex ends at 0, or -1 when the deck is empty.
                RebuildAll();
            }

            return default;
        }

        // =========================================================
        private static void RebuildSelection(string cardtype, string mode)
        {
            int i;
            // Case-sensitive comparisons. In "Challenge" mode every card whose Mode is "Challenge"
            // is picked, whatever its Type; in any other mode a card needs Type equal to cardtype
            // and a Mode other than "Challenge". For deck [Regular/All, Regular/Challenge,
            // Other/All] with cardtype "Regular" and mode "All", selection is {0:0}.
            if (Operators.CompareString(mode, "Challenge", false) == 0)
            {
                selection.Clear();
                i = 0;
                int num = checked(deck.Count - 1);
                int j = 0;
                while (j <= num)
                {
                    if (Operators.CompareString(deck[j].Mode, "Challenge", false) == 0)
                    {
                        selection.Add(i, j);
                        i = checked(i + 1);
                    }

                    j = checked(j + 1);
                }
            }
            else
            {
                selection.Clear();
                i = 0;
                int num2 = checked(deck.Count - 1);
                int j = 0;
                while (j <= num2)
                {
                    if (Operators.CompareString(deck[j].Type, cardtype, false) == 0 & Operators.CompareString(deck[j].Mode, "Challenge", false) != 0)
                    {
                        selection.Add(i, j);
                        i = checked(i + 1);
                    }

                    j = checked(j + 1);
                }
            }

            // The filter is stored so later rebuilds reuse it, and the cursor restarts because old
            // positions no longer match the new selection.
            currentchallengetype = mode;
            currentcardtype = cardtype;
            selectionindex = 0;
        }

        /// <summary>
        /// Scans the selection in key order, so it must run after RebuildSelection; favorites come
        /// out ordered by deck position, and the cursor restarts at 0.
        /// </summary>
        private static void RebuildFavorites()
        {
            favorites.Clear();
            int i = 0;
            int num = checked(selection.Count - 1);
            int j = 0;
            while (j <= num)
            {
                if (deck[selection[j]].Favorite)
                {
                    favorites.Add(i, selection[j]);
                    i = checked(i + 1);
                }

                j = checked(j + 1);
            }

            favoriteindex = 0;
        }

        /// <summary>
        /// Draws selection keys without replacement from a pool. With 3 keys the pool is [0,1,2]; a
        /// Rnd of 0.5 gives Int(3*0.5)=1, so position 0 maps to key 1 and the pool becomes [0,2];
        /// the next draws fill positions 1 and 2 from what remains.
        /// </summary>
        private static void RebuildRandomLookup()
        {
            System.Collections.Generic.List<int> pool = new System.Collections.Generic.List<int>();
            pool.Clear();
            randomlookup.Clear();
            int num = checked(selection.Count - 1);
            for (int j = 0; j <= num; j = checked(j + 1))
            {
                pool.Add(j);
            }

            int num2 = checked(selection.Count - 1);
            int rndidx;
            for (int j = 0; j <= num2; j = checked(j + 1))
            {
                if (pool.Count > 0)
                {
                    // Rnd returns a value in [0,1), so the index always falls in 0..pool.Count-1.
                    rndidx = checked((int)Conversion.Int(pool.Count * VBMath.Rnd()));
                }
                else
                {
                    rndidx = 0;
                }

                int elem = pool[rndidx];
                pool.RemoveAt(rndidx);
                // The pool is drawn from even when shuffling is off, but then each position maps
                // to itself.
                if (userandom)
                {
                    randomlookup.Add(j, elem);
                    continue;
                }
                        randomlookup.Add(j, j);
            }
        }

        /// <summary>
        /// Rebuilds every map from the remembered type and mode.
        /// </summary>
        private static void RebuildAll()
        {
            CardSelect(currentcardtype, currentchallengetype);
            RebuildFavorites();
            RebuildRandomLookup();
            // Set to 0 when the deck has cards and to -1 when it is empty, so callers that check
            // deckindex >= 0 never index an empty list.
            deckindex = deck.Count > 0 ? 0 : -1;
        }

        public static void DeckLoad(string filename)
        {
            XmlTextReader reader = new XmlTextReader(filename);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;
            reader.MoveToContent();
            Card card = default(Card);
            // Name of the most recent start element; each text node is assigned to the card field
            // of that name.
            string textelem = "";
            CardInit(ref card);
            deck.Clear();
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
                    // An empty element produces no text node, so that field keeps its CardInit
                    // value; a card without Text content therefore reads "No Cards".
                    case XmlNodeType.Text:
                        if (Operators.CompareString(textelem, "Cardno", false) == 0)
                        {
                            // ToInteger throws an InvalidCastException for non-numeric text, which
                            // ends the load.
                            card.Cardno = Conversions.ToInteger(reader.Value);
                        }
                        else if (Operators.CompareString(textelem, "Version", false) == 0)
                        {
                            card.Version = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Created", false) == 0)
                        {
                            card.Created = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Modified", false) == 0)
                        {
                            card.Modified = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Language", false) == 0)
                        {
                            card.Language = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Type", false) == 0)
                        {
                            card.Type = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Mode", false) == 0)
                        {
                            card.Mode = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Name", false) == 0)
                        {
                            card.Name = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Text", false) == 0)
                        {
                            card.Text = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Word", false) == 0)
                        {
                            card.Word = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Image", false) == 0)
                        {
                            card.Image = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "BackText", false) == 0)
                        {
                            card.BackText = reader.Value;
                        }
                        else if (Operators.CompareString(textelem, "Used", false) == 0)
                        {
                            // Accepts the "True" and "False" strings that DeckSave writes.
                            card.Used = Conversions.ToBoolean(reader.Value);
                        }
                        else if (Operators.CompareString(textelem, "Favorite", false) == 0)
                        {
                            card.Favorite = Conversions.ToBoolean(reader.Value);
                        }
                        else if (Operators.CompareString(textelem, "Custom", false) == 0)
                        {
                            card.Custom = reader.Value;
                        }

                        break;
                    case XmlNodeType.EndElement:
                        // Each closing card tag appends the card and starts a fresh blank one.
                        // Names are compared case-sensitively, so only "card" closes a card.
                        if (Operators.CompareString(reader.Name, "card", false) == 0)
                        {
                            deck.Add(card);
                            CardInit(ref card);
                        }

                        break;
                }
            }

            reader.Close();
            // The maps are rebuilt only after the whole file has been read.
            RebuildAll();

        }

        /// <summary>
        /// Overwrites the file with a deck element holding one card element per deck entry, in list
        /// order.
        /// </summary>
        public static void DeckSave(ref string filename)
        {
            int num = 0;
            XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteComment(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.xmlBranchComment);
            writer.WriteStartElement("deck");
            foreach (Card card in deck)
            {
                writer.WriteStartElement("card");
                num = checked(num + 1);
                writer.WriteStartElement("Cardno");
                // Card numbers are rewritten as 1..n from list order; the stored Cardno values are
                // not saved.
                writer.WriteString(Conversions.ToString(num));
                writer.WriteEndElement();
                writer.WriteStartElement("Version");
                writer.WriteString(card.Version);
                writer.WriteEndElement();
                writer.WriteStartElement("Created");
                writer.WriteString(card.Created);
                writer.WriteEndElement();
                writer.WriteStartElement("Modified");
                writer.WriteString(card.Modified);
                writer.WriteEndElement();
                writer.WriteStartElement("Language");
                writer.WriteString(card.Language);
                writer.WriteEndElement();
                writer.WriteStartElement("Type");
                writer.WriteString(card.Type);
                writer.WriteEndElement();
                writer.WriteStartElement("Mode");
                writer.WriteString(card.Mode);
                writer.WriteEndElement();
                writer.WriteStartElement("Name");
                writer.WriteString(card.Name);
                writer.WriteEndElement();
                writer.WriteStartElement("Text");
                writer.WriteString(card.Text);
                writer.WriteEndElement();
                writer.WriteStartElement("Word");
                writer.WriteString(card.Word);
                writer.WriteEndElement();
                writer.WriteStartElement("Image");
                writer.WriteString(card.Image);
                writer.WriteEndElement();
                writer.WriteStartElement("BackText");
                writer.WriteString(card.BackText);
                writer.WriteEndElement();
                writer.WriteStartElement("Used");
                // Booleans are written as "True" or "False", which DeckLoad reads back.
                writer.WriteString(Conversions.ToString(card.Used));
                writer.WriteEndElement();
                writer.WriteStartElement("Favorite");
                writer.WriteString(Conversions.ToString(card.Favorite));
                writer.WriteEndElement();
                writer.WriteStartElement("Custom");
                writer.WriteString(card.Custom);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void DeckLoadTxt(string filename)
        {
            // Ten empty strings let the confirmation dialog build its text when the file has no
            // lines at all.
            string[] strArray = new string[] { "", "", "", "", "", "", "", "", "", "" };
            Card tmpCard = default(Card);
            // FreeFile supplies an unused Visual Basic file number for the FileOpen, LineInput and
            // FileClose calls.
            var filehandle = FileSystem.FreeFile();
            FileSystem.FileOpen(filehandle, filename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
            try
            {
            var linecounter = 0;
            if (!FileSystem.EOF(filehandle))
                strArray = Strings.Split(FileSystem.LineInput(filehandle), "\t", -1, CompareMethod.Binary);
            // The first line is a header whose tab-separated fields are shown for confirmation.
            // Answering No leaves the deck unchanged, but the finally block still closes the file
            // and rebuilds the maps.
            if (Interaction.MsgBox("Structure=\r" + strArray[0] + "\r" + strArray[1] + "\r" + strArray[2] + "\r" + strArray[3] + "\r" + strArray[4] + "\r" + strArray[5] + "\r" + strArray[6] + "\r" + strArray[7] + "\r" + strArray[8] + "\r" + strArray[9] + "\r\rok?", MsgBoxStyle.YesNo) == MsgBoxResult.Yes)
            {
                CardInit(ref tmpCard);
                deck.Clear();
                while (!FileSystem.EOF(filehandle))
                {
                    strArray = Strings.Split(FileSystem.LineInput(filehandle), "\t", -1, CompareMethod.Binary);
                    // Rows with a blank second field are skipped, and the first field is never
                    // read. A row with fewer than ten tab-separated fields throws out of range,
                    // and the finally block then keeps the rows already added.
                    if (Operators.CompareString(Strings.Trim(strArray[1]), "", false) != 0)
                    {
                        // Numbered 0, 1, 2 and so on over the accepted rows only.
                        tmpCard.Cardno = linecounter;
                        tmpCard.Type = strArray[1];
                        tmpCard.Mode = strArray[2];
                        tmpCard.Name = strArray[3];
                        tmpCard.BackText = strArray[4];
                        tmpCard.Mode = strArray[5];
                        tmpCard.Text = strArray[6];
                        tmpCard.Word = strArray[7];
                        tmpCard.Image = strArray[8];
                        // ToBoolean throws for text that is not a boolean or a number.
                        tmpCard.Favorite = Conversions.ToBoolean(strArray[9]);
                        linecounter = checked(linecounter + 1);
                        deck.Add(tmpCard);
                        CardInit(ref tmpCard);
                    }
                }
            }

            }
            finally
            {
                // Runs on success, on the No answer and on exceptions alike.
                FileSystem.FileClose(filehandle);
                RebuildAll();
            }
        }

        public static void DeckClear()
        {
            deck.Clear();
            RebuildAll();
        }

        public static int DeckCount()
        {
            return deck.Count;
        }

        /// <summary>
        /// Blank card, used as a reset while loading and as the "No Cards" result when navigation
        /// has nothing to return.
        /// </summary>
        public static void CardInit(ref Card tmpcard)
        {
            tmpcard.Cardno = 0;
            tmpcard.Version = "";
            tmpcard.Created = "";
            tmpcard.Modified = "";
            tmpcard.Language = "";
            tmpcard.Type = "";
            tmpcard.Mode = "";
            tmpcard.Name = "";
            tmpcard.Text = "No Cards";
            tmpcard.Word = "";
            tmpcard.Image = "";
            tmpcard.BackText = "";
            tmpcard.Used = false;
            tmpcard.Favorite = false;
            tmpcard.Custom = "";
        }

        public static void CardInitNew(ref Card tmpcard)
        {
            // Numbers the template one past the deck size, so a deck of 4 cards gives "(5)".
            int num = checked(deck.Count + 1);
            tmpcard.Cardno = 0;
            tmpcard.Version = "";
            tmpcard.Created = "";
            tmpcard.Modified = "";
            tmpcard.Language = "";
            tmpcard.Type = "Regular";
            tmpcard.Mode = "All";
            tmpcard.Name = "";
            tmpcard.Text = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cardNewCard + " (" + num + ")";
            tmpcard.Word = "";
            tmpcard.Image = "";
            tmpcard.BackText = "";
            tmpcard.Used = false;
            tmpcard.Favorite = false;
            tmpcard.Custom = "";
        }
        public static void DisplayCard(Card c)
        {
            // Shows every field of the card, one "Name=value" pair per line, in a message box.
            Interaction.MsgBox("" + "Cardno=" + Conversions.ToString(c.Cardno) + "\r\n" + "Version=" + c.Version + "\r\n" + "Created=" + c.Created + "\r\n" + "Modified=" + c.Modified + "\r\n" + "Language=" + c.Language + "\r\n" + "Type=" + c.Type + "\r\n" + "Mode=" + c.Mode + "\r\n" + "Name=" + c.Name + "\r\n" + "Text=" + c.Text + "\r\n" + "Word=" + c.Word + "\r\n" + "Image=" + c.Image + "\r\n" + "BackText=" + c.BackText + "\r\n" + "Used=" + Conversions.ToString(c.Used) + "\r\n" + "Favorite=" + Conversions.ToString(c.Favorite) + "\r\n" + "Custom=" + c.Custom + "\r\n");
        }
    }
}
