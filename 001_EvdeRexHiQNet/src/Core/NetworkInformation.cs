using System;
using System.Collections.Generic;
using System.Text;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.DataTypes.Custom;

namespace EvdeRex.HiQNet.Core
{
    ///<summary>
    /// Network Information
    /// </summary>
    public class NetworkInformation : IByteArray
    {
        /// <summary>
        /// Property MacAddress
        /// </summary>
        public MACADDRESS MacAddress { get; set; }

        /// <summary>
        /// Property DHCP
        /// </summary>
        public DHCP Dhcp { get; set; }

        /// <summary>
        /// Property IpAddress
        /// </summary>
        public IPADDRESS IpAddress { get; set; }

        /// <summary>
        /// Property SubnetMask
        /// </summary>
        public IPADDRESS SubnetMask { get; set; }

        /// <summary>
        /// Property Gateway
        /// </summary>
        public IPADDRESS Gateway { get; set; }

        /// <summary>
        /// Initializes an empty instance of the <see cref="NetworkInformation"/> class
        /// </summary>
        public NetworkInformation()
        {
            // Placeholder values: every octet parses to 0.
            MacAddress = new MACADDRESS("000000000");
            Dhcp = new DHCP(false);
            IpAddress = new IPADDRESS("000.000.000.000");
            SubnetMask = new IPADDRESS("000.000.000.000");
            Gateway = new IPADDRESS("000.000.000.000");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkInformation" /> class
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="networkId">The network identifier.</param>
        /// <param name="startIndex">The start index, advanced by the bytes used.</param>
        public NetworkInformation(byte[] data, UBYTE networkId, ref int startIndex)
        {
            // The network id fixes the block size: 1→19, 2→16, 3 and 5→64, 4→9, 7→27 bytes. Only
            // ids 1 and 7 fill the properties; the others leave them null.
            switch (networkId.Value)
            {
                case 1:
                    // Layout: 6 MAC, 1 DHCP, 4 IP, 4 mask, 4 gateway, for 19 bytes.
                    byte[] l1NetInfo = data.GetRange(startIndex, 19);
                    startIndex += 19;

                    MacAddress = new MACADDRESS(l1NetInfo.GetRange(0, 6));
                    Dhcp = new DHCP(l1NetInfo[6]);
                    IpAddress = new IPADDRESS(l1NetInfo.GetRange(7, 4));
                    SubnetMask = new IPADDRESS(l1NetInfo.GetRange(11, 4));
                    Gateway = new IPADDRESS(l1NetInfo.GetRange(15, 4));

                    break;
                case 2:
                    byte[] l2NetInfo = data.GetRange(startIndex, 16);
                    startIndex += 16;

                    break;
                case 3:
                case 5:
                    byte[] l3NetInfo = data.GetRange(startIndex, 64);
                    startIndex += 64;

                    break;
                case 4:
                    byte[] l4Netinfo = data.GetRange(startIndex, 9);
                    startIndex += 9;

                    break;
                case 7:
                    byte[] l7Netinfo = data.GetRange(startIndex, 27);
                    startIndex += 27;

                    // Just like Level 1 for now
                    MacAddress = new MACADDRESS(l7Netinfo.GetRange(0, 6));
                    Dhcp = new DHCP(l7Netinfo[6]);
                    IpAddress = new IPADDRESS(l7Netinfo.GetRange(7, 4));
                    SubnetMask = new IPADDRESS(l7Netinfo.GetRange(11, 4));
                    Gateway = new IPADDRESS(l7Netinfo.GetRange(15, 4));
                    break;
                default:
                    throw new Exception("Unsupported network id receieved");
            }
        }

        /// <summary>
        /// Serializes the level 1 network information into a byte[]
        /// </summary>
        public byte[] GetBytes()
        {
            // Always writes the 19-byte level-1 layout, whatever network id was read. Null
            // properties make this throw.
            return new List<byte[]>()
            {
                MacAddress.GetBytes(),
                Dhcp.GetBytes(),
                IpAddress.GetBytes(),
                SubnetMask.GetBytes(),
                Gateway.GetBytes(),
            }.GenerateCommandFromList(19);
        }
    }
}
