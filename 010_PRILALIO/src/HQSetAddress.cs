/*
 * Builds a fixed-layout address message from a device serial number, a two-byte node address, a
 * network id and the bytes of an HQNetworkInfo object. The constructor turns the hex strings into
 * bytes held in public fields. ToByteArray then writes a two-byte big-endian serial length, the
 * serial bytes, the node, the network id and the network info bytes, in that order. If the node
 * has more than four hex digits, the constructor returns early, and node, network id and network
 * info keep their defaults.
 */
using System;
using System.Net.Sockets;
using System.Globalization;



namespace PRILALIO
{
    class HQSetAddress
    {
        public byte[] _NODE = new byte[2];
        public byte _NETWORKID = 0x01;
        public HQNetworkInfo _NETWORKINFO = null;
        public int _SERIALNUMBERBLOCKLENGTH = 0;
        public byte[] _SERIALNUMBER = null;

        public HQSetAddress(string SN, string Node, byte Network, HQNetworkInfo NetInfo)
        {
            // SN is read two hex digits per byte, so "0A1B" gives {0x0A, 0x1B} and a length of 2.
            _SERIALNUMBERBLOCKLENGTH = SN.Length / 2;
            int counter = 0;
            _SERIALNUMBER = new byte[SN.Length / 2];
            for (int i = 0; i < SN.Length; i = i + 2)
            {
                _SERIALNUMBER[counter] = (byte.Parse(Int32.Parse(SN[i].ToString() + SN[i + 1].ToString(), NumberStyles.HexNumber).ToString()));
                counter++;
            }
            // The node is left-padded to four hex digits so it always splits into two bytes: "1F"
            // becomes "001F", which gives {0x00, 0x1F}. Once padded, the length is 4, so none of
            // the later checks fire.
            if (Node.Length == 1)
            {
                Node = "000" + Node;
            }
            if (Node.Length == 2)
            {
                Node = "00" + Node;
            }
            if (Node.Length == 3)
            {
                Node = "0" + Node;
            }
            if (Node.Length > 4)
            {
                return;
            }
            int N1 = Int32.Parse(Node[0].ToString() + Node[1].ToString(), NumberStyles.HexNumber);
            int N2 = Int32.Parse(Node[2].ToString() + Node[3].ToString(), NumberStyles.HexNumber);
            _NODE[0] = (byte.Parse(N1.ToString()));
            _NODE[1] = (byte.Parse(N2.ToString()));
            _NETWORKID = Network;
            _NETWORKINFO = NetInfo;
        }

        /// <summary>
        /// Converts the HiQNetSetAddress object to a byte array.
        /// </summary>
        /// <returns>A byte array of the HiQNetSetAddress object.</returns>
        public byte[] ToByteArray()
        {
            // The size covers 2 length bytes, the serial bytes, 2 node bytes and 1 network id, and
            // reserves 19 bytes for the network info.
            byte[] result = new byte[2 + _SERIALNUMBERBLOCKLENGTH + 2 + 1 + 19];
            string LEN = System.Convert.ToString(_SERIALNUMBERBLOCKLENGTH, 16);
            
            // The serial length is padded to four hex digits to give a high byte and a low byte;
            // 16 serial bytes give "10", then "0010", then 0x00, 0x10. A length above 0xFFFF has
            // more than four digits and returns null.
            if (LEN.Length == 1)
            {
                LEN = "000" + LEN;
            }
            if (LEN.Length == 2)
            {
                LEN = "00" + LEN;
            }
            if (LEN.Length == 3)
            {
                LEN = "0" + LEN;
            }
            if (LEN.Length > 4)
            {
                return null;
            }
            result[0] = (byte.Parse(Int32.Parse(LEN[0].ToString() + LEN[1].ToString(), NumberStyles.HexNumber).ToString()));
            result[1] = (byte.Parse(Int32.Parse(LEN[2].ToString() + LEN[3].ToString(), NumberStyles.HexNumber).ToString()));
            for (int i = 0; i < _SERIALNUMBER.Length; i++)
            {
                result[i + 2] = (_SERIALNUMBER[i]);
            }
            result[_SERIALNUMBERBLOCKLENGTH + 2] = _NODE[0];
            result[_SERIALNUMBERBLOCKLENGTH + 3] = _NODE[1];
            result[_SERIALNUMBERBLOCKLENGTH + 4] = _NETWORKID;
            byte[] NET = _NETWORKINFO.ToByteArray();
            for (int i = 0; i < NET.Length; i++)
            {
                // The network info starts right after the network id, at offset serial length plus
                // 5.
                result[i + _SERIALNUMBERBLOCKLENGTH + 5] = NET[i];
            }
            return result;
        }
    }
}
