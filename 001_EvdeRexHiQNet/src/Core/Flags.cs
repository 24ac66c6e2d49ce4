/*
 * Exposes a two-byte big-endian flag word as named booleans over a BitArray. The bytes are
 * reversed on input, so indexes 0 to 7 are the bits of the low wire byte and 8 to 15 those of the
 * high byte. GetBytes reverses again to restore wire order, and each property reads or writes one
 * bit position from 0 through 9.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvdeRex.HiQNet.Core
{
    public class Flags
    {
        #region Private Variables
        private BitArray _bits;
        #endregion

        #region Ctor
        /// <summary>
        /// GetBytes copies into a two-byte buffer, so the input must be at most two bytes for
        /// CopyTo to fit.
        /// </summary>
        public Flags(byte[] data)
        {
            //swap bytes else order messed up
           _bits = new BitArray(data.Reverse().ToArray());

        }

        public byte[] GetBytes()
        {
            var bytes = new byte[2];
            _bits.CopyTo(bytes, 0);
            return bytes.Reverse().ToArray();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Index 9 is mask 0x0200 of the word. Example: wire bytes 0x02,0x20 set this and
        /// Guaranteed (0x0020).
        /// </summary>
        public bool Unicast
        {
            get { return _bits[9]; }
            set { _bits[9] = value; }
        }

        /// <summary>
        /// Index 8 is mask 0x0100, the lowest bit of the first wire byte.
        /// </summary>
        public bool SessionNumber
        {
            get { return _bits[8]; }
            set { _bits[8] = value; }
        }

        public bool AccessRights
        {
            get { return _bits[7]; }
            set { _bits[7] = value; }
        }

        public bool MultiPartMessage
        {
            get { return _bits[6]; }
            set { _bits[6] = value; }
        }

        public bool Guaranteed
        {
            get { return _bits[5]; }
            set { _bits[5] = value; }
        }

        public bool Event
        {
            get { return _bits[4]; }
            set { _bits[4] = value; }
        }

        public bool Error
        {
            get { return _bits[3]; }
            set { _bits[3] = value; }
        }

        public bool Information
        {
            get { return _bits[2]; }
            set { _bits[2] = value; }
        }

        public bool Acknowledgement
        {
            get { return _bits[1]; }
            set { _bits[1] = value; }
        }

        /// <summary>
        /// Index 0 is mask 0x0001, the lowest bit of the second wire byte.
        /// </summary>
        public bool RequestAcknowledement
        {
            get { return _bits[0]; }
            set { _bits[0] = value; }
        }
        #endregion
    }
}
