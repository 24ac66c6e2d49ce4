/*
 * Parses and builds the recall payload: an action byte, a two-byte recall number, a STRING
 * workgroup path and a scope byte, in that order. Its PayloadSize is not supported and throws.
 */
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class Recall : IPayload, IByteArray
    {
        private byte[] data;
        /// <summary>
        /// Matches the 0x0125 case in PayloadFactory.
        /// </summary>
        readonly UWORD _messageId = new UWORD(new byte[] { 0x01, 0x25 });

        /// <summary>
        /// The path starts at byte 3; a 5-byte path body moves currentIndex to 3 + 2 + 5 = 10,
        /// where Scope is read.
        /// </summary>
        public Recall(byte[] data)
        {
            this.data = data;
            RecallAction = new UBYTE(data[0]);
            RecallNumber = new UWORD(data.GetRange(1, 2));
            int currentIndex = 3;
            WorkgroupPath = new STRING(data, ref currentIndex);
            Scope = new UBYTE(data[currentIndex]);
        }

        /// <summary>
        /// Leaves all four fields null, so each must be set before GetBytes.
        /// </summary>
        public Recall() { }

        #region Properties (4)

        public UBYTE RecallAction { get; set; }

        public UWORD RecallNumber { get; set; }

        public STRING WorkgroupPath { get; set; }

        public UBYTE Scope { get; set; }

        #endregion Properties

        #region Methods (1)

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();

            commandParts.Add(RecallAction.GetBytes());
            commandParts.Add(RecallNumber.GetBytes());
            commandParts.Add(WorkgroupPath.GetBytes());
            // This is the same order the byte-array constructor reads.
            commandParts.Add(Scope.GetBytes());

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }

        #endregion Methods

        #region API Message Properties (1)

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { throw new System.NotSupportedException(); }
        }
        #endregion API Message Properties
    }
}
