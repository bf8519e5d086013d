/*
 * Traversal callback: on reaching an object whose object_type is 43 it stores that object in the
 * WelvirioObjectRef passed as data and returns false, otherwise true.
 */
using System;
using MiveMex;

namespace MiveMex
{
    class WelvirioFindLegend: WelvirioTraverseFunction
    {
        private const int LEGEND_OBJ_TYPE = 43;

        public bool Action(WelvirioObject object_cs, Object data, WelvirioMessage msg )
        {
            if( object_cs.object_type == LEGEND_OBJ_TYPE )
            {
                ((WelvirioObjectRef)data).ptr = object_cs;
                return false;
            }
            
            return true;
        }
    }

  }
