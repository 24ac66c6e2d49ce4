/*
 * Holds a one-byte virtual-device address, built from a byte or from hex text of which only the
 * first parsed byte is kept. It is rendered as two lowercase hex digits or as a one-element byte
 * list.
 */
using System.Collections.Generic;

namespace EvdeRex.HiQNet.Core
{
    public class VirtualDeviceAddress
    {
        #region Private Variables
        private byte _virtualDevice;
        #endregion

        #region Ctor
        public VirtualDeviceAddress(string virtualDeviceAddress)
        {
            var bytes = HiQNetUtilities.HexStringToByteArray(virtualDeviceAddress);
            // Empty input leaves the default value of zero.
            if (bytes.Length > 0)
                _virtualDevice = bytes[0];

        }

        public VirtualDeviceAddress(byte virtualDeviceAddress)
        {
            _virtualDevice = virtualDeviceAddress;
        }
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return _virtualDevice.ToString("x2");
        }

        public static List<byte> Empty()
        {
            return new List<byte>(){0x00};
        }
        public List<byte> GetBytes()
        {
            return new List<byte>(){_virtualDevice};
        }
        #endregion
    }
}
