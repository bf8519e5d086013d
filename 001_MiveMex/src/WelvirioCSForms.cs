/*
 * Wraps WinForms controls (a text box, a form, a user control, horizontal and vertical scroll
 * bars, a button, a check box, a combo box and a label) so that each one reports its paint, move,
 * client-size, visibility, focus, mouse and key events to WelvirioCS.scSendEvent, together with
 * the WelvirioObject passed to its constructor. Each On* override lets the base class raise its
 * normal event first, then forwards the same event-args object with a numeric code that is the
 * same for a given event in every class; for example, mouse down is 9 and key up is 13. The form
 * and the user control switch to unbuffered, opaque user painting, so drawing done through the
 * forwarded paint args goes straight to the window. The text box also wraps its message handling
 * in the WelvirioXScreen.TextBoxLock counter and moves the caret on the first focus after each
 * Text assignment, and the form hands user-initiated closes to WelvirioXScreen.ProcessDeleteWindow
 * instead of closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace MiveMex  {
/// <summary>
/// A TextBox that forwards the shared event codes and adds two behaviours: it counts nesting of its
/// own message processing, and it applies a one-time caret rule on the first focus after each Text
/// assignment.
/// </summary>
internal class WelvirioCSTextBox : TextBox  {

 /// <summary>
 /// The debugger steps over this constructor. Size requests below the 5 by 5 minimum are raised to
 /// it, so a requested 0 by 20 becomes 5 by 20. scr is stored as given and passed with every
 /// forwarded event, so a null here reaches scSendEvent as null.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSTextBox( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    // Calling the base first raises the ordinary Paint event, so Paint subscribers draw before the
    // code-0 handler receives the same PaintEventArgs and its Graphics.
    base.OnPaint( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    // Code 4 is sent after the base has raised Move, so Location already holds the new position.
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    // Code 5 follows client-area size changes, which can differ from outer size changes when the
    // border or scroll bars change.
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    // One override covers both directions. Visible is read after the base handler and selects 2
    // when the control is shown and 3 when it is hidden.
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    // Code 8 is sent for every mouse move the control receives, so the receiving handler runs at
    // the rate of mouse input.
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    // Code 12 carries the typed character in KeyPressEventArgs. WinForms raises KeyDown (11),
    // KeyPress (12) and KeyUp (13) in that order, so the codes arrive in ascending order for one
    // keystroke.
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )   {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void WndProc( ref Message m )  {
    // TextBoxLock is a static counter shared with WelvirioXScreen. It is raised for the duration
    // of each message this box handles, and a message handled re-entrantly inside base.WndProc
    // raises it further. When each call returns normally it is back at its previous value, so a
    // nonzero value means some text box is inside its message handling.
    WelvirioXScreen.TextBoxLock++;
    base.WndProc( ref m );
    WelvirioXScreen.TextBoxLock--;
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    // Records whether the caret should be moved once the focus callback has run. It stays false on
    // every focus except the qualifying first one.
    bool select_after = false;

    // selection_set marks that the first focus since the last Text assignment has been seen. It is
    // set even when the inner test fails, so a box first focused while a mouse button is down is
    // not adjusted on later focuses until Text is assigned again.
    if( !selection_set )  {
       selection_set = true;
       // Control.MouseButtons cast to int is 0 only when no mouse button is held. The rule
       // therefore applies only when focus arrives with an empty selection and without a button
       // pressed.
       if( SelectionLength == 0 && ( int )MouseButtons == 0 )  {
          /* If default selection, clear it - select after the GOT_FOCUS callback. */

          select_after = true;
       }
    }

    base.OnGotFocus( event_cs );
    // Code 15 is forwarded while the selection is still as it was when focus arrived.
    WelvirioCS.scSendEvent( scr, event_cs, 15 );

    // Because this runs after scSendEvent, it overrides any selection the callback made. For
    // example, with Text "hello" and nothing selected, SelectionStart becomes 5 and DeselectAll
    // sets the length to 0, leaving the caret after the last character.
    if( select_after )  {
       SelectionStart = Text.Length;
       DeselectAll();
    }
 }

 /// <summary>
 /// Reading Text returns the base value and leaves selection_set alone; only assignment re-arms the
 /// caret rule.
 /// </summary>
 public override String Text  {
    get  {
       return base.Text;
    }
    set  {
       base.Text = value;
       // Clearing the flag after every assignment, including assigning the same string, makes the
       // next focus treat the box as not yet focused.
       selection_set = false;
    }
 }

 /// <summary>
 /// The object passed to scSendEvent with every event from this box; it is fixed at construction.
 /// </summary>
 private WelvirioObject scr;

/// <summary>
/// Hidden from the debugger's variable windows. Since it is internal, other code in the assembly
/// can set it to true to skip the caret rule on the next focus, or to false to re-arm it.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
 internal bool selection_set = false;

}


/************************************************************************************/
internal class WelvirioCSShell : Form  {

 /// <summary>
 /// A Form that forwards the shared codes and intercepts user-initiated closes. Its scr must
 /// satisfy the cast in OnFormClosing whenever it is not null.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSShell( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
    // UserPaint with AllPaintingInWmPaint does all drawing in the paint pass through OnPaint.
    // Opaque skips background erasing, so any area the Paint subscribers and the code-0 handler do
    // not draw is not cleared. ResizeRedraw invalidates the whole client area on every resize.
    SetStyle( ControlStyles.UserPaint | ControlStyles.Opaque |
              ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true );
    // With both double-buffer styles off, the Graphics in the forwarded PaintEventArgs draws
    // directly to the window rather than to an off-screen bitmap. The two property assignments
    // below set the same states through the public properties.
    SetStyle( ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false );
    ResizeRedraw = true;
    DoubleBuffered = false;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // Since the background is not erased, the shell's visible content comes only from Paint
    // subscribers and this code-0 handler.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    // Unlike the text box, the shell forwards code 15 with no selection handling.
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 protected override void OnFormClosing( FormClosingEventArgs event_cs )  {
    // FormClosing subscribers run inside this base call, before the check below. A close with any
    // CloseReason other than UserClosing, or on a shell built with null scr, is left to proceed
    // normally.
    base.OnFormClosing( event_cs );

    // The cast to WelvirioViewported assumes every shell that can be closed by the user was built
    // with such an object. With any other WelvirioObject, the cast throws.
    if( scr != null &&
        event_cs.CloseReason == CloseReason.UserClosing )  {

       // Call exit callbacks
       WelvirioXScreen.ProcessDeleteWindow( ( ( WelvirioViewported ) scr ).viewport );

       // Suppress the default action - the above call will close the basement
       // window if necessary.
       event_cs.Cancel = true;

       return;
    }
 }

 /// <summary>
 /// Used both for forwarding and for the viewport lookup on a user close; null turns off the close
 /// interception.
 /// </summary>
 private WelvirioObject scr;
}

/************************************************************************************/
internal class WelvirioCSUserControl : UserControl  {

 /// <summary>
 /// A UserControl with the same unbuffered, opaque painting setup as the shell, but with no close
 /// handling, for use as a child surface.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSUserControl( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
    // Same styles as the shell: painting happens only through OnPaint, the background is never
    // erased, and resizing repaints the whole client area.
    SetStyle( ControlStyles.UserPaint | ControlStyles.Opaque |
              ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true );
    // Double buffering stays off, so the code-0 handler draws straight to the control's window.
    SetStyle( ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false );
    ResizeRedraw = true;
    DoubleBuffered = false;
 }


 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // Content not drawn by Paint subscribers or the code-0 handler is left as it was, because
    // Opaque suppresses the background pass.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    // Forwards code 15 with no selection handling, as in the shell.
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction and passed with every forwarded event; nothing in this class casts it.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSHScrollBar : HScrollBar  {

 /// <summary>
 /// Horizontal scroll bar forwarding the shared codes. Scroll and ValueChanged reach only ordinary
 /// event subscribers, because this class overrides neither; a handler that needs the position
 /// reads it from the control.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSHScrollBar( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // Forwarded with code 0 like the other controls. This class sets no paint styles, so painting
    // follows the ScrollBar defaults.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    // Shown sends 2 and hidden sends 3, as in every class here.
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction; scSendEvent gets no orientation code, so scr or the control itself is
 /// the only way to tell this bar from a vertical one.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSVScrollBar : VScrollBar  {

 /// <summary>
 /// Vertical counterpart of the horizontal bar, with identical code numbers. Scroll and
 /// ValueChanged are likewise not forwarded through this class.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSVScrollBar( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    // Code 5 fires when the client area changes size, for example when a layout resizes the bar.
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction and passed with every forwarded event.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSButton : Button  {

 /// <summary>
 /// Button forwarding the shared codes. Click has no override here, so a mouse click reaches
 /// scSendEvent only as code 9 followed by code 10, and keyboard activation only as the key codes.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSButton( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // The base call draws the standard button face and raises Paint, so the code-0 handler draws
    // on top of it.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    // Code 9 is sent after the base handler, which has already applied the button's pressed state.
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction and passed with every forwarded event.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSCheckBox : CheckBox  {

 /// <summary>
 /// CheckBox forwarding the shared codes. CheckedChanged has no override, so a handler learns of a
 /// toggle only from the mouse or key codes and must read Checked itself.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSCheckBox( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // The code-0 handler gets the args after the base has drawn the box and raised Paint.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    // Code 10 is sent after the base mouse-up handler has run, so Checked already reflects a
    // click-toggle by then.
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction and passed with every forwarded event.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSComboBox : ComboBox  {

 /// <summary>
 /// ComboBox forwarding the shared codes. SelectedIndexChanged and TextChanged are not overridden,
 /// so selection and text changes reach only ordinary event subscribers.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSComboBox( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    // Code 4 follows a change of Location, for example when a parent lays out its children.
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    // Code 11 is sent after the base handler, so keys that change the selection have already taken
    // effect when the handler runs.
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }
 /// <summary>
 /// Fixed at construction and passed with every forwarded event.
 /// </summary>
 private WelvirioObject scr;
}


/************************************************************************************/
internal class WelvirioCSLabel : Label  {

 /// <summary>
 /// Label forwarding the same codes as the other controls. Its constructor sets only the minimum
 /// size, so its text, alignment and painting stay at the Label defaults.
 /// </summary>
 [DebuggerHidden]
 internal WelvirioCSLabel( WelvirioObject scr_p ) : base()  {
    MinimumSize = new Size( 5, 5 );
    scr = scr_p;
 }

 protected override void OnPaint( PaintEventArgs event_cs )  {
    base.OnPaint( event_cs );
    // The base call draws the label's text and raises Paint before the code-0 handler runs on the
    // same Graphics.
    WelvirioCS.scSendEvent( scr, event_cs, 0 );
 }

 protected override void OnMove( EventArgs event_cs )  {
    base.OnMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 4 );
 }

 protected override void OnClientSizeChanged( EventArgs event_cs )  {
    base.OnClientSizeChanged( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 5 );
 }

 protected override void OnVisibleChanged( EventArgs event_cs )  {
    base.OnVisibleChanged( event_cs );
    // As in each class here, 2 is sent when the label is shown and 3 when it is hidden.
    WelvirioCS.scSendEvent( scr, event_cs, Visible ? 2 :
                                       3 );
 }

 protected override void OnLostFocus( EventArgs event_cs )  {
    base.OnLostFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 14 );
 }

 protected override void OnMouseEnter( EventArgs event_cs )  {
    base.OnMouseEnter( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 6 );
 }

 protected override void OnMouseLeave( EventArgs event_cs )  {
    base.OnMouseLeave( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 7 );
 }

 protected override void OnMouseMove( MouseEventArgs event_cs )  {
    base.OnMouseMove( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 8 );
 }

 protected override void OnMouseDown( MouseEventArgs event_cs )  {
    base.OnMouseDown( event_cs );
    // Mouse codes 9 and 10 are forwarded like any control's, so a label can act as a click target
    // for the scSendEvent handler.
    WelvirioCS.scSendEvent( scr, event_cs, 9 );
 }

 protected override void OnMouseUp( MouseEventArgs event_cs )  {
    base.OnMouseUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 10 );
 }

 protected override void OnKeyPress( KeyPressEventArgs event_cs )  {
    base.OnKeyPress( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 12 );
 }

 protected override void OnKeyDown( KeyEventArgs event_cs )  {
    base.OnKeyDown( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 11 );
 }

 protected override void OnKeyUp( KeyEventArgs event_cs )  {
    base.OnKeyUp( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 13 );
 }

 protected override void OnGotFocus( EventArgs event_cs )  {
    base.OnGotFocus( event_cs );
    WelvirioCS.scSendEvent( scr, event_cs, 15 );
 }

 /// <summary>
 /// Fixed at construction; like the other controls, the label keeps no state of its own beyond this
 /// reference.
 /// </summary>
 private WelvirioObject scr;
}


} // MiveMex
