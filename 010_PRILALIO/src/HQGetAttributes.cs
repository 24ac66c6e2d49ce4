namespace PRILALIO
{
    /// <summary>
    /// Both outputs are fixed, prebuilt messages. The parsing constructor reads nothing from its
    /// payload.
    /// </summary>
    class HQGetAttributes
    {
        public HQGetAttributes(byte[] payload)
        {
           
        }

        public HQGetAttributes()
        {         
        }

        /// <summary>
        /// Every value is a constant, so nothing about the target device changes this output.
        /// </summary>
        public byte[] ToByteArray1()
        {
            //Returns a HiQNet GetAttributes Message specific for the request for IP Address and MAC
            return new byte[] { 0, 1, 0, 4, 9, 0, 20, 0, 51, 0, 46, 0, 48, 0, 48, 0, 46, 0, 48, 0, 57, 0, 52, 0, 52, 0, 0 };
        }
        public byte[] ToByteArray2()
        {
            //Returns a HiQNet GetAttributes Message specific for the request for Device Name
            return new byte[] { 0,1,0,1,9,0,24,0,76,0,65,0,66,0,45,0,68,0,69,0,86,0,73,0,67,0,69,0,49,0,0 };
        }
    }
}
