/*
 * Holds an eight-byte recall payload made of an action byte, a two-byte recall number, a four-byte
 * workgroup path and a scope byte. It is read from a payload or built from an action and a number.
 */
namespace PRILALIO
{
    class HQRecall
    {
        private byte _RECALL_ACTION;
        byte[] _RECALL_NUMBER = new byte[2];
        /// <summary>
        /// The second constructor keeps this default path and leaves the scope at zero.
        /// </summary>
        private byte[] _WORKGROUP_PATH = new byte[4] { 0, 2, 0, 0 };
        private byte _SCOPE;

        public HQRecall(byte[] payload)
        {
            this._RECALL_ACTION = payload[0];
            this._RECALL_NUMBER[0] = payload[1];
            this._RECALL_NUMBER[1] = payload[2];
            this._WORKGROUP_PATH[0] = payload[3];
            this._WORKGROUP_PATH[1] = payload[4];
            this._WORKGROUP_PATH[2] = payload[5];
            this._WORKGROUP_PATH[3] = payload[6];
            this._SCOPE = payload[7];
        }

        /// <summary>
        /// Only the low byte of the number is set and the high byte stays zero, so this form covers
        /// numbers 0 to 255.
        /// </summary>
        public HQRecall(byte recall_action, byte recall_number)
        {
            this._RECALL_ACTION = recall_action;
            _RECALL_NUMBER[1] = recall_number;
        }

        public byte[] ToByteArray()
        {
            return new byte[] { _RECALL_ACTION, _RECALL_NUMBER[0], _RECALL_NUMBER[1] , _WORKGROUP_PATH[0] , _WORKGROUP_PATH[1] ,
            _WORKGROUP_PATH[2] , _WORKGROUP_PATH[3] , _SCOPE };
        }
    }
}
