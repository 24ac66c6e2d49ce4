/*
 * Log-information payload with message ID 0x012c. Parsing reads a two-byte entry count, then for
 * each entry a run of fixed-width fields and four variable-length fields, using a running offset,
 * and turns each into an EventLogInfo. GetBytes writes the stored count followed by each entry's
 * serialized bytes.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class RequestLogInfo : IPayload
    {
        private readonly byte[] _data;

        public RequestLogInfo(byte[] data)
        {
            _data = data;
            EventLogInfos = new List<EventLogInfo>();
            // Construct the payload
            NoOfEntries = new UWORD(_data.GetRange(0, UWORD.DayaTypeLength));
            var lengthFromBegin = 2;
            for (var i = 0; i < NoOfEntries.Value; i++)
            {
                // category and level are read at the current offset without advancing it, so
                // eventId below starts at the same position.
                var category = new UWORD(_data.GetRange(lengthFromBegin, 2));
                var level = new UBYTE(data[lengthFromBegin + 2]);
                var eventId = new UWORD(_data.GetRange(lengthFromBegin, UWORD.DayaTypeLength));
                // The offset then advances by 2, 2, 1 and 4. Starting at 2, the words use bytes
                // 2-3 and 4-5, the byte uses 6, the long uses 7-10, and the strings begin at 11.
                lengthFromBegin += UWORD.DayaTypeLength;
                var priority = new UWORD(_data.GetRange(lengthFromBegin, UWORD.DayaTypeLength));
                lengthFromBegin += UWORD.DayaTypeLength;
                var sequenceNumber = new UBYTE(_data.GetRange(lengthFromBegin, UBYTE.DayaTypeLength));
                lengthFromBegin += UBYTE.DayaTypeLength;
                var timestamp = new ULONG(_data.GetRange(lengthFromBegin, ULONG.DayaTypeLength));
                lengthFromBegin += ULONG.DayaTypeLength;
                // Each STRING and BLOCK constructor moves lengthFromBegin past its own bytes, so
                // the next entry starts where the additional data ends.
                var time = new STRING(data, ref lengthFromBegin);
                var date = new STRING(data, ref lengthFromBegin);
                var information = new STRING(data, ref lengthFromBegin);
                var additionalData = new BLOCK(data, ref lengthFromBegin);
                // The arguments are positional: the first four values fill the category, event ID,
                // priority and sequence-number slots of EventLogInfo, in that order.
                EventLogInfos.Add(new EventLogInfo(eventId, priority, sequenceNumber, timestamp,time,date,information,additionalData));
            }
        }


        public UWORD MessageID
        {
            // A new UWORD is built on every read; 0x01,0x2c is 300.
            get { return new UWORD(new byte[] { 0x01, 0x2c }); }
        }

        public UWORD PayloadSize
        {
            get { throw new NotSupportedException(); }
        }

        public UWORD NoOfEntries { get; set; }

        public List<EventLogInfo> EventLogInfos { get; set; }


        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            // NoOfEntries is written as stored and not recounted from EventLogInfos, so the two
            // must be kept in agreement when the list changes.
            commandParts.Add(this.NoOfEntries.GetBytes());
            EventLogInfos.ForEach(eli => commandParts.Add(eli.GetBytes()));
            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }
    }
}
