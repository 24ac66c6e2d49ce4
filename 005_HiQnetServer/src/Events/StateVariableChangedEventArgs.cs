/*
 * Event data that carries one HiQNetDICommand, passed to the constructor and replaceable through
 * its setter.
 */
using System;
using EvdeRex.HiQNet.Core;
using HiQNet.DirectInject;

namespace HiQnetServer.Events
{
    public class StateVariableChangedEventArgs : EventArgs
    {
        public HiQNetDICommand Command { get; set; }

        public StateVariableChangedEventArgs(HiQNetDICommand command)
        {
            this.Command = command;
        }
    }
}
