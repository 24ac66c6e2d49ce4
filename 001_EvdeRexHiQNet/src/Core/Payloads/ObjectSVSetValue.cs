/*
 * Pairs a 4-byte destination object address with the list of state-variable values to set there.
 * It parses both from a buffer and serializes them back in the same order.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class ObjectSVSetValue : IByteArray
    {
        public ObjectSVSetValue()
        {
            this.SVList = new MultiSVSet();
        }

        /// <summary>
        /// Also reports through length how many bytes it used, so a caller can step to the next
        /// record in a larger buffer.
        /// </summary>
        public ObjectSVSetValue(byte[] data, ref int length)
        {
            this.ObjDest = new ObjectAddress(data.GetRange(0, 4));
            this.SVList = new MultiSVSet(data.GetRange(4));
            // The total is the 4 address bytes plus the size of the set-value list.
            length = 4 + this.SVList.Length;
        }

        public ObjectSVSetValue(byte[] data)
        {
            this.ObjDest = new ObjectAddress(data.GetRange(0, 4));
            this.SVList = new MultiSVSet(data.GetRange(4));
        }

        public ObjectAddress ObjDest { get; set; }

        public MultiSVSet SVList { get; set; }

        /// <summary>
        /// After the parameterless constructor, ObjDest is still null, so it must be assigned
        /// before this is called.
        /// </summary>
        public byte[] GetBytes()
        {
            return new List<byte[]>() { this.ObjDest.GetBytes(), this.SVList.GetBytes() }.GenerateCommandFromList();
        }
    }
}
