using System;
using System.Windows.Forms;

using Elnerex.MindManager.Interop;
using DraraVan.Connectors;

namespace TelmeTro.Commands
{
    class SPRTFConverter : SPCommand
    {
        private Item _spItem = null;

        private BaseConnector.DraraVanSharePointCallback _rtfConversionCompleted = null;


        public SPRTFConverter(Item spItem, string reporterKeyPath, ref CommandErrors errors) : base(reporterKeyPath, ref errors)
        {
            // With a null item no handler or command name is set up, and startExecution ends the
            // command at once as Successful.
            if (spItem != null)
            {
                _logCmdNamd = "RTFCNV";

                _spItem = spItem;

                // Routes the item's activity reports to this command's reporter when one was
                // supplied.
                if (_galvomexSubReporter != null)
                {
                    _spItem.ActivityReporter = _galvomexSubReporter;
                }

                _rtfConversionCompleted = new BaseConnector.DraraVanSharePointCallback(_spItem_DescriptionRtfUpdated);
                _commandName = Utils.StringFormat(TelmeTro.Operation_ConvertDescrToRTF, _spItem.DisplayName);
                _operation = CommandErrors.SPOperation.GetItemRTF;
            }
        }

        /// <summary>
        /// Returns SPItem instance associated with this command.
        /// </summary>
        public Item SPItem
        {
            get { return _spItem; }
        }

        /// <summary>
        /// Removes DraraVan event handlers and sets related GALVOMEX
        /// objects to to null to allow for garbage collection
        /// upon SPCommand instance disposal.
        /// </summary>
        protected override void disconnectGalvomex()
        {
            try
            {
                if (_spItem != null && _rtfConversionCompleted != null)
                {
                    _spItem.DescriptionRtfUpdated -= _rtfConversionCompleted;
                }
                _rtfConversionCompleted = null;
                _spItem = null;
            }
            catch (System.Exception errExc)
            {
                reportMessage("Error disconnecting GALVOMEX for RTFRetriever.  " + errExc.Message);
            }
        }

        /// <summary>
        /// Event handler invoked upon completion of Item Description HTML to RTF conversion.
        /// </summary>
        /// <param name="sender">Provides access to Item instance for which description RTF conversion was requested</param>
        private void _spItem_DescriptionRtfUpdated(object sender)
        {
            // Reads the stored item, not sender, so this relies on _spItem still being set when
            // the event fires.
            if (!_spItem.Success)
            {
                // The item's own message is passed on as the error text.
                handleError(_spItem.Message);
            }
            else
            { // SharePoint operation completed successfully.
                endExecution(CommandResult.Successful);
            }
        }

        /// <summary>
        /// Performs DraraVan.Connectors.Item operations necessary to convert an item's description HTML
        /// to RTF.  Note that the conversion results (Item.DescriptionRtf) will not be available until the
        /// DraraVan.Connector.Items._descriptionRtfUpdated event has been raised.
        /// </summary>
        protected override bool startExecution()
        {
            try
            {
                base.startExecution();

                if (_spItem != null)
                {
                    // The handler is attached before conversion starts, so a completion raised
                    // during ConvertDescriptionToDescriptionRtf is handled.
                    _spItem.DescriptionRtfUpdated += _rtfConversionCompleted;
                    _spItem.ConvertDescriptionToDescriptionRtf();
                }
                else
                {
                    // Nothing to convert, so the command finishes at once as Successful.
                    endExecution(CommandResult.Successful);
                }

                return true;
            }
            catch (System.Exception errExc)
            {
                // A failure while starting is reported through handleError and signalled by
                // returning false.
                handleError(errExc.Message);
                return false;
            }
        }



    }
}
