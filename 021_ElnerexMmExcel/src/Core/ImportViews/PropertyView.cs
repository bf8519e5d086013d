/*
 * Writes a topic's properties through the topic writer during import and can add an auto-calc
 * formula property to the ancestor topics. Each property is paired by position with a column
 * setting. The setting can rename the property to avoid clashing with earlier names, and compact
 * date formats clamp DateTime values. After a successful write, the selected function's formula
 * and result property are added to parents up the tree. The static helpers build the result names
 * and formula text and merge number formats for inherited results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal class PropertyView : TopicView
    {
        /// <summary>The images of the level commands strip that the property column's roll-up button shows.</summary>
        internal enum ImageIndex
        {
            SortAscending = 5,
            SortDescending = 6
        }

        /// <summary>
        /// The settings are read by position: the setting at index i applies to the property at
        /// index i.
        /// </summary>
        IEnumerable<ImportLayout.PropertyColumn> m_settings;

        internal PropertyView(TopicData topicData, ITopicWriter writer, IEnumerable<ImportLayout.PropertyColumn> settings)
            : base(topicData, writer)
        {
            m_settings = settings;
        }

        internal override bool Render()
        {
            bool res = true;

            List<TopicData.Property> properties = m_topicData.Properties;
            // The lambda's returned bool is the write result for that one property; the auto-calc
            // outcome does not change it.
            res = properties.ForEach((p, index) =>
                {
                    ImportLayout.PropertyColumn setting = m_settings.ElementAtOrDefault(index);
                    // Only earlier properties are compared, and they already carry their final
                    // names, because renaming writes back into p.Name. Example: if earlier names
                    // are "Cost" and the name formatted with n=1, a third "Cost" tries n=1, finds
                    // it taken and settles on n=2. The comparison ignores case, so "cost" clashes
                    // with "Cost".
                    if (setting.AutoRenameNameDuplicates)
                    {
                        string uniqueName = p.Name;
                        int n = 0;
                        while (properties.Take(index).Any(c => string.Compare(c.Name, uniqueName, StringComparison.OrdinalIgnoreCase) == 0))
                            uniqueName = string.Format(Properties.Resources.PropertyName_Format, p.Name, ++n);
                        p.Name = uniqueName;
                    }
                    // Only DateTime values in one of the three compact formats are passed through
                    // the matching DataUtils clamp; other formats keep their value unchanged.
                    if (p.Value is DateTime)
                    {
                        switch (p.Format)
                        {
                            case PropertyFormat.DateCompact:
                                p.Value = DataUtils.ClampDate((DateTime)p.Value);
                                break;
                            case PropertyFormat.TimeCompact:
                                p.Value = DataUtils.ClampTime((DateTime)p.Value);
                                break;
                            case PropertyFormat.DateTimeCompact:
                                p.Value = DataUtils.ClampDateTime((DateTime)p.Value);
                                break;
                            default:
                                break;
                        }
                    }
                    bool res1 = m_writer.AddProperty(p);
                    // The auto-calc runs only if the property was written, the setting is not Off,
                    // and the function is among those DataUtils allows for this property's format.
                    if (res1 && setting.AutoCalc != AutoCalcFunction.Off && DataUtils.AccessibleAutoCalcFunctions(p.Format).Any(acf => acf == setting.AutoCalc))
                    {
                        string f = BuildAutoCalcFormula(setting.AutoCalc, p.Name);
                        if (!string.IsNullOrEmpty(f))
                        {
                            // The result property is named "<function title> <property name>" and
                            // uses the default format for the function; it is only a template that
                            // the builders below write into each ancestor.
                            var ap = new TopicData.Property { Name = GetAutoCalcResultName(setting.AutoCalc, p.Name), Format = DataUtils.DefaultPropertyFormat(setting.AutoCalc) };
                            ITopicReader topicReader = m_writer as ITopicReader;
                            if (topicReader != null)
                            {
                                // If the property has no formatting options of its own but its
                                // format supports them, they are copied from the property as found
                                // on the topic after writing, so an inherited result can take them
                                // over.
                                if (p.FormattingOptions == null && DataUtils.HasFormattingOptions(p.Format))
                                {
                                    var pp = topicReader.FindProperty(p.Name);
                                    p.FormattingOptions = pp.FormattingOptions;
                                }
                                bool hasInheritFormat = DataUtils.IsInheritPropertyFormat(setting.AutoCalc);
                                ITopicReader tp = topicReader;
                                List<IMapObject> disposeLater = new List<IMapObject>();
                                try
                                {
                                    // The walk goes up Level ancestors, and at least one. Example:
                                    // Level 3 reaches the parent, grandparent and
                                    // great-grandparent, and each receives the formula. tp moves
                                    // up only when the parent is a topic reader.
                                    for (int i = Math.Max(m_topicData.Level, 1); i > 0; i--)
                                    {
                                        IMapObject op = tp.Parent;
                                        disposeLater.Add(op);
                                        if (op is ITopicReader)
                                        {
                                            ITopicReader tu = op as ITopicReader;
                                            // With an inheriting function the result copies or
                                            // merges the source property's format; otherwise it
                                            // keeps the function's default format.
                                            res = hasInheritFormat ? BuildInheritedAutoCalc(f, ap, p, tu) : BuildAutoCalc(f, ap, tu);
                                            tp = tu;
                                        }
                                    }
                                }
                                finally{
                                    // Every parent object that was fetched is disposed in finally,
                                    // so it is released even if a build throws; the
                                    // null-conditional skips null parents.
                                    disposeLater.ForEach(d => { d?.Dispose(); });
                                }
                            }
                        }
                    }
                    return res1;
                });

            return  res;
        }

        internal static bool HasData(TopicData topicData)
        {
            // Null topic data or a null list gives false.
            return (topicData?.Properties?.Any()).GetValueOrDefault();
        }

        internal static string GetPropertyFormatTitle(PropertyFormat format)
        {
            // Uses the export side's title so both directions show the same text.
            return ExportViews.PropertyColumnView.GetPropertyFormatTitle(format);
        }

        /// <summary>
        /// Maps each function to its localized resource title; a value not listed yields an empty
        /// string.
        /// </summary>
        internal static string GetAutoCalcFunctionName(AutoCalcFunction autoCalc)
        {
            string title = string.Empty;
            switch (autoCalc)
            {
                case AutoCalcFunction.Off:
                    title = Properties.Resources.AutoCalc_Off;
                    break;
                case AutoCalcFunction.Sum:
                    title = Properties.Resources.AutoCalc_Sum;
                    break;
                case AutoCalcFunction.Average:
                    title = Properties.Resources.AutoCalc_Average;
                    break;
                case AutoCalcFunction.Count:
                    title = Properties.Resources.AutoCalc_Count;
                    break;
                case AutoCalcFunction.Min:
                    title = Properties.Resources.AutoCalc_Min;
                    break;
                case AutoCalcFunction.Max:
                    title = Properties.Resources.AutoCalc_Max;
                    break;
            }
            return title;
        }

        internal static string GetAutoCalcResultName(AutoCalcFunction autoCalc, string propertyName)
        {
            // Example: with the Sum title T and the name "Cost" the result is "T Cost"; Off gives
            // an empty string.
            return autoCalc != AutoCalcFunction.Off ? GetAutoCalcFunctionName(autoCalc) + " " + propertyName : string.Empty;
        }

        /// <summary>
        /// Builds "[&lt;result name&gt;] = FN(Descendants[&lt;property&gt;])". Example: Sum on
        /// "Cost" gives "[" + the Sum result name + "] = SUM(Descendants[Cost])". Off or an
        /// unlisted value gives an empty string, and Render then skips the auto-calc.
        /// </summary>
        internal static string BuildAutoCalcFormula(AutoCalcFunction autoCalc, string propertyName)
        {
            string formula = string.Empty;
            switch (autoCalc)
            {
                case AutoCalcFunction.Off:
                    formula = string.Empty;
                    break;
                case AutoCalcFunction.Sum:
                    formula = "[" + GetAutoCalcResultName(autoCalc, propertyName) + "] = SUM(Descendants[" + propertyName + "])";
                    break;
                case AutoCalcFunction.Average:
                    formula = "[" + GetAutoCalcResultName(autoCalc, propertyName) + "] = AVERAGE(Descendants[" + propertyName + "])";
                    break;
                case AutoCalcFunction.Count:
                    formula = "[" + GetAutoCalcResultName(autoCalc, propertyName) + "] = COUNT(Descendants[" + propertyName + "])";
                    break;
                case AutoCalcFunction.Min:
                    formula = "[" + GetAutoCalcResultName(autoCalc, propertyName) + "] = MIN(Descendants[" + propertyName + "])";
                    break;
                case AutoCalcFunction.Max:
                    formula = "[" + GetAutoCalcResultName(autoCalc, propertyName) + "] = MAX(Descendants[" + propertyName + "])";
                    break;
            }
            return formula;
        }

        /// <summary>
        /// Succeeds at once if the topic already has a formula found under the result property's
        /// name. Otherwise it needs the topic to be a writer, and the formula is added only after
        /// the property was added, because of the short-circuit &amp;&amp;.
        /// </summary>
        bool BuildAutoCalc(string formula, TopicData.Property formulaProperty, ITopicReader topic)
        {
            bool res = topic.FindFormula(formulaProperty.Name) != null;
            if (!res)
            {
                ITopicWriter topicWriter = topic as ITopicWriter;
                if (topicWriter != null)
                    res = topicWriter.AddProperty(formulaProperty) && topicWriter.AddFormula(formula) != null;
            }

            return res;
        }

        /// <summary>
        /// Looks up an existing formula by its full text. If found, the existing result property's
        /// format is merged with the source property's format and updated in place. If not found, a
        /// new result property takes its name and ReadOnly from the template and its format and
        /// options from the source property, and the formula is added after it. A topic that is not
        /// a writer gives false.
        /// </summary>
        bool BuildInheritedAutoCalc(string formula, TopicData.Property formulaProperty, TopicData.Property inheritedProperty, ITopicReader topic)
        {
            bool res = false;

            ITopicWriter topicWriter = topic as ITopicWriter;
            if (topicWriter != null)
            {
                TopicData.FormulaInfo formulaInfo = topic.FindFormula(formula);
                if (formulaInfo != null)
                {
                    formulaProperty = EstimateAutoCalcPropertyCommonFormat(formulaInfo.Property, inheritedProperty);
                    if (formulaProperty != null)
                        res = topicWriter.UpdatePropertyFormat(formulaProperty.Name, formulaProperty.Format, formulaProperty.FormattingOptions);
                }
                else
                {
                    formulaProperty = new TopicData.Property { Name = formulaProperty.Name, ReadOnly = formulaProperty.ReadOnly, Format = inheritedProperty.Format, FormattingOptions = inheritedProperty.FormattingOptions};
                    res = topicWriter.AddProperty(formulaProperty) && topicWriter.AddFormula(formula) != null;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns a read-only result property. Equal formats keep the format; currency and
        /// percentage merge their options, and any other equal format gets no options. Currency
        /// with equal symbols keeps the larger decimal count and the representations of the
        /// auto-calc side. Example: 2 and 0 decimals with the same symbol gives 2. Different
        /// symbols fall back to Number with no options. When only one side has options, that same
        /// options object is reused.
        /// </summary>
        static TopicData.Property EstimateAutoCalcPropertyCommonFormat(TopicData.Property autoCalcProperty, TopicData.Property descendantProperty)
        {
            TopicData.Property res = null;

            if (autoCalcProperty.Format == descendantProperty.Format)
            {
                res = new TopicData.Property { Name = autoCalcProperty.Name, Format = autoCalcProperty.Format, ReadOnly = true };
                switch (autoCalcProperty.Format)
                {
                    case PropertyFormat.Currency:
                        var c1 = autoCalcProperty.FormattingOptions as TopicData.Property.CurrencyFormattingOptions;
                        var c2 = descendantProperty.FormattingOptions as TopicData.Property.CurrencyFormattingOptions;
                        bool hasC1 = c1 != null, hasC2 = c2 != null;
                        if (hasC1 && hasC2)
                        {
                            if (c1.CurrencySymbol == c2.CurrencySymbol)
                                res.FormattingOptions = new TopicData.Property.CurrencyFormattingOptions { CurrencySymbol = c1.CurrencySymbol, DecimalPlaces = Math.Max(c1.DecimalPlaces, c2.DecimalPlaces), PositiveRepresentation = c1.PositiveRepresentation, NegativeRepresentation = c1.NegativeRepresentation };
                            else
                                res.Format = PropertyFormat.Number;
                        }
                        else if (hasC1 || hasC2)
                        {
                            res.FormattingOptions = hasC1 ? c1 : c2;
                        }
                        break;
                    case PropertyFormat.Percentage:
                        var p1 = autoCalcProperty.FormattingOptions as TopicData.Property.PercentageFormattingOptions;
                        var p2 = descendantProperty.FormattingOptions as TopicData.Property.PercentageFormattingOptions;
                        bool hasP1 = p1 != null, hasP2 = p2 != null;
                        if (hasP1 && hasP2)
                        {
                            // Example: 1 and 3 decimal places gives 3.
                            res.FormattingOptions = new TopicData.Property.PercentageFormattingOptions { DecimalPlaces = Math.Max(p1.DecimalPlaces, p2.DecimalPlaces) };
                        }
                        else if (hasP1 || hasP2)
                        {
                            res.FormattingOptions = hasP1 ? p1 : p2;
                        }
                        break;
                }
            }
            else
            {
                // Different formats cannot share one format, so the result becomes a plain Number.
                res = new TopicData.Property{ Name = autoCalcProperty.Name, Format = PropertyFormat.Number, ReadOnly = true };
            }
            return res;
        }
    }
}
