/*
 * Parses and builds the payload with ID 0x0103: a two-byte count followed by state-variable
 * entries. Each entry is read as a two-byte state ID and one flag byte. StateVariable then parses
 * its value from the following bytes and reports through a ref index how far it read. GetBytes
 * writes the list's count followed by each variable's own bytes, and Length sums the same parts.
 */
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;


namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiSVGetInfo : IPayload, IByteArray
    {
        #region Fields (2) 

        private byte[] _data;
        private readonly UWORD _messageId = new UWORD(new byte[] { 0x01, 0x03 });

        #endregion Fields 

        #region Constructors (2) 

        public MultiSVGetInfo()
        {
            StateVariables = new List<StateVariable>();
        }

        public MultiSVGetInfo(byte[] data)
        {
            _data = data;

            StateVariables = new List<StateVariable>();

            UWORD count = new UWORD(data.GetRange(0, 2));

            int i = 2;

            // Stops after count entries, or once fewer than three bytes remain for an ID and flag
            // byte, so a short buffer yields fewer variables than the count says.
            for (int j = 0; j < count.Value && i + 3 <= data.Length; j++)
            {
                UWORD stateID = new UWORD(data.GetRange(i, 2));

                var tempByte = data[i + 2];
                UBYTE flags = new UBYTE(tempByte);

                int currentIndex = 0;
                StateVariable tempStateVar = new StateVariable(stateID, flags, data.GetRange(i + 3), ref currentIndex);
                // i advances by exactly the byte count that StateVariable reports through
                // currentIndex.
                i += currentIndex;

                StateVariables.Add(tempStateVar);
            }
        }

        #endregion Constructors 

        #region Properties (5) 

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public List<StateVariable> StateVariables { get; set; }

        /// <summary>
        /// Two variables that serialise to 7 bytes each give 2 + 14 = 16; every read calls GetBytes
        /// on each variable.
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

        /// <summary>
        /// The number of instances of the StateVariable. 
        /// </summary>
        public UWORD PayloadSize
        {
            // The count is cast to ushort, so it holds only up to 65535 entries.
            get { return new UWORD((ushort)StateVariables.Count); }
        }
        #endregion Properties 

        #region Methods

        /// <summary>
        /// Serialize the message.
        /// </summary>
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
