namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the list templates a list starts from (IDocWriter.StartList).
    /// </summary>
    public enum ListType
    {
        NumberArabicDot, BulletDefault, BulletCircle, BulletSquare, BulletDiamonds, BulletArrowHead, BulletTick,
        NumberDefault, NumberArabicParenthesis, NumberUppercaseRomanDot, NumberUppercaseLetterDot,
        NumberLowercaseLetterParenthesis, NumberLowercaseLetterDot, NumberLowercaseRomanDot, OutlineNumbers,
        OutlineLegal, OutlineBullets, OutlineHeadingsArticleSection, OutlineHeadingsLegal, OutlineHeadingsNumbers,
        OutlineHeadingsChapter
    }
}
