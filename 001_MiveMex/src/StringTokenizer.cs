using System;
using System.Collections.Generic;

namespace MiveMex
{
/// <summary>
/// Splits a string into tokens at delimiter characters (by default blanks, tabs and line ends);
/// the delimiters themselves are not returned. Written from its callers in WelvirioScript.
/// </summary>
internal class StringTokenizer
{
  readonly List<string> tokens = new List<string>();
  int next;

  internal StringTokenizer( string str ) : this( str, " \t\n\r\f" ) {}

  internal StringTokenizer( string str, char delim ) : this( str, delim.ToString() ) {}

  internal StringTokenizer( string str, string delims )
  {
    if( str != null )
      tokens.AddRange( str.Split( delims.ToCharArray(), StringSplitOptions.RemoveEmptyEntries ) );
  }

  internal bool hasMoreTokens() { return next < tokens.Count; }

  internal int countTokens() { return tokens.Count - next; }

  internal string nextToken()
  {
    if( next >= tokens.Count )
      throw new InvalidOperationException( "No more tokens." );
    return tokens[ next++ ];
  }
}
}
