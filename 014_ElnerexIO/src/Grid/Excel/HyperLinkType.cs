namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// What a hyperlink text points at, as <see cref="ExcelUtils.GetHyperLinkType" /> finds it.
    /// </summary>
    public enum HyperLinkType
    {
        /// <summary>Empty or not a link.</summary>
        _Invalid = 0,
        /// <summary>An absolute URI such as http://, https:// or ftp://.</summary>
        Uri = 1,
        /// <summary>A host name without a scheme, such as www.example.com.</summary>
        UriOrDocument = 2,
        /// <summary>A local file or folder: a drive path, a relative path or a file:// URI.</summary>
        _File = 3,
        /// <summary>A network share path (\\server\share\...).</summary>
        Network = 4,
        /// <summary>A bare e-mail address.</summary>
        Email = 5,
        /// <summary>A mailto: URI.</summary>
        _Email = 6,
        /// <summary>The name the import wizard uses for <see cref="_File" />.</summary>
        File = _File
    }
}
