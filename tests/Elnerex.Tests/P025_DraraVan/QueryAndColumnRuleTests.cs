using System;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;
using Xunit;

namespace Elnerex.Tests.P025
{
    public class QueryAndColumnRuleTests
    {
        static Predicate P(string name, string value) { return new Predicate(name, "Text", Predicate.Comparisons.Equals, value); }

        [Fact]
        public void InnerCaml_NestsConditionsInOrderAndDropsEmptyValues()
        {
            Query query = new Query();
            query.AddPredicate(Query.Conjunctions.And, P("A", "1"));   // the first is always Begin
            query.AddPredicate(Query.Conjunctions.And, P("B", "2"));
            query.AddPredicate(Query.Conjunctions.NestedOr, P("C", "3"));
            query.AddPredicate(Query.Conjunctions.And, P("D", ""));    // empty value: dropped
            string a = P("A", "1").ToCaml(), b = P("B", "2").ToCaml(), c = P("C", "3").ToCaml();
            Assert.Equal("<Where><And>" + a + "<Or>" + b + c + "</Or></And></Where>", query.ToInnerCaml());
        }

        [Fact]
        public void PredicateCaml_MapsNamesUsersAndDates()
        {
            Assert.Equal("<Eq><FieldRef Name=\"FileLeafRef\" /><Value Type=\"Text\">x.doc</Value></Eq>", P("BaseName", "x.doc").ToCaml());
            Assert.Equal("<Eq><FieldRef Name=\"AssignedTo\" /><Value Type=\"User\"><UserID /></Value></Eq>",
                new Predicate("AssignedTo", "User", Predicate.Comparisons.Equals, Predicate.cCurrentUser).ToCaml());
            Assert.Equal("<IsNull><FieldRef Name=\"DueDate\" /></IsNull>", new Predicate("DueDate", "DateTime", Predicate.Comparisons.IsNull, "").ToCaml());
            Assert.Contains("2024-03-01T10:00:00Z", new Predicate("Due", "DateTime", Predicate.Comparisons.Equals, new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc).ToString("o")).ToCaml());
        }

        [Fact]
        public void SearchText_QuotesAndEscapesValues()
        {
            Query query = new Query();
            query.AddPredicate(Query.Conjunctions.Begin, new Predicate("Title", "Text", Predicate.Comparisons.BeginsWith, "Plan"));
            query.AddKeywords("it's \"done\"");
            Assert.Equal("querytext='it''s done'&querytemplate='{searchterms} title:\"Plan*\"'", query.ToRESTQueryText());
            Assert.Contains("FREETEXT(DEFAULTPROPERTIES, 'it''s \"done\"')", query.ToSQLSearchString(new Uri("http://127.0.0.1/")));
        }

        [Fact]
        public void ChoiceMadeByName_FormatsAndTakesFillIn()
        {
            Choice status = new Choice("Status");
            Assert.Equal("Waiting", status.GetFormattedValue("Waiting"));
            Assert.True(status.AllowFillIn);
        }

        [Fact]
        public void StoredDotDecimals_FormatUnderCommaCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("0.25", new Number("Cost").GetFormattedValue("0.25"));
                Assert.Equal("12.5", new Currency("Price").GetFormattedValue("12.5"));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void ColumnValues_ConvertBetweenServerAndClient()
        {
            Number percent = new Number("PercentComplete") { Percentage = true };
            Assert.Equal("0.33", percent.GetServerValue(0.333));
            Assert.Equal("1", percent.GetFormattedValue(1.5));
            Assert.Equal("1", new YesNo("Done").GetServerValue(true));
            Assert.Equal("2024-03-01T00:00:00Z", new DateAndTime("Due").GetServerValue(new DateTime(2024, 3, 1, 15, 30, 0)));
            Assert.Equal("Jane Doe; John Smith", new PersonOrGroup("AssignedTo").GetFormattedValue("1;#Jane Doe;#2;#John Smith"));
            Assert.Equal(0.5, Conversions.ToDouble("float;#0.5"));
            Assert.Equal("Jane Doe", SharePoint.ParseSPMemberToDisplayName("1;#Jane Doe"));
        }
    }
}
