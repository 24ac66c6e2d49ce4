/*
 * Holds a six-byte HiQnet address laid out as a two-byte node, one virtual-device byte and three
 * object bytes. The setters overwrite their slice of the stored array in place, and each requires
 * the array to be six bytes long. The getters copy their slice into a buffer owned by the instance
 * and return that buffer. A later call to the same getter therefore overwrites an array that a
 * caller may still hold. Value renders all the bytes through ByteArrayToHexString.
 */
using System;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core
{
    /// <summary>
    /// HiQnet Specific Data Type
    /// </summary>
    public class HiQNetAddress : DataType<string>, IByteArray
    {
        /// <summary>
        /// These buffers are reused on every getter call; their sizes match the node, virtual and
        /// object slices.
        /// </summary>
        private byte[] _nodeBuffer = new byte[2];
        private byte[] _virtualBuffer = new byte[1];
        private byte[] _objectBuffer = new byte[3];

        public HiQNetAddress(byte[] data)
            : base(data)
        {
            if (data.Length != 6)
                throw new Exception("Invalid byte[] length for this data type");
        }

        /// <summary>
        /// A four-character string is a node-only address and gets eight zeros appended, so "0A01"
        /// becomes "0A0100000000". Any other length is converted unchanged, and if the result is
        /// not six bytes, every setter throws.
        /// </summary>
        public HiQNetAddress(string data)
        {
            //Check to see if it is the proper length, or not
            if (data.Length == 4)
            {
                //No virtual device or object address
                data += "00000000";
            }

            _data = data.HexStringToByteArray();
        }

        #region Overrides of DataType

        public override string Value
        {
            get
            {
                if (_data.Length > 0)
                    return _data.ByteArrayToHexString(false);

                throw new Exception("A value has not been assigned to this data type");
            }
        }
        #endregion

        #region Local Methods

        public void SetNodeAddress(byte[] nodeAddress)
        {
            if (nodeAddress.Length == 2 && _data.Length == 6)
                Array.Copy(nodeAddress, 0, _data, 0, 2);
            else
                throw new InvalidOperationException("Byte array parameter is too short or the HiQnet Address does not have valid data");
        }

        public void SetVirtualAddress(byte[] virtualAddress)
        {
            if (virtualAddress.Length == 1 && _data.Length == 6)
                Array.Copy(virtualAddress, 0, _data, 2, 1);
            else
                throw new InvalidOperationException("Byte array parameter is too short or the HiQnet Address does not have valid data");
        }

        public void SetObjectAddress(byte[] objectAddress)
        {
            if (objectAddress.Length == 3 && _data.Length == 6)
                Array.Copy(objectAddress, 0, _data, 3, 3);
            else
                throw new InvalidOperationException("Byte array parameter is too short or the HiQnet Address does not have valid data");
        }

        /// <summary>
        /// The guards differ by getter: the node needs two stored bytes, the virtual device three,
        /// and the object exactly six.
        /// </summary>
        public byte[] GetNodeAddress()
        {
            if (_data.Length >= 2)
            {
                Array.Copy(_data, 0, _nodeBuffer, 0, 2);
                return _nodeBuffer;
            }
            throw new Exception("HiQNet Address does not have a value at this time");
        }

        public byte[] GetVirtualAddress()
        {
            if (_data.Length >= 3)
            {
                Array.Copy(_data, 2, _virtualBuffer, 0, 1);
                return _virtualBuffer;
            }
            throw new Exception("HiQNet Address does not have a value at this time");
        }

        public byte[] GetObjectAddress()
        {
            if (_data.Length == 6)
            {
                Array.Copy(_data, 3, _objectBuffer, 0, 3);
                return _objectBuffer;
            }
            throw new Exception("HiQNet Address does not have a value at this time");
        }

        public byte[] GetBytes()
        {
            return _data;
        }
        #endregion
    }
}
