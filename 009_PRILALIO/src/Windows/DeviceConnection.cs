/*
 * Holds one connection entry as seven strings: a channel, the output device and output, the
 * BLU_Link value, the input device and input, and the CT16sInput value. The constructor sets them
 * in parameter order, and every property stays writable.
 */
namespace PRILALIO.Windows
{
    public class DeviceConnection
    {
        public DeviceConnection(string channel, string outDevice, string output,string blu_link, string inputDevice, string input, string ct16sInput)
        {
            Channel = channel;
            OutputDevice = outDevice;
            Output = output;
            BLU_Link = blu_link;
            InputDevice = inputDevice;
            Input = input;
            CT16sInput = ct16sInput;
        }

        public string Channel { get; set; }
        public string OutputDevice { get; set; }
        public string Output { get; set; }
        public string BLU_Link { get; set; }
        public string InputDevice { get; set; }
        public string Input { get; set; }
        public string CT16sInput { get; set; }
    }

}
