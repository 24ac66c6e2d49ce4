/*
 * Holds one direct-inject subscription: three strings for the state variable, its data and an
 * object address, a 16-bit ID, and a callback that takes a HiQNetDICommand and returns a bool.
 */
using System;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using HiQNet.DirectInject;

namespace HiQnetServer.DirectInject
{
    public class DirectInjectSubscription
    {
        private string _stateVariable;

        public string StateVariable
        {
            get { return _stateVariable; }
            // The setter writes only when the new value differs, and no event or other side effect
            // follows; Data and ObjectAddress behave the same way.
            set
            {
                if (value != _stateVariable)
                {
                    _stateVariable = value;
                }
            }
        }
        private string _data;

        public string Data
        {
            get { return _data; }
            set
            {
                if (value != _data)
                {
                    _data = value;
                }
            }
        }

        private string _ObjectAddress;

        public string ObjectAddress
        {
            get { return _ObjectAddress; }
            set
            {
                if (value != _ObjectAddress)
                {
                    _ObjectAddress = value;
                }
            }
        }

        public UInt16 UniqueSVID { get; set; }

        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public Func<HiQNetDICommand,bool> ChangeAction { get; set; }
    }
}
