/*
 * Interprets one line of a text data script against a viewport object. obInterpretMessage
 * tokenizes the command and then does one of four things: sets a double, string or point resource
 * or tag; redraws; manages named records in the viewport's record_array; or, while a record is
 * active, passes the whole line to vpReadRecord. A record is an ordered list of format strings
 * (resource name, type code and a separator in angle brackets). vpReadRecord walks those format
 * strings and takes values from the data line through one shared tokenizer. Syntax errors return
 * false after a warning, while failed resource sets return false without one.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace MiveMex {

  class WelvirioScript {
    /// <summary>
    /// Returns true for null, empty, '#'-prefixed and blank lines and for commands that succeed or
    /// are ignored. Returns false on syntax errors, failed sets, missing or duplicate records, and
    /// print. object_cs must be a WelvirioViewport, because every non-blank line casts it at the
    /// active-record check.
    /// </summary>
    public static bool obInterpretMessage( WelvirioObject object_cs, String message_string, WelvirioObject link )
        {
            WelvirioObject record_object;
            String com_string, res_name, value_char, val1_string, val2_string;
            String val3_string, value;
            double val1, val2, val3;
            int end, status;
            bool write_attr, set_tag = false, return_value = false;

            if( ( message_string == null ) || ( message_string.Length == 0 ) || message_string[ 0 ] == '#' )
                return true;

            StringTokenizer com = new StringTokenizer( message_string );
            if( com.countTokens() == 0 )
                return true;

            com_string = com.nextToken();

            // end_read is tested before the active-record check, which makes it the only command
            // that ends record reading. While a record is active, every other line is treated as
            // data.
            if( com_string == "end_read" ) {
                ( (WelvirioViewport)object_cs ).active_record = null;
                return true;
            }
            if( ( (WelvirioViewport)object_cs ).active_record != null )
                return vpReadRecord( object_cs, ( (WelvirioViewport)object_cs ).active_record, message_string );

            // Because of short-circuiting, set_tag is evaluated and assigned only when the command
            // is not set_value. Later steps test write_attr alone to choose between resource and
            // tag. Example: 'set_value Speed d 12.5' sets the double resource Speed to 12.5.
            if( ( write_attr = ( com_string == "set_value" ) ) || ( set_tag = ( com_string == "set_tag" ) ) ) {
                if( !com.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }
                res_name = com.nextToken();
                if( !com.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }

                value_char = com.nextToken();
                // The type code must be a single character, and only d, s and g are accepted.
                if( value_char.Length != 1 ) {
                    status = 1;
                    goto RETURN;
                }

                switch( value_char[ 0 ] ) {
                    case 'd':
                        if( !com.hasMoreTokens() ) {
                            status = 1;
                            goto RETURN;
                        }
                        value = com.nextToken();
                        try {
                            // InvariantInfo makes '.' the decimal separator whatever the machine's
                            // culture is.
                            val1 = double.Parse( value, NumberFormatInfo.InvariantInfo );
                        }
                        catch( Exception ) {
                            status = 1;
                            goto RETURN;
                        }
                        if( write_attr ) return_value = WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_DOUBLE_VALUE_TYPE, val1, false, false );
                        else return_value = WelvirioResUtil.obSetDTag( object_cs, res_name, val1, false );
                        break;

                    // The string value is the raw remainder of the line, inner spaces included.
                    // Without any further token it is the empty string.
                    case 's':
                        if( !com.hasMoreTokens() )
                            value = "";
                        else {
                            // The value's position is found by searching the raw line for the
                            // command, then for the name after it, then for the code after the
                            // name. Example: in 'set_value Label s hello world' the name is at 10
                            // and 's' at 16, so end becomes 18 and the value is 'hello world'.
                            end = message_string.IndexOf( com_string );
                            if( end == -1 ) {
                                status = 1;
                                goto RETURN;
                            }
                            end = message_string.IndexOf( res_name, end + com_string.Length );
                            if( end == -1 ) {
                                status = 1;
                                goto RETURN;
                            }
                            end = message_string.IndexOf( value_char, end + res_name.Length );
                            if( end == -1 ) {
                                status = 1;
                                goto RETURN;
                            }
                            // Skips the code character plus exactly one separator character; any
                            // extra leading blanks stay in the value.
                            end = end + value_char.Length + 1;
                            value = message_string.Substring( end );
                        }
                        if( write_attr ) return_value = WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_STRING_VALUE_TYPE, value, false, false );
                        else return_value = WelvirioResUtil.obSetSTag( object_cs, res_name, value, false );
                        break;

                    case 'g':
                        // countTokens counts only the remaining tokens, so x, y and z must all
                        // follow the type code.
                        if( com.countTokens() < 3 ) {
                            status = 1;
                            goto RETURN;
                        }
                        val1_string = com.nextToken();
                        val2_string = com.nextToken();
                        val3_string = com.nextToken();

                        try {
                            val1 = double.Parse( val1_string, NumberFormatInfo.InvariantInfo );
                            val2 = double.Parse( val2_string, NumberFormatInfo.InvariantInfo );
                            val3 = double.Parse( val3_string, NumberFormatInfo.InvariantInfo );
                        }
                        catch( Exception ) {
                            status = 1;
                            goto RETURN;
                        }

                        // The temporary point is released with FreeCacheObject right after the
                        // set, on success and on failure alike.
                        WelvirioPoint point = WelvirioUtil.NewPointValue( val1, val2, val3 );

                        if( write_attr )
                            return_value = WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_POINT_VALUE_TYPE, point, false, false );
                        else
                            return_value = WelvirioResUtil.obSetGTag( object_cs, res_name, point, false );

                        if( point != null ) {
                            WelvirioUtil.FreeCacheObject( point, WelvirioResUtil.WELVIRIO_POINT_VALUE_TYPE );
                            point = null;
                        };

                        break;

                    default:
                        status = 1;
                        goto RETURN;
                }

                // A failed set returns false without the syntax warning.
                if( !return_value ) {
                    status = 0;
                    goto RETURN;
                }
            } /* If set_value or set_tag command. */
            else if( com_string == "update" )
                ( (WelvirioViewport)object_cs ).vpUpdateDraw();
            else if( com_string == "reset" ) {
                WelvirioMessage.msChange( object_cs );
                // The reset clears the object's hi_valid flag after the change notification and before
                // redrawing.
                object_cs.hi_valid = false;
                ( (WelvirioViewport)object_cs ).vpUpdateDraw();
            }
            else if( com_string == "sync" )
                ;
            else if( com_string == "@Sync@" )
                ;

            else if( ( write_attr = ( com_string == "get_value" ) ) || ( set_tag = ( com_string == "get_tag" ) ) ) {
                // get_value and get_tag only run this check. With a non-null link they fall
                // through and return true without any query.
                if( link == null ) {
                    WelvirioGlobal.ErrorHandler( "Can't query resources from a script.", WelvirioGlobal.WELVIRIO_WARNING, null );
                    return true;
                }
            }

            else if( com_string == "print" ) {
                // print always warns and returns false.
                WelvirioGlobal.ErrorHandler( "Script Print command is not supported in Java environment.", WelvirioGlobal.WELVIRIO_WARNING, null );
                return false;
            }
            else if( com_string == "nop" )
                ;

            else if( com_string == "get_link_name" )
                ;
            else if( com_string == "set_double" )
                ;

            /* Script commands that work with records. */
            else if( ( com_string == "read_records" ) || ( com_string == "create_record" ) || ( com_string == "delete_record" ) || ( com_string == "add_field" ) ) {
                // Every record command needs a record name. The record array is created empty on
                // first use, so later searches return null instead of failing.
                if( !com.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }
                res_name = com.nextToken();

                if( ( (WelvirioViewport)object_cs ).record_array == null )
                    ( (WelvirioViewport)object_cs ).record_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );

                if( com_string == "read_records" ) {
                    // read_records makes the named record active. Each following line then goes to
                    // vpReadRecord until end_read.
                    record_object = (WelvirioObject)( (WelvirioContainer)( (WelvirioViewport)object_cs ).record_array ).Find( res_name, 0, 0, null, 2, 0 );
                    if( record_object == null ) {
                        WelvirioGlobal.ErrorHandler( "Record <" + res_name + "> doesn't exist, ignoring read_record command.", WelvirioGlobal.WELVIRIO_WARNING, null );
                        return false;
                    }
                    ( (WelvirioViewport)object_cs ).active_record = record_object;
                }
                else if( com_string == "create_record" ) {
                    // A duplicate name is refused with a warning. A new record is an empty string
                    // array named after res_name.
                    if( (WelvirioObject)( (WelvirioContainer)( (WelvirioViewport)object_cs ).record_array ).Find( res_name, 0, 0, null, 2, 0 ) != null ) {
                        WelvirioGlobal.ErrorHandler( "Record <" + res_name + "> already exists, ignoring create_record command.", WelvirioGlobal.WELVIRIO_WARNING, null );
                        return false;
                    }
                    record_object = new WelvirioDynArray( WelvirioContainerType.STRING, 0, 0 );

                    record_object.name = res_name;
                    ( (WelvirioContainer)( (WelvirioViewport)object_cs ).record_array ).Add( record_object, 0, 0, null, null );
                }
                else if( com_string == "delete_record" ) {
                    // '*' flushes every record. An unknown single name is ignored without a
                    // warning and still returns true.
                    if( res_name == "*" )
                        ( (WelvirioBasicContainer)( (WelvirioViewport)object_cs ).record_array ).Flush( 0 );
                    else {
                        record_object = (WelvirioObject)( (WelvirioContainer)( (WelvirioViewport)object_cs ).record_array ).Find( res_name, 0, 0, null, 2, 0 );
                        if( record_object != null )
                            WelvirioUtil.cpDeleteObject( ( (WelvirioViewport)object_cs ).record_array, record_object );
                    }
                }
                else {
                    // add_field appends the remainder of the line after the name and one separator
                    // as a format string. Example: 'add_field R1 Speed d <,>' gives end = 10 + 2 +
                    // 1 = 13 and appends 'Speed d <,>'.
                    record_object = (WelvirioObject)( (WelvirioContainer)( (WelvirioViewport)object_cs ).record_array ).Find( res_name, 0, 0, null, 2, 0 );
                    if( record_object == null ) {
                        WelvirioGlobal.ErrorHandler( "Record <" + res_name + "> doesn't exist, ignoring add_field command.", WelvirioGlobal.WELVIRIO_WARNING, null );
                        return false;
                    }
                    if( !com.hasMoreTokens() ) {
                        status = 1;
                        goto RETURN;
                    }
                    end = message_string.IndexOf( com_string );
                    if( end == -1 ) {
                        status = 1;
                        goto RETURN;
                    }
                    end = message_string.IndexOf( res_name, end + com_string.Length );
                    if( end == -1 ) {
                        status = 1;
                        goto RETURN;
                    }
                    end = end + res_name.Length + 1;
                    value = message_string.Substring( end );
                    /* Can't use obSetTypedResourceGen since type is not known for added fields */
                    ( (WelvirioContainer)record_object ).Add( value, 0, 0, null, null );
                }
                // Every successful record command returns true here, without reaching the shared
                // exit.
                return true;
            }

            /* Unrecognized command */
            else {
                status = 1;
                goto RETURN;
            }
            // Successful sets, update, reset, the no-op commands and get commands with a link all
            // end here with true.
            return true;
            // Status 0 is a failed set and returns quietly. Status 1 is a syntax error and is
            // reported as a warning.
            RETURN:
            switch( status ) {
                case 0: return false;
                case 1:
                    WelvirioGlobal.ErrorHandler( "Syntax error in the data script.", WelvirioGlobal.WELVIRIO_WARNING, null );
                    return false;
                default:
                    WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_INTERNAL_ERROR, null );
                    return false;
            }
        }

        [DebuggerHidden]
        internal static bool vpReadRecord( WelvirioObject object_cs, WelvirioObject record_object, String string_cs ) {
            String res_name, value_char, value, val1_string;
            String val2_string, val3_string, format_string = null;
            double val1, val2, val3;
            int index, count, num_vals, count_start, status;
            char del_char = '\0', type_char, sep_char;
            StringTokenizer record, value_tokenizer = null;
            bool skip_read;

            // The value 10 in object_type marks a list record; anything else is handled as a dynamic
            // array.
            if( record_object.object_type == 10 /* list */)
                count = ( (WelvirioList)record_object ).size;
            else
                count = ( (WelvirioDynArray)record_object ).size;

            // Iteration is reset before the loop. A list starts at its start node and advances
            // with lsGetElemSetNext, while a dynamic array pre-increments current_index from -1,
            // so it reads index 0 first.
            if( record_object.object_type == 10 /* list */)
                ( (WelvirioList)record_object ).current_index = ( (WelvirioList)record_object ).start;
            else
                ( (WelvirioDynArray)record_object ).current_index = -1;

            for( index = 0; index < count; index++ ) {
                String the_string = (String)( record_object.object_type != 10 ?
                    ( (WelvirioDynArray)record_object ).array[ ++( (WelvirioDynArray)record_object ).current_index ] :
                    ( (WelvirioList)record_object ).lsGetElemSetNext() );

                // Null or empty format strings are skipped and consume no values.
                if( ( the_string == null ) || ( the_string.Length == 0 ) )
                    continue;

                record = new StringTokenizer( the_string );

                if( !record.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }
                res_name = record.nextToken();

                if( !record.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }
                value_char = record.nextToken();

                /* Check the third table separator */
                if( !record.hasMoreTokens() ) {
                    status = 1;
                    goto RETURN;
                }
                // The third token must begin with '<', and a longer token must also end with '>'.
                // A lone '<' selects space as the separator; otherwise the character after '<' is
                // used, so '<;>' gives ';'.
                format_string = record.nextToken();
                if( !format_string.StartsWith( "<", StringComparison.Ordinal ) || ( format_string.Length > 1 && !format_string.EndsWith( ">", StringComparison.Ordinal ) ) ) {
                    status = 1;
                    goto RETURN;
                }

                if( format_string.Length == 1 )
                    sep_char = ' ';
                else sep_char = format_string[ 1 ];

                skip_read = false;
                count_start = 0;
                if( value_char.Length == 0 ) {
                    status = 1;
                    goto RETURN;
                }
                else
                    if( value_char.Length >= 2 && value_char[ value_char.Length - 2 ] == 't' ) {
                    type_char = 't';
                    del_char = value_char[ value_char.Length - 1 ];
                }
                else {
                    type_char = value_char[ value_char.Length - 1 ];
                    if( type_char == 't' ) {
                        status = 1;
                        goto RETURN;
                    }
                }

                /* Check if this is a special format for skipping this field. */
                if( value_char[ 0 ] == '*' ) {
                    skip_read = true;
                    count_start++;
                }

                // After any '*', a digit starts a repeat count that runs up to the type code, or
                // up to the code and delimiter for t. Example: for '*2d', count_start is 1 and
                // Substring(1, 3 - 1 - 1) is '2', so two numbers are skipped.
                num_vals = 1;
                if( value_char.Length > 1 )
                    if( char.IsDigit( value_char[ count_start ] ) ) { /* various formats like 5s */
                        try {
                            num_vals = int.Parse( value_char.Substring( count_start, value_char.Length - ( type_char != 't' ? 1 : 2 ) - count_start ), NumberFormatInfo.InvariantInfo );
                        }
                        catch( Exception ) {
                            status = 1;
                            goto RETURN;
                        }
                    }

                /* Use a separate tokenizer since only the part of the telemetry string needs to be tokenized. */
                if( value_tokenizer == null )
                    if( sep_char == ' ' )
                        value_tokenizer = new StringTokenizer( string_cs );
                    else
                        value_tokenizer = new StringTokenizer( string_cs, sep_char );

                // The data-line tokenizer is built once, by the first field that reaches this
                // point. Every later field shares it, so a different separator in a later format
                // string has no effect. The loop runs num_vals times, and a count of 0 reads
                // nothing.
                for( num_vals--; num_vals >= 0; num_vals-- ) {
                    switch( type_char ) {
                        // Each d value uses one token. A value that is not a number is a syntax
                        // error even when '*' skips storing it.
                        case 'd':
                            if( !value_tokenizer.hasMoreTokens() ) {
                                status = 1;
                                goto RETURN;
                            }
                            val1_string = value_tokenizer.nextToken();

                            try {
                                val1 = double.Parse( val1_string, NumberFormatInfo.InvariantInfo );
                            }
                            catch( Exception ) {
                                status = 1;
                                goto RETURN;
                            }
                            if( !skip_read && !WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_DOUBLE_VALUE_TYPE, val1, false, false ) ) {
                                status = 0;
                                goto RETURN;
                            }
                            break;

                        // A g value needs three remaining tokens, read as x, y and z. The point is
                        // released whether or not the set succeeds.
                        case 'g':
                            if( value_tokenizer.countTokens() < 3 ) {
                                status = 1;
                                goto RETURN;
                            }

                            val1_string = value_tokenizer.nextToken();
                            val2_string = value_tokenizer.nextToken();
                            val3_string = value_tokenizer.nextToken();

                            try {
                                val1 = double.Parse( val1_string, NumberFormatInfo.InvariantInfo );
                                val2 = double.Parse( val2_string, NumberFormatInfo.InvariantInfo );
                                val3 = double.Parse( val3_string, NumberFormatInfo.InvariantInfo );
                            }
                            catch( Exception ) {
                                status = 1;
                                goto RETURN;
                            }
                            if( !skip_read ) {
                                WelvirioPoint point = WelvirioUtil.NewPointValue( val1, val2, val3 );

                                if( !WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_POINT_VALUE_TYPE, point, false, false ) ) {
                                    if( point != null ) {
                                        WelvirioUtil.FreeCacheObject( point, WelvirioResUtil.WELVIRIO_POINT_VALUE_TYPE );
                                        point = null;
                                    };

                                    status = 0;
                                    goto RETURN;
                                }

                                if( point != null ) {
                                    WelvirioUtil.FreeCacheObject( point, WelvirioResUtil.WELVIRIO_POINT_VALUE_TYPE );
                                    point = null;
                                };

                            }
                            break;

                        case 's':
                            if( !value_tokenizer.hasMoreTokens() ) {
                                status = 1;
                                goto RETURN;
                            }
                            value = value_tokenizer.nextToken();

                            if( !skip_read && !WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_STRING_VALUE_TYPE, value, false, false ) ) {
                                status = 0;
                                goto RETURN;
                            }
                            break;

                        // Takes the next token, splits it again on the field's delimiter and
                        // stores only the first piece.
                        case 't':
                            if( !value_tokenizer.hasMoreTokens() ) {
                                status = 1;
                                goto RETURN;
                            }

                            value = value_tokenizer.nextToken();
                            StringTokenizer v = new StringTokenizer( value, del_char );

                            if( !v.hasMoreTokens() ) {
                                status = 1;
                                goto RETURN;
                            }
                            value = v.nextToken();

                            if( !skip_read && !WelvirioResUtil.obSetTypedResourceGen( object_cs, res_name, WelvirioResUtil.WELVIRIO_STRING_VALUE_TYPE, value, false, false ) ) {
                                status = 0;
                                goto RETURN;
                            }
                            break;

                        // A u field consumes no value and redraws the viewport at this place in
                        // the field order.
                        case 'u':
                            ( (WelvirioViewport)object_cs ).vpUpdateDraw();
                            break;

                        // An unknown type code fails without a warning.
                        default:
                            status = 0;
                            goto RETURN;
                    }
                }
            }

            return true;

            // Fields applied before the failing one keep their new values. Status 1 alone produces
            // the syntax warning.
            RETURN:
            switch( status ) {
                case 0:
                    break;
                case 1:
                    WelvirioGlobal.ErrorHandler( "Syntax error in the data script.", WelvirioGlobal.WELVIRIO_WARNING, null );
                    break;
                default:
                    WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_INTERNAL_ERROR, null );
                    break;
            }
            return false;
        }
    }

    /// <summary>
    /// A doubly linked list node with data and info slots. init clears all four fields and returns
    /// the same node, so a caller can reset and use it in one expression.
    /// </summary>
    class WelvirioListNode {
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioListNode next;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioListNode prev;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal Object data;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal Object info;

        [DebuggerHidden]
        internal WelvirioListNode init() {
            next = null;
            prev = null;
            data = null;
            info = null;
            return this;
        }
    }
}
