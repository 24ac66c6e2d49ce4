using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using EvdeRex.HiQNet;
using EvdeRex.HiQNet.Core;

namespace PRILALIO
{
    /// <summary>
    /// Reports one parameter change: the sender's HiQnet address, the parameter number and its new
    /// value.
    /// </summary>
    public class ParamChangedEventArgs : EventArgs
    {
        public ParamChangedEventArgs(string HiQ, int param, int value)
        {
            HiQNetAddress = HiQ;
            Param = param;
            Value = value;
        }

        //Properties
        //IP address of the sender
        public string HiQNetAddress { get; set; }
        //Parameter
        public int Param { get; set; }
        //New Value
        public int Value { get; set; }
    }

    /// <summary>
    /// Per-socket receive state for asynchronous reads. The buffer is reused for each read, so data
    /// that must outlive one read is copied into dataIn.
    /// </summary>
    public class StateObject
        {
            // Client socket
            public System.Net.Sockets.Socket workSocket = null;
            // Size of receive buffer
            public const int BufferSize = 1024;

            // Receive buffer
            public byte[] buffer = new byte[BufferSize];
            //buffer to hold the data sometimes we have more than one socket at 
            //a time maybe if its a large amount of data? it does split the data
            //in a fashion that might have the first part break the SBCR:EBCR 
            //protocol and cause our data to be lost. so figuring out if
            //more data is coming would help keep our library from loosing
            //data / missing it. 
            public byte[] dataIn = new byte[0];
            
            // Received data string
            public StringBuilder sb = new StringBuilder();
        }

        /// <summary>
        /// Subscription updates received when listening to a discovery packet
        /// /127.0.0.x or a multicast address
        /// </summary>
        public class SVSetEventArgs : EventArgs
        {
            /// <summary>
            /// Wraps one received message so handlers get it unchanged.
            /// </summary>
            public SVSetEventArgs(HiQNetMessage message)
            {
                ReceivedMessage = message;
            }
            //Received Message
            public HiQNetMessage ReceivedMessage { get; set; }
        }
}
