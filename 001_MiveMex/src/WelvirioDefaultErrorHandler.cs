/*
 * Reports an error to the console, an appended log file and a message box, with each step chosen
 * by WelvirioErrorType. Error forwards to the static ReportError, which takes the type as a raw
 * int. Debug errors get no beep and no dialog, and warnings are not logged. A stack trace is
 * collected only for internal or user errors whose matching WelvirioGlobal flag is set. The log
 * path is resolved once and kept in a static field that all instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows.Forms;

using System.IO;
using System.Media; // SystemSounds

namespace MiveMex {
//----------------------------------------------------------------------------
// Internal WelvirioDefaultErrorHandler class
//----------------------------------------------------------------------------

class WelvirioDefaultErrorHandler : WelvirioErrorHandler
{
  /// <summary>
  /// Set on the first logged error and reused after that, so later changes to the environment
  /// variables have no effect.
  /// </summary>
  static string log_filename;

  public void Error( string message, WelvirioErrorType type, Exception e )
  { ReportError( message, (int)type, e ); }

  /// <summary>
  /// Keeps the debugger from stepping into this method.
  /// </summary>
  [DebuggerHidden]
  internal static void ReportError( string message, int error_type,
				    Exception exception )
  {
    if( error_type == (int)WelvirioErrorType.ERROR_INTERNAL )
      message = "INTERNAL ERROR: " + message;

    if( error_type != (int)WelvirioErrorType.ERROR_DEBUG )
      SystemSounds.Beep.Play();

    Console.WriteLine( message );

    string exception_message = null;
    if( exception != null )
    {
      exception_message = exception.Message;
      if( exception_message != null )
	Console.WriteLine( "Caught exception: " + exception_message );
    }

    // Collect stack trace.
    //
    string stacktrace = null;
    // For example, a user error while throw_exception_on_error is false gets no trace, so it is
    // logged and shown without one.
    if( ( error_type == (int)WelvirioErrorType.ERROR_INTERNAL &&
	  WelvirioGlobal.throw_exception_on_system_error ) ||
	( error_type == (int)WelvirioErrorType.ERROR_USER &&
	  WelvirioGlobal.throw_exception_on_error ) )
    {
      if( exception != null )
      {
        stacktrace = exception.StackTrace;
        Console.WriteLine( "Exception stack trace:" );
	Console.WriteLine( stacktrace );
      }
      else
      {
	// With no exception to take a trace from, the current call stack is captured instead.
	stacktrace = WelvirioObject.GetStackTraceAsString();
        Console.WriteLine( "Stack trace for diagnostics (no exception " +
	                   "thrown):" );
        Console.WriteLine( stacktrace );
      }
    }

    if( error_type != (int)WelvirioErrorType.ERROR_WARNING ) // log the error
    {
      if( log_filename == null )
      {
	// save to WELVIRIO_LOG_DIR if defined, else WELVIRIO_DIR_3_4 or WELVIRIO_DIR,
	// otherwise to the current directory.
	//
	string log_dir = Environment.GetEnvironmentVariable( "WELVIRIO_LOG_DIR" );
	// The first variable that is defined wins, in the order WELVIRIO_LOG_DIR, WELVIRIO_DIR_3_4,
	// WELVIRIO_DIR.
	if( log_dir == null )
	  log_dir = Environment.GetEnvironmentVariable( "WELVIRIO_DIR_3_4" );
	if( log_dir == null )
	  log_dir = Environment.GetEnvironmentVariable( "WELVIRIO_DIR" );

	// For example, WELVIRIO_LOG_DIR=/tmp gives /tmp/welvirio_error.log; with no variable defined,
	// the file lands in the current directory.
	if( log_dir != null )
	  log_filename = log_dir + "/welvirio_error.log";
	else
	  log_filename = "welvirio_error.log";
      }

      // Any failure to open or write the log is swallowed, so the dialog below is still shown.
      try
      {
	using( FileStream stream = new FileStream( log_filename,
				     FileMode.Append, FileAccess.Write ) )
	{
	  using( StreamWriter error_log = new StreamWriter( stream ) )
	  {
	    error_log.WriteLine( message );
	    if( exception_message != null )
	      error_log.WriteLine( "Caught exception: " + exception_message );
	    if( stacktrace != null )
	    {
	      error_log.WriteLine( exception != null ?
				   "Exception stack trace:" :
				   "Error stack trace:" );
	      error_log.WriteLine( stacktrace );
	    }
	  } // using error_log
	} // using stream
      }
      catch( Exception )
      {}
    }

    if( error_type != (int)WelvirioErrorType.ERROR_DEBUG )
    {
      // The type check repeats the one above; a trace exists only for these two types.
      bool has_stack_trace = stacktrace != null &&
			     ( error_type == (int)WelvirioErrorType.ERROR_INTERNAL ||
			       error_type == (int)WelvirioErrorType.ERROR_USER );

      if( exception_message != null )
      {
	// The two generic unhandled-exception messages get the exception text on its own line without
	// the "Exception:" label.
	if( message != null &&
	    ( message.Equals( "Unhandled Forms exception",
			      StringComparison.Ordinal ) ||
	      message.Equals( "Unhandled exception",
			      StringComparison.Ordinal ) ) )
	  message += "\n" + exception_message;
	else
	  message += "\nException: " + exception_message;
      }
      if( has_stack_trace )
	message += "\nPress OK to see a stack trace";

      // Only warnings get the warning title and icon; every other displayed type is shown as an
      // error.
      string title = error_type == (int)WelvirioErrorType.ERROR_WARNING ?
	             "WELVIRIO Toolkit Warning" : "WELVIRIO Toolkit Error";
      MessageBoxIcon icon = error_type == (int)WelvirioErrorType.ERROR_WARNING ?
	                    MessageBoxIcon.Warning : MessageBoxIcon.Error;

      // OKCancel is offered only when a trace exists, and OK then opens a second box holding that
      // trace.
      DialogResult result = MessageBox.Show( message, title,
		   has_stack_trace ? MessageBoxButtons.OKCancel :
		   MessageBoxButtons.OK, icon );

      if( has_stack_trace && result == DialogResult.OK )
      {
	string stack;
	if( exception_message != null )
	  stack = "Exception: " + exception_message +
		  "\nStack Trace:\n" + stacktrace;
	else
	  stack = "Error Stack Trace:\n" + stacktrace;

	MessageBox.Show( stack, title, MessageBoxButtons.OK, icon );
      }
    }
  }
}

}
