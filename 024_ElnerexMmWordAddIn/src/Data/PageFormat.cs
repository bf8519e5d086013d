/*
 * Wraps an Aspose.Words PageSetup and exposes page width, height and the four margins as plain
 * properties. Each getter and setter goes through a private helper that catches any exception and
 * passes it to the optional Logger instead of rethrowing. A failed read returns 0.0 and a failed
 * write is only logged, so callers get no signal of failure beyond the log.
 */
namespace Elnerex.MmWordAddIn.Data
{
    using Elnerex.AddInLibrary;

    internal class PageFormat
    {
        private Aspose.Words.PageSetup m_rawPage;

        internal PageFormat(Aspose.Words.PageSetup page)
        {
            this.m_rawPage = page;
        }

        /// <summary>
        /// Optional: every helper calls it with the null-conditional operator, so when it is null,
        /// exceptions are swallowed without any record.
        /// </summary>
        internal ILogger Logger { get; set; }

        /// <summary>
        /// Reads and writes go straight to the wrapped PageSetup each time; nothing is cached here,
        /// so a change made through another reference to the same PageSetup shows up on the next
        /// read.
        /// </summary>
        public double Width
        {
            get => this.GetWidth();
            set => this.SetWidth(value);
        }

        public double Height
        {
            get => this.GetHeight();
            set => this.SetHeight(value);
        }

        public double LeftMargin
        {
            get => this.GetLeftMargin();
            set => this.SetLeftMargin(value);
        }

        public double RightMargin
        {
            get => this.GetRightMargin();
            set => this.SetRightMargin(value);
        }

        public double TopMargin
        {
            get => this.GetTopMargin();
            set => this.SetTopMargin(value);
        }

        public double BottomMargin
        {
            get => this.GetBottomMargin();
            set => this.SetBottomMargin(value);
        }

        /// <summary>
        /// Starts at 0.0 so that a throwing read yields 0.0; a width of 0.0 from here may mean
        /// either a real zero or a logged failure.
        /// </summary>
        private double GetWidth()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.PageWidth;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        /// <summary>
        /// Any exception from the assignment is logged and not rethrown, so a rejected width never
        /// reaches the caller as an error.
        /// </summary>
        private void SetWidth(double val)
        {
            try
            {
                this.m_rawPage.PageWidth = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }

        private double GetHeight()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.PageHeight;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        private void SetHeight(double val)
        {
            try
            {
                this.m_rawPage.PageHeight = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }

        private double GetLeftMargin()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.LeftMargin;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        private void SetLeftMargin(double val)
        {
            try
            {
                this.m_rawPage.LeftMargin = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }

        private double GetRightMargin()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.RightMargin;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        private void SetRightMargin(double val)
        {
            try
            {
                this.m_rawPage.RightMargin = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }

        private double GetTopMargin()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.TopMargin;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        private void SetTopMargin(double val)
        {
            try
            {
                this.m_rawPage.TopMargin = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Same pattern as the other getters: 0.0 when reading BottomMargin throws.
        /// </summary>
        private double GetBottomMargin()
        {
            var value = 0.0;
            try
            {
                value = this.m_rawPage.BottomMargin;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return value;
        }

        /// <summary>
        /// Same pattern as the other setters: an exception from setting BottomMargin is logged and
        /// not rethrown.
        /// </summary>
        private void SetBottomMargin(double val)
        {
            try
            {
                this.m_rawPage.BottomMargin = val;
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }
        }
    }
}
