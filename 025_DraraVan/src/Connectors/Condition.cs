/*
 * Represents one WHERE-clause term as a conjunction paired with a Predicate, built either from a
 * Condition XML element or directly from both values. The conjunction is written and read by its
 * enum name, so ToXml output parses back through the XML constructor, while CAML output comes
 * entirely from the predicate.
 */
using System;
using System.Xml;
using System.IO;
using DraraVan.Utilities;

namespace DraraVan.Connectors
{
	/// <summary>
	/// <p>Condition XML looks like:</p>
	///		<code>
	///		<Condition conjunction="">
	///			*** additional XML from Predicate
	///		</Condition>
	///		</code>
	/// </summary>
	internal class Condition
	{
		private const string cCondition		= "Condition";
		private const string cConjunction	= "Conjunction";

		/// <summary>
		/// Nested variants map to the same keyword as the plain ones, and any other value yields an
		/// empty string.
		/// </summary>
		public static string GetConjunctionString(Query.Conjunctions conjunction)
		{
			if (conjunction == Query.Conjunctions.And)
				return "And";
			if (conjunction == Query.Conjunctions.NestedAnd)
				return "And";
			if (conjunction == Query.Conjunctions.Or)
				return "Or";
			if (conjunction == Query.Conjunctions.NestedOr)
				return "Or";

			return "";
		}

		private Query.Conjunctions mConjunction;
		private Predicate mPredicate;

		// property accessors
		public Query.Conjunctions Conjunction
		{
			get { return mConjunction; }
		}

		public Predicate Predicate
		{
			get { return mPredicate; }
		}

		public bool NeedsConjunction
		{
			get
			{
				// Only plain And and Or count here. NestedAnd and NestedOr return false, even
				// though GetConjunctionString gives them the same keywords.
				return (mConjunction == Query.Conjunctions.And ||
					mConjunction == Query.Conjunctions.Or);
			}
		}

		public string CamlConjunction
		{
			get { return GetConjunctionString(mConjunction); }
		}


		public bool EmailInPredicate
		{
			get
			{
				return mPredicate.IsPersonOrGroup && General.IsEmail(mPredicate.Value);
			}
		}

		// constructors
		public Condition(XmlNode node)
		{
			build(node);
		}

		public Condition(Query.Conjunctions conjunction, Predicate predicate)
		{
			mConjunction = conjunction;
			mPredicate = predicate;
		}

		private void build(XmlNode node)
		{
			build(node.Attributes);
			// The first child must be the Predicate element, and any later children are ignored.
			XmlNode childNode = node.FirstChild;
			mPredicate = new Predicate(childNode);
		}

		private void build(XmlAttributeCollection attributes)
		{
			// The attribute name is matched case-sensitively. Enum.Parse throws unless the value
			// is an exact Conjunctions member name.
			string test = attributes[cConjunction].Value;
			mConjunction = (Query.Conjunctions)Enum.Parse(typeof(Query.Conjunctions), test);
		}

		public string ToXml()
		{
			StringWriter sw = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(sw);
			writer.WriteStartElement(cCondition);

			writer.WriteAttributeString(cConjunction, mConjunction.ToString());
			// The predicate markup goes in unescaped as the element's content.
			writer.WriteRaw(mPredicate.ToXml());

			writer.WriteEndElement();    

			return sw.ToString();
		}

		public string ToInnerCaml()
		{
			return mPredicate.ToCaml();
		}
	}
}
