/*
 * Holds a four-byte workgroup path, read from a payload or left as zeros, and writes it back in
 * front of a fixed tail to make a 15-byte payload.
 */
namespace PRILALIO
{
    class HQGetVDList
    {
        public byte[] _WORKGROUP_PATH = new byte[4];

        /// <summary>
        /// The payload needs at least four bytes, and anything after index 3 is ignored.
        /// </summary>
        public HQGetVDList(byte[] payload)
        {
            //Workgroup Path 
            _WORKGROUP_PATH[0] = payload[0];
            _WORKGROUP_PATH[1] = payload[1];
            _WORKGROUP_PATH[2] = payload[2];
            _WORKGROUP_PATH[3] = payload[3];
        }

        public HQGetVDList()
        {
        }

        public byte[] ToByteArray()
        {
            return new byte[] { _WORKGROUP_PATH[0], _WORKGROUP_PATH[1], _WORKGROUP_PATH[2], _WORKGROUP_PATH[3], 0, 3, 0, 0, 4, 4, 0x76, 0x98, 0x05, 0x93, 0x84  };

        }

    }
}
