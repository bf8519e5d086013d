using System;
using System.Diagnostics;
using System.Threading;
using MindManagerViewer.Log;

namespace MindManagerViewer
{
	/// <summary>
	/// Keeps track of the viewer's worker threads.
	/// </summary>
	public class ThreadsManager : IDisposable
	{
		/// <summary>
		/// Numeric values are fixed, and each member maps to exactly one thread field in GetThread
		/// and InitializeThread.
		/// </summary>
		public enum ViewerThreads
		{
			ThreadPolling = 0,
			ThreadDiving = 1,
			ThreadActivatedDocument = 2,
			ThreadActivatedBrowser = 3,
			ThreadDeactivatedDocument = 4,
			ThreadOpenedDocument = 5,
			ThreadClosedDocument = 6,
			ThreadSavedDocument = 7
		}


		/// <summary>
		/// Each field holds at most one thread per kind; starting a new one overwrites the
		/// reference, so the manager no longer tracks the earlier thread.
		/// </summary>
		Thread _threadPolling = null;
		Thread _threadDiving = null;
		Thread _threadActivatedDocument = null;
		Thread _threadActivatedBrowser = null;
		Thread _threadDeactivatedDocument = null;
		Thread _threadOpenedDocument = null;
		Thread _threadClosedDocument = null;
		Thread _threadSavedDocument = null;

		public ThreadsManager()
		{
		}

		/// <summary>
		/// If thread is sleeping abort it to free resources
		/// </summary>
		/// <param name="threadEnum"></param>
		public void AbortThreadIfSleeping(ViewerThreads threadEnum)
		{
			Thread thread = GetThread(threadEnum);
			// ThreadState is a flags value, so this equality matches only a plain sleeping,
			// waiting or joining thread, not one that also carries another flag such as
			// Background.
			if (thread != null && thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
			{
				thread.Abort();
			}
		}

		/// <summary>
		/// Start new apartment thread with setting state, aborting a previous one that is running or sleeping.
		/// </summary>
		/// <param name="target">Start method</param>
		/// <param name="threadParameter">Parameter of start method</param>
		public void StartThread(ViewerThreads threadEnum, ApartmentState threadState, ParameterizedThreadStart target, object threadParameter)
		{
			Thread thread = GetThread(threadEnum);
			// The old thread is aborted without waiting, so its abort handling may still be
			// running while the replacement starts.
			if (thread != null && (thread.ThreadState == System.Threading.ThreadState.Running || thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
				thread.Abort();
			
			thread = InitializeThread(threadEnum, target);
				
			// The apartment state can only be set before Start; setting it afterwards throws.
			thread.SetApartmentState(threadState);
			thread.Start(threadParameter);
			// The logged state is a snapshot and may already be stale when written.
			Trace.WriteLine("Tread state after start - " + thread.ThreadState.ToString());
		}

		/// <summary>
		/// Start new apartment thread after waiting for a previous one that is running or sleeping.
		/// </summary>
		/// <param name="target">Start method</param>
		/// <param name="threadParameter">Parameter of start method</param>
		public void JoinThread(ViewerThreads threadEnum, ApartmentState threadState, ParameterizedThreadStart target, object threadParameter)
		{
			// Same exact-state match as in StartThread; a thread in any other state is replaced
			// without waiting.
			Thread thread = GetThread(threadEnum);
			// Wait for thread
			if (thread != null && (thread.ThreadState == System.Threading.ThreadState.Running || thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
				thread.Join();

			// The new thread is created only after Join returns, so the caller blocks until the
			// previous thread ends.
			thread = InitializeThread(threadEnum, target);
			thread.SetApartmentState(threadState);
			thread.Start(threadParameter);
		}

		/// <summary>
		/// Wait for a running thread to finish.
		/// </summary>
		/// <param name="threadEnum">Thread to wait for</param>
		public void JoinThread(ViewerThreads threadEnum)
		{
			// Only a thread whose state is exactly Running or WaitSleepJoin is waited for.
			Thread thread = GetThread(threadEnum);
			// Wait for thread
			if (thread != null && (thread.ThreadState == System.Threading.ThreadState.Running || thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
				thread.Join();

		}

		private Thread GetThread(ViewerThreads threadEnum)
		{
			// get thread by enum
			switch (threadEnum)
			{
				case ViewerThreads.ThreadPolling:
					return _threadPolling;
				case ViewerThreads.ThreadDiving:
					return _threadDiving;
				case ViewerThreads.ThreadActivatedDocument:
					return _threadActivatedDocument;
				case ViewerThreads.ThreadActivatedBrowser:
					return _threadActivatedBrowser;
				case ViewerThreads.ThreadDeactivatedDocument:
					return _threadDeactivatedDocument;
				case ViewerThreads.ThreadOpenedDocument:
					return _threadOpenedDocument;
				case ViewerThreads.ThreadClosedDocument:
					return _threadClosedDocument;
				case ViewerThreads.ThreadSavedDocument:
					return _threadSavedDocument;
			}
			// Reached only for a value outside the enum; callers then treat the thread as absent.
			return null;
		}

		private Thread InitializeThread(ViewerThreads threadEnum, ParameterizedThreadStart target)
		{
			switch (threadEnum)
			{
				case ViewerThreads.ThreadPolling:
					return _threadPolling = new Thread(target);
				case ViewerThreads.ThreadDiving:
					return _threadDiving = new Thread(target);
				case ViewerThreads.ThreadActivatedDocument:
					return _threadActivatedDocument = new Thread(target);
				case ViewerThreads.ThreadActivatedBrowser:
					return _threadActivatedBrowser = new Thread(target);
				case ViewerThreads.ThreadDeactivatedDocument:
					return _threadDeactivatedDocument = new Thread(target);
				case ViewerThreads.ThreadOpenedDocument:
					return _threadOpenedDocument = new Thread(target);
				case ViewerThreads.ThreadClosedDocument:
					return _threadClosedDocument = new Thread(target);
				case ViewerThreads.ThreadSavedDocument:
					return _threadSavedDocument = new Thread(target);
			}
			// For a value outside the enum no thread is created, and the callers then dereference
			// null.
			return null;
		}


		/// <summary>
		/// Only a thread whose state is exactly Running or WaitSleepJoin is aborted and logged;
		/// unstarted threads are left as they are.
		/// </summary>
		private void AbortThread(Thread thread, string threadName)
		{ 
			// Abort thread
			if (thread != null && (thread.ThreadState == System.Threading.ThreadState.Running || thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
			{
				thread.Abort();
				Logger.Info($"{threadName} aborted.");
			}
		}

		public void Dispose()
		{
			// ActivatedBrowser
			AbortThread(_threadActivatedBrowser, "Browser Activated thread");
			// _threadActivatedDocument
			AbortThread(_threadActivatedDocument, "Document Activated thread");
			// ClosedDocument
			AbortThread(_threadClosedDocument, "Document Closed thread");
			// OpenedDocument
			AbortThread(_threadOpenedDocument, "Document Opened thread");
			// SavedDocument
			AbortThread(_threadSavedDocument, "Document Saved thread");
			// Polling
			AbortThread(_threadPolling, "Polling thread");
			// Diving
			AbortThread(_threadDiving, "Diving thread");
			// DeactivatedDocument
			AbortThread(_threadDeactivatedDocument, "Document Deactivated thread");
			// set threads to null
			_threadActivatedBrowser = null;
			// The references are cleared even for threads that were not aborted, so the manager
			// stops tracking them.
			_threadActivatedDocument = null;
			_threadDeactivatedDocument = null;
			_threadDiving = null;
			_threadOpenedDocument = null;
			_threadPolling = null;
			_threadSavedDocument = null;
			_threadClosedDocument = null;
		}
	}
}
