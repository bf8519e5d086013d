/*
 * Models a single field comparison and renders it as persisted XML, a CAML comparison element or a
 * SQL fragment. Instances come from a Predicate XML element, whose first child becomes a
 * BaseColumn through the column factory. They can also come from constructors that take a name and
 * type directly or copy them from a BaseColumn. A DateTime predicate whose value is a relative
 * keyword such as Today is expanded by AsStartTemporal and AsFinishTemporal into one or two
 * concrete bounds, and callers render those bounds like any other predicate.
 */
using System;
using System.Xml;
using System.IO;
using DraraVan.Columns;
using System.Text;
using System.Globalization;
using DraraVan.Utilities;

namespace DraraVan.Connectors
{
	/// <summary>
	/// Predicate for WHERE CLAUSE in a Query. XML looks like:
	///     <Predicate Name="SomeName" Type="Text" Comparison="Equals" Value="ThisValue">
	///        *** addition XML from BaseColumn
	///     </Predicate>
	///     
	/// </summary>
	public class Predicate
	{
		private const string cPredicate				= "Predicate";
		private const string cComparison			= "Comparison";
		private const string cCloseNesting			= "CloseNesting";
		private const string cIsNullable			= "Nullable";

		/// <summary>
		/// For a User predicate, ToCaml writes an empty UserID element in place of this literal
		/// text.
		/// </summary>
		public const string cCurrentUser			= "Me";
		public const string cLastMonth				= "LastMonth";
		public const string cLastWeek				= "LastWeek";
		public const string cYesterday				= "Yesterday";
		public const string cToday					= "Today";
		public const string cTomorrow				= "Tomorrow";
		public const string cThisWeek				= "ThisWeek";
		public const string cNextWeek				= "NextWeek";
		public const string cThisMonth				= "ThisMonth";
		public const string cNextMonth				= "NextMonth";

		/// <summary>
		/// These four keywords name open-ended ranges: AsStartTemporal gives each of them a single
		/// bound, and AsFinishTemporal returns null for them.
		/// </summary>
		public const string cBeforeToday			= "BeforeToday";
		public const string cAfterToday				= "AfterToday";
		public const string cOnOrBeforeToday		= "OnOrBeforeToday";
		public const string cOnOrAfterToday			= "OnOrAfterToday";

		private const string cCurrentUserCAML		= "UserID";

		public enum Comparisons
		{ 
			Unknown, 
			Equals, NotEquals, 
			LessThan, LessThanOrEqual,
			GreaterThan, GreaterThanOrEqual,
			Like, BeginsWith, IsNull, IsNotNull
		};

		private Comparisons mComparison;
		private bool mCloseNesting;

		private string mName		= "";
		private string mType		= "";
		private BaseColumn mBaseColumn = null;

		private string mValue;

		// property accessors
		public string Name
		{
			get { return mName; }
		}

		public string Type
		{
			get { return mType; }
		}

		public bool IsText
		{
			get 
			{ 
				// Type names are compared case-sensitively, so only these four exact spellings
				// take the CONTAINS path in ToSQL.
				if (mType == "Choice") return true;
				if (mType == "Lookup") return true;
				if (mType == "TEXTAREA") return true;
				if (mType == "Text") return true;
				return  false;;
			}
		}

		public bool IsPersonOrGroup
		{
			get { return mType == "User"; }
		}

		public bool IsDateTime
		{
			get { return mType == "DateTime"; }
		}

		public bool IsTemporal
		{
			get
			{
				// True only for a DateTime predicate whose value is exactly one of the thirteen
				// relative keywords. A concrete date string returns false.
				if (!IsDateTime)
					return false;

				if (mValue == cLastMonth) return true;
				if (mValue == cLastWeek) return true;
				if (mValue == cYesterday) return true;
				if (mValue == cToday) return true;
				if (mValue == cTomorrow) return true;
				if (mValue == cThisWeek) return true;
				if (mValue == cNextWeek) return true;
				if (mValue == cThisMonth) return true;
				if (mValue == cNextMonth) return true;

				if (mValue == cBeforeToday) return true;
				if (mValue == cAfterToday) return true;
				if (mValue == cOnOrBeforeToday) return true;
				if (mValue == cOnOrAfterToday) return true;

				return false;
			}
		}

		public Comparisons Comparison
		{
			get { return mComparison; }
		}

		public bool CloseNesting
		{
			get	{ return mCloseNesting; }
			set { mCloseNesting = value; }				
		}

		public BaseColumn BaseColumn
		{
			get { return mBaseColumn; }
		}


		public string CamlComparison
		{
			get
			{
				// Unknown and any unlisted value fall back to Eq, and Like maps to the CAML
				// Contains operator.
				switch (mComparison)
				{
					case Comparisons.Equals: 
						return "Eq";
					case Comparisons.NotEquals: 
						return "Neq";
					case Comparisons.GreaterThan: 
						return "Gt";
					case Comparisons.GreaterThanOrEqual:
						return "Geq";
					case Comparisons.LessThan: 
						return "Lt";
					case Comparisons.LessThanOrEqual:
						return "Leq";
					case Comparisons.Like:
						return "Contains";
					case Comparisons.BeginsWith:
						return "BeginsWith";
					case Comparisons.IsNull:
						return "IsNull";
					case Comparisons.IsNotNull:
						return "IsNotNull";
					default:
						return "Eq";
				}
			}
		}

		public string SQLComparison
		{
			get
			{
				// Like, BeginsWith, IsNull and IsNotNull have no operator here and throw, so ToSQL
				// fails for a non-text predicate that uses them. Unknown falls back to =.
				switch (mComparison)
				{
					case Comparisons.Equals: 
						return "=";
					case Comparisons.NotEquals: 
						return "<>";
					case Comparisons.GreaterThan: 
						return ">";
					case Comparisons.GreaterThanOrEqual:
						return ">=";
					case Comparisons.LessThan: 
						return "<";
					case Comparisons.LessThanOrEqual:
						return "<=";
					case Comparisons.Like:
						throw new Exception("SQLComparison does not support Comparisons.Like");
					case Comparisons.BeginsWith:
						throw new Exception("SQLComparison does not support Comparisons.BeginsWith");
					case Comparisons.IsNull:
						throw new Exception("SQLComparison does not support Comparisons.IsNull");
					case Comparisons.IsNotNull:
						throw new Exception("SQLComparison does not support Comparisons.IsNotNull");
					default:
						return "=";
				}
			}
		}

		public string Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		// constructor
		public Predicate(XmlNode node)
		{
			build(node);
		}

		public Predicate(string name, string theType, Comparisons comparison, string theValue)
		{
			mName = name;
			mType = theType;
			mComparison = comparison;
			mValue = theValue;
		}

		public Predicate(string name, string theType, Comparisons comparison, DateTime theValue)
		{
			mName = name;
			mType = theType;
			mComparison = comparison;
			// The DateTime is stored as the string from ISODateTime.ToZuluString, so Value is a
			// string in every constructor.
			mValue = getValue(theValue);
		}


		public Predicate(BaseColumn baseColumn, Comparisons comparison, string theValue)
		{
			// Name and Type are copied from the column once, at construction.
			mName = baseColumn.Name;
			mType = baseColumn.Type;
			mComparison = comparison;
			mValue = theValue;
			mBaseColumn = baseColumn;
		}

		public Predicate(BaseColumn baseColumn, Comparisons comparison, DateTime theValue)
		{
			mName = baseColumn.Name;
			mType = baseColumn.Type;
			mComparison = comparison;
			mValue = getValue(theValue);
			mBaseColumn = baseColumn;
		}

		private void build(XmlNode node)
		{
			build(node.Attributes);
			XmlNode childNode = node.FirstChild;
			// The child is optional. Without it, BaseColumn stays null and ToXml writes no nested
			// column markup.
			if (childNode != null)
				mBaseColumn = DraraVan.Columns.Factory.CreateColumn(childNode);
		}

		private void build(XmlAttributeCollection attributes)
		{
			// Name, Type, Comparison and Value are required attributes. Comparison must be an
			// exact Comparisons member name, or Enum.Parse throws.
			mName = attributes["Name"].Value;
			mType = attributes["Type"].Value;
			mComparison = (Comparisons)Enum.Parse(typeof(Comparisons), attributes[cComparison].Value);
			mValue = attributes["Value"].Value;
			// CloseNesting is optional. When it is absent, or when bool.TryParse rejects its text,
			// the field is false.
			XmlNode test = attributes[cCloseNesting];
			if (test != null)
				bool.TryParse(test.Value, out mCloseNesting);
		}

		private string getValue(DateTime dateTime)
		{
			ISODateTime iso = new ISODateTime(dateTime);
			return iso.ToZuluString();
		}

		private DateTime initialDateTime()
		{
			// Truncates the current local time to midnight, the base from which every relative
			// keyword is measured.
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, DateTimeKind.Local);
			return dateTime;
		}

		private DateTime applyUtcOffset(DateTime dateTime)
		{
			// Adds the zone's UTC offset one component at a time. With an offset of +02:00 a local
			// midnight becomes 02:00, and with -05:00 it becomes 19:00 of the previous day.
			TimeSpan span = System.TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
			dateTime = dateTime.AddHours(span.Hours);
			dateTime = dateTime.AddMinutes(span.Minutes);
			dateTime = dateTime.AddSeconds(span.Seconds);
			return dateTime;
		}

		/// <summary>
		/// Returns the first bound for a relative keyword. For past periods (LastMonth, LastWeek,
		/// Yesterday, BeforeToday, OnOrBeforeToday) this is the upper bound, and otherwise the
		/// lower one. Each result is a new predicate holding only the name, type, comparison and a
		/// culture-formatted DateTime.ToString value, so BaseColumn and CloseNesting are not
		/// carried over. A value that is not a keyword returns this unchanged.
		/// </summary>
		public Predicate AsStartTemporal()
		{
			if (mValue == cLastMonth)
			{
				DateTime dateTime = initialDateTime();
				// The exclusive upper bound of last month is the first day of the current month.
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cLastWeek)
			{
				DateTime dateTime = initialDateTime();
				// Steps back to the most recent Sunday, or stays put when today is Sunday. From a
				// Wednesday it moves back three days.
				while (dateTime.DayOfWeek != DayOfWeek.Sunday)
					dateTime = dateTime.AddDays(-1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cYesterday)
			{
				// Yesterday ends where today begins, at local midnight.
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cTomorrow)
			{
				DateTime dateTime = initialDateTime().AddDays(1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cThisWeek)
			{
				DateTime dateTime = initialDateTime();
				while (dateTime.DayOfWeek != DayOfWeek.Sunday)
					dateTime = dateTime.AddDays(-1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cNextWeek)
			{
				DateTime dateTime = initialDateTime();
				// Jumping a week ahead before walking back lands on next week's Sunday. From a
				// Wednesday, +7 gives next Wednesday and three steps back give the following
				// Sunday. From a Sunday the walk does not move.
				dateTime = dateTime.AddDays(7);
				while (dateTime.DayOfWeek != DayOfWeek.Sunday)
					dateTime = dateTime.AddDays(-1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cThisMonth)
			{
				DateTime dateTime = initialDateTime();
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cNextMonth)
			{
				DateTime dateTime = initialDateTime();
				// AddMonths clamps the day, so the 31st moves to the last day of a 30-day month.
				// Setting day 1 on the next line makes that clamping irrelevant.
				dateTime = dateTime.AddMonths(1);
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}


			if (mValue == cBeforeToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cAfterToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThan, dateTime.ToString());
			}

			if (mValue == cOnOrBeforeToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThanOrEqual, dateTime.ToString());
			}

			if (mValue == cOnOrAfterToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			return this;
		}

		/// <summary>
		/// Returns the second bound of the same range, so that together with AsStartTemporal it
		/// forms a half-open interval. For Today, the interval is on or after today's midnight and
		/// before tomorrow's. Open-ended keywords have no second bound and return null, and a
		/// non-keyword returns this, as AsStartTemporal does.
		/// </summary>
		public Predicate AsFinishTemporal()
		{
			if (mValue == cLastMonth)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddMonths(-1);
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cLastWeek)
			{
				DateTime dateTime = initialDateTime();
				// Going back seven days and then walking to Sunday reaches the Sunday that starts
				// last week. That is one week before the upper bound AsStartTemporal uses.
				dateTime = dateTime.AddDays(-7);
				while (dateTime.DayOfWeek != DayOfWeek.Sunday)
					dateTime = dateTime.AddDays(-1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cYesterday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddDays(-1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.GreaterThanOrEqual, dateTime.ToString());
			}

			if (mValue == cToday)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddDays(1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cTomorrow)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddDays(2);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cThisWeek)
			{
				DateTime dateTime = initialDateTime();
				// Walks forward to Saturday, and one more day gives the next Sunday's midnight as
				// the exclusive end. On a Saturday the loop does not run, and the end is tomorrow.
				while (dateTime.DayOfWeek != DayOfWeek.Saturday)
					dateTime = dateTime.AddDays(1);
				dateTime = dateTime.AddDays(1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cNextWeek)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddDays(7);
				while (dateTime.DayOfWeek != DayOfWeek.Saturday)
					dateTime = dateTime.AddDays(1);
				dateTime = dateTime.AddDays(1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cThisMonth)
			{
				DateTime dateTime = initialDateTime();
				dateTime = dateTime.AddMonths(1);
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}

			if (mValue == cNextMonth)
			{
				DateTime dateTime = initialDateTime();
				// The first day, two months ahead, is the exclusive end of next month.
				dateTime = dateTime.AddMonths(2);
				dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
				dateTime = applyUtcOffset(dateTime);
				return new Predicate(mName, mType, Comparisons.LessThan, dateTime.ToString());
			}


			// An open-ended range is fully described by its start bound.
			if (mValue == cBeforeToday)
				return null;

			if (mValue == cAfterToday)
				return null;

			if (mValue == cOnOrBeforeToday)
				return null;

			if (mValue == cOnOrAfterToday)
				return null;

			return this;
		}

		public string ToXml()
		{
			StringWriter sw = new StringWriter();
			XmlWriter writer = new XmlTextWriter(sw);
			// Writes every scalar field as an attribute, including CloseNesting, so the XML
			// constructor can rebuild the predicate. The column markup is appended unescaped.
			writer.WriteStartElement(cPredicate);

			writer.WriteAttributeString("Name", mName);
			writer.WriteAttributeString("Type", mType);
			writer.WriteAttributeString(cComparison, mComparison.ToString());
			writer.WriteAttributeString("Value", mValue);
			writer.WriteAttributeString(cCloseNesting, mCloseNesting.ToString());
			if (mBaseColumn != null)
				writer.WriteRaw(mBaseColumn.ToXml());

			writer.WriteEndElement();    

			return sw.ToString();
		}

		public string ToCaml()
		{
			StringWriter sw = new StringWriter();
			XmlWriter writer = new XmlTextWriter(sw);
			// The root element is named after the CAML operator. For Title Equals Foo of type
			// Text, the output is an Eq element holding a FieldRef named Title and a Value element
			// of type Text containing Foo.
			writer.WriteStartElement(CamlComparison);

			writer.WriteStartElement("FieldRef");
			// BaseName is written as the FileLeafRef field, and every other name passes through as
			// given.
			if (mName == "BaseName")
				writer.WriteAttributeString("Name", "FileLeafRef");
			else
				writer.WriteAttributeString("Name", mName);
			writer.WriteEndElement();

			// A null test takes no operand, so only the comparison element is closed here. The
			// other branch closes both Value and the comparison element.
			if (mComparison == Comparisons.IsNull || mComparison == Comparisons.IsNotNull)
			{
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("Value");
				writer.WriteAttributeString("Type", mType);

				// if the value is CurrentUser...
				if (IsPersonOrGroup && mValue == cCurrentUser)
				{
					// UserID Element goes here
					writer.WriteStartElement(cCurrentUserCAML);
					writer.WriteEndElement();
				}
				else if (IsDateTime)
				{
					// if value is a valid datetime...
					DateTime dateTime = DateTime.MinValue;
					// Parsing uses the current culture, as the DateTime.ToString values from the
					// temporal methods do. A parsed value is re-emitted through ISODateTime, and
					// unparseable text such as a keyword is written as is.
					if (DateTime.TryParse(mValue, out dateTime))
					{
						// convert it to a Zulu time string
						ISODateTime iso = new ISODateTime(dateTime);
						writer.WriteValue(iso.ToSharePointZuluString());
					}
					else
					{
						// value is not a valid datetime
						writer.WriteValue(mValue);
					}
				}
				else
				{
					writer.WriteValue(mValue);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return sw.ToString();
		}

		/// <summary>
		/// Text that contains a space and is not already wrapped in double quotes needs quoting, so
		/// a multi-word value reaches CONTAINS as one quoted term. Single words and values that are
		/// already quoted are left alone.
		/// </summary>
		private bool needsDoubleQuotes(string test)
		{
			if (test.StartsWith("\"") && test.EndsWith("\""))
				return false;

			if (test.IndexOf(' ') == -1)
				return false;

			return true;
		}

		private static string escapeSqlLiteral(string text)
		{
			if (text == null)
				return null;
			return text.Replace("'", "''");
		}

		private static string quoteSqlIdentifier(string name)
		{
			// Wraps the name in double quotes and doubles any embedded double quote. Null becomes
			// an empty quoted identifier.
			return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
		}

		private static string sqlValueLiteral(string text)
		{
			double number;
			// A value that parses as an invariant-culture number, such as 10 or 1.5e3, is emitted
			// bare. Anything else becomes a single-quoted literal, so O'Brien turns into
			// 'O''Brien', and null becomes two single quotes.
			if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return text;
			return "'" + escapeSqlLiteral(text) + "'";
		}

		public string ToSQL()
		{
			StringBuilder sb = new StringBuilder();

			// Text types always become a CONTAINS test, whatever the Comparison is. For Title with
			// the value annual report, the fragment is CONTAINS("Title", '"annual report"').
			if (IsText)
			{
				if (needsDoubleQuotes(this.Value))
					sb.AppendFormat(@" CONTAINS({0}, '""{1}""')", quoteSqlIdentifier(Name), escapeSqlLiteral(Value));
				else
					sb.AppendFormat(" CONTAINS({0}, '{1}')", quoteSqlIdentifier(Name), escapeSqlLiteral(Value));
			}
			else
			{
				// Other types use the mapped operator. For example, Size GreaterThanOrEqual 10
				// yields "Size" >= 10 after a leading space.
				sb.AppendFormat(" {0} {1} {2}", quoteSqlIdentifier(Name), SQLComparison, sqlValueLiteral(Value));
			}
			return sb.ToString();
		}

		public void ChangeNameTo(string from, string to)
		{
			// The match is exact and case-sensitive, and any other name is left unchanged.
			if (Name == from)
				mName = to;
		}
	}
}
