/*
 * Holds a four-byte payload with ID 0x012B that consists only of a category filter. It is parsed
 * from the first four bytes or built from a uint, and PayloadSize throws NotSupportedException.
 */
using EvdeRex.HiQNet.Core.DataTypes;


namespace EvdeRex.HiQNet.Core.Payloads
{
    public class UnsubscribeEventLogMessage : IPayload, IByteArray
    {
        #region Fields (1) 

        private byte[] _data;

        #endregion Fields 

        #region Constructors (2) 

        public UnsubscribeEventLogMessage(byte[] data)
        {
            _data = data;

            CategoryFilter = new ULONG(_data.GetRange(0, 4));
        }

        public UnsubscribeEventLogMessage(uint categoryFilter)
        {
            CategoryFilter = new ULONG(categoryFilter);
        }

        #endregion Constructors 

        #region Properties (4) 

        public ULONG CategoryFilter { get; set; }

        public UWORD MessageID
        {
            // A fresh UWORD is created on every read.
            get { return new UWORD(new byte[] { 0x01, 0x2b }); }
        }

        public UWORD PayloadSize
        {
            get { throw new System.NotSupportedException(); }
        }
        #endregion Properties 

        #region Methods (1) 

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public byte[] GetBytes()
        {
            // The filter's bytes are the whole payload, with no count or length prefix.
            return CategoryFilter.GetBytes();
        }

        #endregion Methods 
    }
}
