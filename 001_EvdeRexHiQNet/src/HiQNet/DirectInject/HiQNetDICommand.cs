/*
 * A Direct Inject command holds a command type, a hex HiQNet address, a state-variable number and
 * data. GenerateMessage turns it into a framed, checksummed and escaped byte message. Parse turns
 * an unframed and unescaped message back into a command, but only for SetStateVariable.
 */
using EvdeRex.HiQNet.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HiQNet.DirectInject
{
    public class HiQNetDICommand
    {
        public HiQNetDICommand() { }

        /// <summary>
        /// The state variable arrives as hex and is stored through StateVariableHex. DataType is
        /// not set here.
        /// </summary>
        public HiQNetDICommand(DICommandType dICommandType, string hiqnetaddress, string statevar, string data)
        {
            CommandType = dICommandType;
            HiQNetAddress = hiqnetaddress;
            Data = data;
            StateVariableHex = statevar;
        }

        public DICommandType CommandType { get; set; }
        public DIDataType DataType { get; set; }
        public string HiQNetAddress { get; set; }
        public int StateVariable { get; set; }
        public string Data { get; set; }
        public string Percentage { get; set; }
        public string SubscriptionRate { get; set; }

        /// <summary>
        /// State Variable in hexadecimal
        /// </summary>
        public string StateVariableHex
        {
            // Formats as at least four uppercase hex digits, so 31 becomes "001F".
            get { return StateVariable.ToString("X4"); }
            set
            {
                // Parses the text as hex, so "001F" gives 31. Text that is not hex makes
                // Convert.ToInt32 throw.
                StateVariable = Convert.ToInt32(value, 16);
            }
        }

        /// <summary>
        /// The steps run in this order: build the body, prefix the type, append the checksum,
        /// escape, then add the markers. So the checksum covers the type byte and the body but not
        /// the markers.
        /// </summary>
        public byte[] GenerateMessage()
        {
            string data = HiQNetDIDataConverters.ConvertDataForSend(Data, DataType);
            // Address, state variable and converted data are joined as one hex string before
            // conversion, so each part must have an even number of digits to keep the byte
            // boundaries.
            List<byte> hiqnetCommand = HiQNetUtilities.HexStringToByteArray(HiQNetAddress + StateVariableHex + data).ToList();

            // The command type goes first, so the checksum includes it.
            hiqnetCommand.Insert(0, (byte)CommandType);
            // The checksum byte is added before escaping, so it is escaped together with the rest
            // of the body.
            hiqnetCommand.Add(HiQNetUtilities.CalculateChecksum(hiqnetCommand));
            hiqnetCommand = HiQNetUtilities.CheckForEscapeCharacters(hiqnetCommand);
            // The start and end markers are added after escaping, so they are the only unescaped
            // marker bytes in the output.
            hiqnetCommand.Insert(0, HiQNetDirectInject.StartTransmission);
            hiqnetCommand.Add(HiQNetDirectInject.EndTransmission);
            return hiqnetCommand.ToArray();
        }

        /// <summary>
        /// Expects a message that has already had its markers removed and been unescaped, such as a
        /// frame collected by SplitMessages. It returns null for any command type other than
        /// SetStateVariable, or for any message too short to read.
        /// </summary>
        public static HiQNetDICommand Parse(byte[] Command)
        {
            try
            {
                // Byte 0 is the command type. For SetStateVariable, bytes 1 to 6 are the address,
                // 7 to 8 the state variable and 9 to 12 the data.
                byte CommandType = Command[0];
                switch (CommandType)
                {
                    case (byte)DICommandType.SetStateVariable:
                        {
                            // Only the first 13 bytes are read, so a trailing checksum byte after
                            // them is ignored.
                            byte[] Address = new byte[6];
                            byte[] StateVariable = new byte[2];
                            byte[] Data = new byte[4];

                            Array.Copy(Command, 1, Address, 0, 6);
                            Array.Copy(Command, 7, StateVariable, 0, 2);
                            Array.Copy(Command, 9, Data, 0, 4);

                            return new HiQNetDICommand(DICommandType.SetStateVariable,
                                HiQNetUtilities.ByteArrayToHexString(Address, 6, false),
                                HiQNetUtilities.ByteArrayToHexString(StateVariable, 2, false),
                                HiQNetUtilities.ByteArrayToHexString(Data, 4, false));
                        }
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }

            // Reached for unknown command types and for any exception caught above, such as a
            // message shorter than 13 bytes.
            return null;
        }
    }
}
