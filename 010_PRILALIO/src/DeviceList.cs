using System;

namespace PRILALIO
{
    /// <summary>
    /// Holds discovery packet information. For use with broadcasting out and receiving
    /// our own discovery information. 
    /// </summary>
    public class HQDiscoInfo
    {
        //the information that we care about is IP address, MAC address,
        //and Device Name (as well as condensed states)

        public byte[] _HIQNETDEVICE = new byte[2];
        /// <summary>
        /// Layout read here: 2 device bytes, cost, 2-byte serial length, serial, 4-byte max message
        /// size, 2-byte keepalive, network ID, then network info.
        /// </summary>
        public byte _COST;
        public byte[] _SERIALNUMBER;
        public int _SERIALNUMBERBLOCKLENGTH;
        public byte[] _MAXMESSAGESIZE = new byte[4];
        public byte[] _KEEPALIVEPERIOD = new byte[2];
        public byte _NETWORKID;
        public byte[] _NETWORKINFO;
        public HQNetworkInfo _objNETWORKINFO;

        /// <summary>
        /// Constructor for getting the information from a packet
        /// </summary>
        /// <param name="payload"></param>
        public HQDiscoInfo(byte[] payload)
        {
            // The serial number length is in bytes 3 and 4, so anything shorter cannot be parsed.
            if (payload == null || payload.Length < 5)
                throw new ArgumentException("Discovery payload is too short.", "payload");

            _HIQNETDEVICE[0] = payload[0];
            _HIQNETDEVICE[1] = payload[1];
            _COST = payload[2];

            //calculate the size of the serial number
            string HighOrder = Convert.ToString(Int32.Parse(payload[3].ToString()), 16);
            // The two bytes become two-digit hex strings and are joined into one big-endian word.
            // For example, 0x00 and 0x10 give "0010", which is 16.
            string LowOrder = Convert.ToString(Int32.Parse(payload[4].ToString()), 16);

            if (HighOrder.Length == 1)
                HighOrder = "0" + HighOrder;

            if (LowOrder.Length == 1)
                LowOrder = "0" + LowOrder;

            _SERIALNUMBERBLOCKLENGTH = Int32.Parse(HighOrder + LowOrder, System.Globalization.NumberStyles.HexNumber);
            // 12 fixed bytes plus the serial must be present before the fixed offsets below are
            // read. An IP payload also needs 19 more bytes, which HQNetworkInfo checks.
            if (payload.Length < _SERIALNUMBERBLOCKLENGTH + 12)
                throw new ArgumentException("Discovery payload is shorter than its serial number length indicates.", "payload");
            _SERIALNUMBER = new byte[_SERIALNUMBERBLOCKLENGTH];
            //get the serial number
            for (int i = 0; i < (payload.Length - 5) && i < _SERIALNUMBER.Length; i++)
                _SERIALNUMBER[i] = payload[i + 5];

            //get the Max message size 
            _MAXMESSAGESIZE[0] = payload[_SERIALNUMBERBLOCKLENGTH + 5];
            _MAXMESSAGESIZE[1] = payload[_SERIALNUMBERBLOCKLENGTH + 6];
            _MAXMESSAGESIZE[2] = payload[_SERIALNUMBERBLOCKLENGTH + 7];
            _MAXMESSAGESIZE[3] = payload[_SERIALNUMBERBLOCKLENGTH + 8];

            //get the keepalive period
            _KEEPALIVEPERIOD[0] = payload[_SERIALNUMBERBLOCKLENGTH + 9];
            _KEEPALIVEPERIOD[1] = payload[_SERIALNUMBERBLOCKLENGTH + 10];

            //get the Network ID
            _NETWORKID = payload[_SERIALNUMBERBLOCKLENGTH + 11];

            //depending on the networkID get the rest of the information
            switch (_NETWORKID)
            {
                // Only network ID 1 is parsed. For any other ID, _NETWORKINFO and _objNETWORKINFO
                // stay null.
                case 1://IP
                    //allocate the space for the network info byte array
                    _NETWORKINFO = new byte[(payload.Length - (_SERIALNUMBERBLOCKLENGTH + 12))];
                    int y = 0;
                    for (int x = _SERIALNUMBERBLOCKLENGTH + 12; x < payload.Length; x++)
                    {
                        _NETWORKINFO[y] = payload[x];
                        y++;
                    }
                    //make the networkInfo Object
                    HQNetworkInfo BS = new HQNetworkInfo(_NETWORKINFO);
                    _objNETWORKINFO = BS;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Constructor for an empty discovery information object
        /// </summary>
        public HQDiscoInfo()
        {
        }

        /// <summary>
        /// Returns the discovery packet (actually just the payload) as a byte array 
        /// </summary>
        public byte[] ToByteArray()
        {
            //calculate the length of the array
            byte[] Payload = new byte[(_SERIALNUMBERBLOCKLENGTH + 12 + _NETWORKINFO.Length)];

            // ToByteArray mirrors the parsing constructor's layout. It needs _SERIALNUMBER and
            // _NETWORKINFO set, which the empty constructor does not do.
            Payload[0] = this._HIQNETDEVICE[0];
            Payload[1] = this._HIQNETDEVICE[1];
            Payload[2] = this._COST;

            // The serial length is padded to four hex digits and split into a high and a low byte.
            // For example, 16 becomes "0010", giving 0x00 and 0x10.
            string s = Convert.ToString(_SERIALNUMBERBLOCKLENGTH, 16);
            if (s.Length == 1)
                s = "000" + s;
            if (s.Length == 2)
                s = "00" + s;
            if (s.Length == 3)
                s = "0" + s;

            //catch for program error any serial number longer than a word is Wrong!
            if (s.Length > 4)
                return null;

            Payload[3] = byte.Parse(Int32.Parse(s[0].ToString() + s[1].ToString(), System.Globalization.NumberStyles.HexNumber).ToString());
            Payload[4] = byte.Parse(Int32.Parse(s[2].ToString() + s[3].ToString(), System.Globalization.NumberStyles.HexNumber).ToString());

            // The serial array is assumed to be exactly _SERIALNUMBERBLOCKLENGTH bytes long.
            // Otherwise the fixed offsets that follow no longer line up.
            for (int i = 0; i < _SERIALNUMBER.Length; i++)
                Payload[5 + i] = _SERIALNUMBER[i];

            Payload[_SERIALNUMBERBLOCKLENGTH + 5] = _MAXMESSAGESIZE[0];
            Payload[_SERIALNUMBERBLOCKLENGTH + 6] = _MAXMESSAGESIZE[1];
            Payload[_SERIALNUMBERBLOCKLENGTH + 7] = _MAXMESSAGESIZE[2];
            Payload[_SERIALNUMBERBLOCKLENGTH + 8] = _MAXMESSAGESIZE[3];

            //get the keepalive period
            Payload[_SERIALNUMBERBLOCKLENGTH + 9] = _KEEPALIVEPERIOD[0];
            Payload[_SERIALNUMBERBLOCKLENGTH + 10] = _KEEPALIVEPERIOD[1];

            //get the Network ID
            Payload[_SERIALNUMBERBLOCKLENGTH + 11] = _NETWORKID;

            //add the network information into the packet
            for (int i = 0; i < _NETWORKINFO.Length; i++)
                Payload[_SERIALNUMBERBLOCKLENGTH + 12 + i] = _NETWORKINFO[i];

            return Payload;
        }
    }

    /// <summary>
    /// Holds information that makes up the network information payload for HiQNet
    /// </summary>
    public class HQNetworkInfo
    {
        /// <summary>
        /// Fixed 19-byte block in this order: MAC (6), DHCP flag (1), IP (4), subnet mask (4),
        /// gateway (4).
        /// </summary>
        public byte[] _MACADDR = new byte[6];
        public byte _DHCP;
        public byte[] _IPADDR = new byte[4];
        public byte[] _SUBNETMASK = new byte[4];
        public byte[] _GATEWAY = new byte[4];

        /// <summary>
        /// Given an array of bytes 
        /// </summary>
        /// <param name="bytes">[0-5]=MAC, [6]=DHCP Enable [7-10]=IP [11-14]=subnet [15-18]=gateway</param>
        public HQNetworkInfo(byte[] bytes)
        {
            // Only the first 19 bytes are read. Any extra bytes are ignored.
            if (bytes == null || bytes.Length < 19)
                throw new ArgumentException("Network information is too short.", "bytes");

            _MACADDR[0] = bytes[0];
            _MACADDR[1] = bytes[1];
            _MACADDR[2] = bytes[2];
            _MACADDR[3] = bytes[3];
            _MACADDR[4] = bytes[4];
            _MACADDR[5] = bytes[5];
            _DHCP = bytes[6];
            _IPADDR[0] = bytes[7];
            _IPADDR[1] = bytes[8];
            _IPADDR[2] = bytes[9];
            _IPADDR[3] = bytes[10];
            _SUBNETMASK[0] = bytes[11];
            _SUBNETMASK[1] = bytes[12];
            _SUBNETMASK[2] = bytes[13];
            _SUBNETMASK[3] = bytes[14];
            _GATEWAY[0] = bytes[15];
            _GATEWAY[1] = bytes[16];
            _GATEWAY[2] = bytes[17];
            _GATEWAY[3] = bytes[18];
        }

        /// <summary>
        /// Given an HQDevice, take the stored information for mac, IP
        /// DHCP, Subnet, Gateway and create a byte array that can be sent
        /// to another device to change it's informtio
        /// </summary>
        /// <param name="dev">the device to take the information from
        /// while making the packet this can be the uniThis device </param>
        public HQNetworkInfo(HQDevice dev)
        {
            // m_MAC must be 12 hex digits with no separators. Each pair of digits becomes one
            // byte.
            _MACADDR[0] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            _MACADDR[1] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            _MACADDR[2] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(4, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            _MACADDR[3] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(6, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            _MACADDR[4] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(8, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            _MACADDR[5] = byte.Parse(Int32.Parse(dev.m_MAC.Substring(10, 2), System.Globalization.NumberStyles.HexNumber).ToString());

            // On the wire, DHCP is a single byte: 1 when enabled, 0 otherwise.
            if (dev.m_DHCP)
                _DHCP = 0x01;
            else
                _DHCP = 0x00;

            string[] Octet;
            Octet = dev.m_IP.Split(new char[] { '.' });
            // The casts keep only the low 8 bits, so an octet such as 300 wraps to 44 instead of
            // failing.
            _IPADDR[0] = (byte)int.Parse(Octet[0]);
            _IPADDR[1] = (byte)int.Parse(Octet[1]);
            _IPADDR[2] = (byte)int.Parse(Octet[2]);
            _IPADDR[3] = (byte)int.Parse(Octet[3]);

            Octet = dev.m_SubnetMask.Split(new char[] { '.' });
            _SUBNETMASK[0] = (byte)int.Parse(Octet[0]);
            _SUBNETMASK[1] = (byte)int.Parse(Octet[1]);
            _SUBNETMASK[2] = (byte)int.Parse(Octet[2]);
            _SUBNETMASK[3] = (byte)int.Parse(Octet[3]);

            Octet = dev.m_Gateway.Split(new char[] { '.' });
            _GATEWAY[0] = (byte)int.Parse(Octet[0]);
            _GATEWAY[1] = (byte)int.Parse(Octet[1]);
            _GATEWAY[2] = (byte)int.Parse(Octet[2]);
            _GATEWAY[3] = (byte)int.Parse(Octet[3]);
        }

        /// <summary>
        /// Returns the network info as a byte array for sending to change
        /// a device's settings
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            // Output order matches the parsing constructor, so parsing and then serialising gives
            // back the same 19 bytes.
            return new byte[]{_MACADDR[0], _MACADDR[1], _MACADDR[2], 
                _MACADDR[3], _MACADDR[4], _MACADDR[5], _DHCP, _IPADDR[0], 
                _IPADDR[1], _IPADDR[2], _IPADDR[3], _SUBNETMASK[0], 
                _SUBNETMASK[1], _SUBNETMASK[2], _SUBNETMASK[3], _GATEWAY[0], 
                _GATEWAY[1], _GATEWAY[2], _GATEWAY[3]};
        }
    }
}
