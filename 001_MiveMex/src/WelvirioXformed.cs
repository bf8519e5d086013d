/*
 * Gives derived objects one internal link to another WelvirioObject, reachable under two names.
 */
using System.Windows;
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
public abstract class WelvirioXformed: WelvirioObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject xform;
    /// <summary>
    /// Alias for xform, so setting either one changes both.
    /// </summary>
    internal WelvirioObject header_instance { get => xform; set => xform = value; }
}

}
