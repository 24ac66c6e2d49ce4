/*
 * Keeps a payload's first two bytes and returns that same array, not a copy, from ToByteArray.
 */
namespace PRILALIO
{
    class HQRequestAddress
    {
        public byte[] _HIQNETDEVICE = new byte[2];

        public HQRequestAddress(byte[] payload)
        {
            _HIQNETDEVICE[0] = payload[0];
            _HIQNETDEVICE[1] = payload[1];
        }

        public byte[] ToByteArray()
        {
            return (_HIQNETDEVICE);
        }

    }
}
