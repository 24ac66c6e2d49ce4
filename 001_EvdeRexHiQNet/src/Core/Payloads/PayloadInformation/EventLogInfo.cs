/*
 * One event-log entry: a fixed group of category, event ID, priority and sequence number, followed
 * by three strings and a data block. All fields are supplied through the constructor and
 * serialized by concatenating each field's bytes in declaration order.
 */
using System.Collections.Generic;
using System.Text;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.Payloads.PayloadInformation
{
    public class EventLogInfo : IByteArray
    {
        /// <summary>
        /// No argument is checked, so a null field makes GetBytes fail when it calls GetBytes on
        /// that field.
        /// </summary>
        public EventLogInfo(UWORD category, UWORD eventId, UBYTE priority, ULONG sequenceNumber, STRING time, STRING date, STRING information, BLOCK additionalData)
        {
            Category = category;
            EventId = eventId;
            Priority = priority;
            SequenceNumber = sequenceNumber;
            Time = time;
            Date = date;
            Information = information;
            AdditionalData = additionalData;
        }

        public UWORD Category { get; set; }
        public UWORD EventId { get; set; }
        public UBYTE Priority { get; set; }
        public ULONG SequenceNumber { get; set; }
        public STRING Time { get; set; }
        public STRING Date { get; set; }
        public STRING Information { get; set; }
        public BLOCK AdditionalData { get; set; }

        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            // This order defines the layout: 2+2+1+4 fixed bytes, then the variable-length time,
            // date, information and additional data.
            commandParts.Add(Category.GetBytes());
            commandParts.Add(EventId.GetBytes());
            commandParts.Add(Priority.GetBytes());
            commandParts.Add(SequenceNumber.GetBytes());
            commandParts.Add(Time.GetBytes());
            commandParts.Add(Date.GetBytes());
            commandParts.Add(Information.GetBytes());
            commandParts.Add(AdditionalData.GetBytes());
            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }

        
    }
}
