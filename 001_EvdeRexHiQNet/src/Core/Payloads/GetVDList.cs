/*
 * Parses and builds the payload for message ID 0x011A. It holds a STRING workgroup path, followed,
 * when the Information flag is set, by a two-byte count and three-byte VirtualDeviceInformation
 * entries. GetBytes always writes the path, the device count and the entries, in that order.
 */
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class GetVDList : IPayload, IByteArray
    {
        private readonly UWORD _messageId = new UWORD(new byte[] { 0x01, 0x1a });
        private readonly byte[] data;

        public UWORD MessageID
        {
            get { return _messageId; }
        }
        public STRING WorkgroupPath { get; set; }
        public List<VirtualDeviceInformation> Devices { get; set; }

        public GetVDList(byte[] data, Flags flags)
        {
            this.data = data;

            Devices = new List<VirtualDeviceInformation>();

            int currentIndex = 0;

            // The ref constructor moves currentIndex past the two-byte prefix and the path body.
            WorkgroupPath = new STRING(data, ref currentIndex);

            if (flags.Information)
            {
                UWORD count = new UWORD(data.GetRange(currentIndex, 2));
                currentIndex += 2;

                // A 4-byte path puts the count at offset 6 and the entries from 8, so a count of 2
                // reads entries at 8 and 11. The loop also stops once fewer than three bytes
                // remain.
                for (int i = currentIndex; i < count.Value * 3 + currentIndex && i + 3 <= data.Length; i += 3)
                {
                    VirtualDeviceInformation tempVirtualDevice = new VirtualDeviceInformation(data.GetRange(i, 3));
                    Devices.Add(tempVirtualDevice);
                }
            }
        }

        /// <summary>
        /// Starts with an empty device list and a path built from an empty string.
        /// </summary>
        public GetVDList()
        {
            Devices = new List<VirtualDeviceInformation>();
            WorkgroupPath = new STRING(string.Empty);
        }

        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();

            commandParts.Add(WorkgroupPath.GetBytes());
            commandParts.Add(PayloadSize.GetBytes());

            foreach (var d in Devices)
            {
                commandParts.Add(d.GetBytes());
            }

            int length = 0;

            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }

        public UWORD PayloadSize
        {
            get { return new UWORD((ushort) Devices.Count); }
        }
    }
}
