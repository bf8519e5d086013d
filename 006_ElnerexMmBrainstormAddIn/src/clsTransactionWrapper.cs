/*
 * Runs a caller-supplied handler inside a host document transaction and waits for it to finish.
 * Execute picks the document (the one given, or else the active one), creates a transaction or
 * reuses the cached one for that document, stores the handler, starts the transaction and polls
 * until it stops executing. The host's Execute event reaches p_Transaction_Execute through the
 * m__Transaction setter's subscription, and that callback invokes the stored handler, so the
 * handler must be stored before Start. Failures in either place are written to the trace instead
 * of thrown. Destroy drops the cached document, transaction and handler.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Elnerex.MmBrainstormAddIn
{
    internal class clsTransactionWrapper
    {

        // TRANSACTION WRAPPER

        private string s__Name;
        private Elnerex.MindManager.Interop.Document m__Document;
        [AccessedThroughProperty("m__Transaction")]
        private Elnerex.MindManager.Interop.Transaction _m__Transaction;
        private TransactionHandler p__Handler;

        /// <summary>
        /// The work to run inside the transaction. It receives the document that the host passes
        /// with the Execute event.
        /// </summary>
        internal delegate void TransactionHandler(Elnerex.MindManager.Interop.Document m_Document);

        /// <summary>
        /// Setting this property moves the Execute subscription to the new transaction, so
        /// replacing or clearing the cache also unhooks the old one.
        /// </summary>
        private Elnerex.MindManager.Interop.Transaction m__Transaction
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _m__Transaction;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_m__Transaction != null)
                    _m__Transaction.Execute -= p_Transaction_Execute;

                _m__Transaction = value;

                if (_m__Transaction != null)
                    _m__Transaction.Execute += p_Transaction_Execute;
            }
        }

        internal clsTransactionWrapper(string s_Name)
        {
            m__Document = null;
            m__Transaction = null;
            s__Name = s_Name;
        }

        /// <summary>
        /// Creates and starts a transaction. Blocks until it's execution is complete.
        /// </summary>
        /// <param name="m_Document">Document object on which to perform this transaction. 
        /// If <c>Nothing</c> is given, the ActiveDocument will be used, if the ActiveDocument is <c>Nothing</c> this method does nothing.</param>
        /// <param name="p_Handler">Subroutine that does the work.</param>
        /// <param name="b_IsUndoable">Allows the transaction to be undone. Default: <c>False</c>.</param>
        /// <param name="s_UndoCaption">Text that will appear in the Undo/Redo menus.</param>
        /// <returns>Returns <c>True</c> if the transaction -has been executed-.</returns>
        internal bool Execute(Elnerex.MindManager.Interop.Document m_Document, TransactionHandler p_Handler, bool b_IsUndoable = false, string s_UndoCaption = "")
        {
            bool b = false;

            try
            {
                // If no document is given and none is open, m_Document stays null and the call
                // returns false without doing anything.
                if (m_Document == null && mdlUtil.m_ApplicationObject.get_Documents(false).Count > 0)
                {
                    m_Document = mdlUtil.m_ApplicationObject.ActiveDocument;
                }

                if (m_Document != null)
                {
                    // A new transaction is created when the document differs from the cached one
                    // or nothing is cached. The caption and undo flag therefore take effect only
                    // at creation; for example, a second call on the same document keeps the first
                    // call's settings.
                    if (!object.ReferenceEquals(m_Document, m__Document) | m__Transaction == null)
                    {
                        m__Document = m_Document;
                        m__Transaction = m__Document.NewTransaction(s_UndoCaption);
                        m__Transaction.IsUndoable = b_IsUndoable;
                    }

                    p__Handler = p_Handler;

                    if (m__Transaction != null)
                    {
                        // A 10 ms pause, then yielding until IsExecuting is false, keeps the call
                        // blocking. A true result means the transaction ran, not that the handler
                        // succeeded, because handler exceptions are caught in the callback.
                        m__Transaction.Start();
                        Thread.Sleep(10);
                        while (m__Transaction.IsExecuting)
                            Thread.Sleep(0);
                        b = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                Trace.WriteLine("clsTransactionWrapper(" + s__Name + ").Execute failed:\r\n" + s__Name + "\r\n" + ex2.Message + "\r\n" + ex2.StackTrace);
                b = false;
                // Clearing the cache here forces the next call to create a fresh transaction.
                m__Transaction = null;
                ProjectData.ClearProjectError();
            }

            return b;
        }

        internal void Destroy()
        {
            if (m__Document != null)
                m__Document = null;

            if (m__Transaction != null)
                m__Transaction = null;

            p__Handler = null;
        }

        private void p_Transaction_Execute(Elnerex.MindManager.Interop.Document m_Document)
        {
            try
            {
                p__Handler(m_Document);
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex = ex2;
                Trace.WriteLine("clsTransactionWrapper(" + s__Name + ") execution callback failed:\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                ProjectData.ClearProjectError();
            }
        }
    }

}
