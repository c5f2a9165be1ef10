/*
 * Command value subclass that adds only a private 32-bit integer, cc.
 */
using System;

namespace v1
{
    class CommandFree : ZALTETRA.Command.CommandValue
    {
        private Int32 cc;
    }
    
}
