/*
 * Wraps an Aspose.Words list and exposes its levels as ListLevelSettings wrappers that share this
 * object's Logger.
 */
namespace Elnerex.MmWordAddIn.Data
{
    using System.Collections.Generic;

    using Aspose.Words.Lists;

    using Elnerex.AddInLibrary;

    internal class List
    {
        private Aspose.Words.Lists.List m_list;

        internal List(Aspose.Words.Lists.List list)
        {
            this.m_list = list;
        }

        internal ILogger Logger { get; set; }

        internal Aspose.Words.Lists.List RawList => this.m_list;

        /// <summary>
        /// Builds fresh wrappers on each read, so the Logger must be set before reading for the
        /// levels to get it; if enumeration throws, the exception is logged and the levels wrapped
        /// so far are returned.
        /// </summary>
        public IEnumerable<ListLevelSettings> ListLevels => this.GetLevels();

        private List<ListLevelSettings> GetLevels()
        {
            var list = new List<ListLevelSettings>();
            try
            {
                foreach (Aspose.Words.Lists.ListLevel level in this.m_list.ListLevels)
                {
                    var info = new ListLevelSettings(level)
                    {
                        Logger = this.Logger
                    };
                    list.Add(info);
                }
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return list;
        }
    }
}
