/*
 * Parses and builds the payload with ID 0x0100, which PayloadFactory maps from 256: a two-byte
 * count of state variables followed by each variable's bytes. Parsing reads a state ID and a flag
 * byte for each entry, then lets StateVariable consume its value from the rest and report its
 * length by ref. GetBytes and Length rebuild and measure the same layout from StateVariables.
 */
using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiSVSet : IPayload, IByteArray
    {
        private byte[] data;
        private readonly UWORD _messageId = new UWORD(new byte[] {0x01, 0x00});

        public MultiSVSet()
        {
            StateVariables = new List<StateVariable>();
        }

        public MultiSVSet(byte[] data)
        {
            this.data = data;

            StateVariables = new List<StateVariable>();

            UWORD count = new UWORD(data.GetRange(0, 2));

            int i = 2;

            // Reads at most count entries, and stops when fewer than three header bytes remain.
            for (int j = 0; j < count.Value && i + 3 <= data.Length; j++)
            {
                UWORD stateID = new UWORD(data.GetRange(i, 2));

                var tempByte = data[i + 2];

                UBYTE flags = new UBYTE(tempByte);

                int currentIndex = 0;

                StateVariable tempStateVar = new StateVariable(stateID, flags, data.GetRange(i + 3), ref currentIndex);
                i += currentIndex;
                StateVariables.Add(tempStateVar);
            }
        }

        #region Properties (4)

        /// <summary>
        /// Implemented explicitly, so MessageID is reachable only through an IPayload reference,
        /// which is how HiQNetMessage.MessageId reads it.
        /// </summary>
        UWORD IPayload.MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { return new UWORD((ushort) StateVariables.Count); }
        }

        public List<StateVariable> StateVariables { get; set; }

        /// <summary>
        /// Two bytes for the count plus each variable's serialised size; an empty list gives 2.
        /// </summary>
        public int Length
        {
            get
            {
                int returnValue = 2; // the initial 2 bytes comprising the payload size

                // each StateVariable in the message adds some bytes
                foreach (StateVariable sv in StateVariables)
                {
                    returnValue += sv.GetBytes().Length;
                }

                return returnValue;
            }
        }

        #endregion Properties

        #region Methods (2)

        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();

            commandParts.Add(PayloadSize.GetBytes());

            StateVariables.ForEach(sv => commandParts.Add(sv.GetBytes()));

            int length = 0;

            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }

        #endregion Methods
    }
}
