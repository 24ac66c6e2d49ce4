/*
 * Keeps a node address as a byte list that can be built from a hex string, a byte array, an
 * existing list or a 16-bit number. It gives the address back as hex text or as the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeRex.HiQNet.Core
{
    public class NodeAddress
    {
        public NodeAddress(string address)
        {
            this._byteList = HiQNetUtilities.HexStringToByteList(address);
        }

        /// <summary>
        /// A null array leaves _byteList null. ToString then throws, and GetBytes returns null.
        /// </summary>
        public NodeAddress(byte[] address)
        {
            if (address != null)
            {
                this._byteList = new List<byte>(address);
            }
        }

        /// <summary>
        /// Keeps the caller's list object, so later changes to that list change this address too.
        /// </summary>
        public NodeAddress(List<byte> address)
        {
            this._byteList = address;
        }

        public NodeAddress(UInt16 address)
        {
            this._byteList = HiQNetUtilities.Int16ToBigEndianByteList(address);
        }
        
        /// <summary>
        /// The only state of the class. Every constructor and member reads or writes this field.
        /// </summary>
        private List<byte> _byteList;

        public override string ToString()
        {
            return HiQNetUtilities.ByteListToHexString(this._byteList, this._byteList.Count, false);
        }

        /// <summary>
        /// Returns the internal list, not a copy.
        /// </summary>
        public List<byte> GetBytes()
        {
            return this._byteList;
        }
    }
}
