using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace MiveMex {

// The list and group box widgets of the screen, made like the other WelvirioCS widgets in
// WelvirioCSForms.cs: each passes its window events on to its screen.

/************************************************************************************/
internal class WelvirioCSListBox : ListBox  {

 [DebuggerHidden]
 internal WelvirioCSListBox( WelvirioObject scr_p ) : base()  {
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

 private WelvirioObject scr;
}

/************************************************************************************/
internal class WelvirioCSGroupBox : GroupBox  {

 [DebuggerHidden]
 internal WelvirioCSGroupBox( WelvirioObject scr_p ) : base()  {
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

 private WelvirioObject scr;
}

} // MiveMex
