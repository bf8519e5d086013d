// Stands in for Aspose.Words (paid key, not used): the enumerations the Word add-in (024) names.
namespace Aspose.Words
{
    public enum ParagraphAlignment { Left, Center, Right, Justify, Distributed, ArabicMediumKashida, ArabicHighKashida, ArabicLowKashida, ThaiDistributed }
    public enum OutlineLevel { Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, BodyText }
    public enum NumberStyle { Arabic, UppercaseRoman, LowercaseRoman, UppercaseLetter, LowercaseLetter, Bullet, None }
    public enum HeaderFooterType { HeaderEven, HeaderPrimary, FooterEven, FooterPrimary, HeaderFirst, FooterFirst }
    public enum BreakType { ParagraphBreak, PageBreak, ColumnBreak, SectionBreakContinuous, SectionBreakNewColumn, SectionBreakNewPage, SectionBreakEvenPage, SectionBreakOddPage, LineBreak }
    public enum BorderType { None, Bottom, Left, Right, Top, Horizontal, Vertical, DiagonalDown, DiagonalUp }
    public enum LineStyle
    {
        None, Single, Thick, Double, Hairline, Dot, DashLargeGap, DotDash, DotDotDash, Triple, ThinThickSmallGap,
        ThickThinSmallGap, ThinThickThinSmallGap, ThinThickMediumGap, ThickThinMediumGap, ThinThickThinMediumGap,
        ThinThickLargeGap, ThickThinLargeGap, ThinThickThinLargeGap, Wave, DoubleWave, DashSmallGap, DashDotStroker,
        Emboss3D, Engrave3D, Outset, Inset
    }
    public enum TextureIndex { TextureNone, TextureSolid }
    public enum StyleIdentifier { Normal = 0, Heading1 = 1, Heading2, Heading3, Heading4, Heading5, Heading6, Heading7, Heading8, Heading9, Toc1 = 19, Toc2, Toc3, Toc4, Toc5, Toc6, Toc7, Toc8, Toc9, User = 4094, Nil = 4095 }
    public enum StyleType { Paragraph, Character, Table, List }
    public enum ImportFormatMode { UseDestinationStyles, KeepSourceFormatting, KeepDifferentStyles }
}

namespace Aspose.Words.Tables
{
    public enum TableAlignment { Left, Center, Right }
    public enum PreferredWidthType { Auto, Percent, Points }
    public enum CellVerticalAlignment { Top, Center, Bottom }
    public enum CellMerge { None, First, Previous }
    public enum AutoFitBehavior { AutoFitToContents, AutoFitToWindow, FixedColumnWidths }
}

namespace Aspose.Words.Lists
{
    public enum ListTrailingCharacter { Tab, Space, Nothing }
    public enum ListTemplate
    {
        BulletDefault, BulletDisk, BulletCircle, BulletSquare, BulletDiamonds, BulletArrowHead, BulletTick,
        NumberDefault, NumberArabicDot, NumberArabicParenthesis, NumberUppercaseRomanDot, NumberUppercaseLetterDot,
        NumberLowercaseLetterParenthesis, NumberLowercaseLetterDot, NumberLowercaseRomanDot,
        OutlineNumbers, OutlineLegal, OutlineBullets, OutlineHeadingsArticleSection, OutlineHeadingsLegal,
        OutlineHeadingsNumbers, OutlineHeadingsChapter
    }
}

namespace Aspose.Words.Fields
{
    public enum FieldType { FieldNone = 0, FieldTOC = 13, FieldTOCEntry = 9, FieldPage = 33, FieldHyperlink = 88, FieldPrivate = 77, FieldSequence = 12, FieldCannotParse = 1, FieldOther = 2 }
}

namespace Aspose.Words.Drawing
{
    public enum WrapType { None, Inline, TopBottom, Square, Tight, Through }
    public enum RelativeVerticalPosition { Margin, Page, Paragraph, Line, TopMargin, BottomMargin, InsideMargin, OutsideMargin }
    public enum RelativeHorizontalPosition { Margin, Page, Column, Character, LeftMargin, RightMargin, InsideMargin, OutsideMargin }
    public enum ShapeType { Image = 75, Rectangle = 1, Line = 20, TextBox = 202 }
}

namespace Aspose.Words.Settings
{
    public enum MsWordVersion { Word2000, Word2002, Word2003, Word2007, Word2010, Word2013, Word2016, Word2019 }
}

namespace Aspose.Words.Saving
{
    public enum OoxmlCompliance { Ecma376_2006, Iso29500_2008_Transitional, Iso29500_2008_Strict }
}

// Namespaces the add-in imports without using a type of them.
namespace Aspose.Words.Notes { internal static class NamespaceMarker { } }
namespace Aspose.Words.Layout { internal static class NamespaceMarker { } }
