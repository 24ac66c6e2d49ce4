using System;
using System.Collections.Generic;

using HiQnetServer;
using EvdeRex.Core.Interfaces;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.Core;
using HiQnetServer.Routing;

namespace PRILALIO
{
    /// <summary>
    /// Provides an adapter between the UI app and the HiQnetServer application
    /// </summary>
    public static class HiQnetAdapter
    {
        /// <summary>
        /// Occurs when a param value changed event
        /// </summary>
        public static event EventHandler<ParamChangedEventArgs> ParamChanged;

        /// <summary>
        /// Occurs when [device type changed].
        /// </summary>
        public static event EventHandler<NewDeviceEventArgs> DeviceTypeChanged;
        public static void OnDeviceTypeChanged(string ip, string mac, DeviceTypeEnum type)
        {
            // Raised with a null sender, so handlers cannot rely on the sender argument.
            if (DeviceTypeChanged != null) { DeviceTypeChanged(null, new NewDeviceEventArgs(ip, mac, type)); }
        }
        /// <summary>
        /// Occurs when the HiQnet server detects a new device.
        /// </summary>
        public static event EventHandler<NewDeviceEventArgs> NewHiQNetDevice;
        public static void OnNewHiQNetDevice(string ip, string mac, DeviceTypeEnum type)
        {
            if (NewHiQNetDevice != null) { NewHiQNetDevice(null, new NewDeviceEventArgs(ip, mac, type)); }
        }
        public static bool HiQnetDeviceCacheHasDevices()
        {
            bool hasDevices = false;

            var devices = HiQnetDeviceCache.Instance.GetAllDevices();
            // True as soon as the cache holds one device, whatever its connection state.
            if(devices.Count >0)
            {
                hasDevices = true;
            }
            return hasDevices;
        }

        /// <summary>
        /// Restarts the HiQnet server.
        /// </summary>
        public static void RestartHiQnetServer(ILogger log)
        {
            // Stop and Start each check Running, so a restart of a stopped server just starts it.
            Stop();

            Start(log);
        }

        /// <summary>
        /// Amplifiers the heartbeat subscription.
        /// </summary>
        /// <param name="ip">The ip.</param>
        public static bool AmplifierHeartbeatSubscription(string ip)
        {
            bool success = false;

            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress);
            msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);

            //the amplifier is an async device so use 1.1.1
            msg.DestinationAddress = new HiQNetAddress(GetDeviceNodeAddress(ip) + "01000800");
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.HopCount = new UBYTE((byte)0);

            MultiSVSubscribe payload = new MultiSVSubscribe();

            SubscriptionInformation subInfo = null;

            //heartbeat or Operational Status of Type AMPLIFIER_OPERATIONAL_STATUS this is 178 (well 177 in Hex!) on an Amp
            subInfo = new SubscriptionInformation();
            // The publisher state variable is fixed at 1 for the heartbeat, whatever the
            // amplifier.
            subInfo.PublisherSVID = new UWORD((ushort)0x0001); //Always this address

            subInfo.SubscriptionType = new UBYTE((byte)0x00);
            // The subscriber state variable is left at 0 for the heartbeat; the GPZ and meter
            // subscriptions pass a real one.
            subInfo.SubscriberSVID = new UWORD((ushort)0); //Changed for 10.X we dont know the subscriber ID
            subInfo.SubscriberAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress);
            subInfo.ModeSVID = new UWORD((ushort)0);
            subInfo.Mode = new UBYTE((byte)0x00);
            //If Amp meters Updates faster than 5 seconds, the 1.51 Amps moan....
            subInfo.SensorRate = new UWORD((ushort)15000);

            payload.Subscriptions.Add(subInfo);

            msg.Payload = payload;

            success = SendBytes(ip, msg.GetBytes());

            return success;
        }

        /// <summary>
        /// Starts the communications server 
        /// </summary>
        /// <param name="logger">The logger.</param>
        public static void Start(ILogger logger)
        {
            if (!HiQnetNode.Instance.Running)
            {
                HiQnetNode.Instance.Start(true, true, logger);
            }

        }

        /// <summary>
        /// Stops the communications server 
        /// </summary>
        public static void Stop()
        {
            if (HiQnetNode.Instance.Running)
            {
                HiQnetNode.Instance.Stop();
            }
        }

        /// <summary>
        /// Sends the bytes to a device address.
        /// This method must be used for all HiQnet messages as the lock mechanism is used here
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="msg">The MSG.</param>
        /// <returns></returns>
        public static bool SendBytes(string ip, byte[] msg)
        {
            // Every send goes through here, so any locking or transport rule for the node applies
            // to all messages.
            return HiQnetNode.Instance.Send(ip, msg);
        }

        /// <summary>
        /// Subscribes to the event log
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="maxDataSize"></param>
        /// <param name="categoryFilter"></param>
        /// <returns></returns>
        public static bool EventLogSubscription(string ip, ushort maxDataSize, uint categoryFilter)
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress + "00000000");
            msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);
            msg.DestinationAddress = new HiQNetAddress(HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(ip) + "00000000");
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.HopCount = new UBYTE((byte)0);

            SubscribeEventLogMessage payload = new SubscribeEventLogMessage(maxDataSize, categoryFilter);

            msg.Payload = payload;

            return SendBytes(ip, msg.GetBytes());
        }

        /// <summary>
        /// Gets the node address of a device.
        /// </summary>
        /// <param name="ip">The ip address.</param>
        /// <returns></returns>
        public static string GetDeviceNodeAddress(string ip)
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                // An empty string here makes the callers that append an object address build an
                // incomplete destination instead of failing; they all check ConnectionExists
                // first.
                return string.Empty;
            }

            string hiqFullAddress = HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(ip);

            // The first four hex characters of the full address form the node part. A shorter
            // cached address gives an empty node, and callers then build a destination without it.
            if (hiqFullAddress.Length >= 4)
            {
                hiqFullAddress = hiqFullAddress.Substring(0, 4);
            }
            else
            {
                hiqFullAddress = string.Empty;
            }

            return hiqFullAddress;
        }

        /// <summary>
        /// Sends the GPZ subscription.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="sub">The sub.</param>
        public static bool GPZSubscription(string ip, HiQNetSubscription sub)
        {
            bool success = false;

            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress);
            msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);
            msg.DestinationAddress = new HiQNetAddress(GetDeviceNodeAddress(ip) + sub.ObjectAddress);
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            // Guaranteed delivery with Information off asks the device for a reply; the heartbeat
            // message keeps the default flags.
            msg.FlagsField.Guaranteed = true;
            msg.FlagsField.Information = false;
            msg.HopCount = new UBYTE((byte)0);

            MultiSVSubscribe payload = new MultiSVSubscribe();

            SubscriptionInformation subInfo = new SubscriptionInformation();

            // ushort.Parse throws when StateVariable is empty, not numeric or above 65535, and
            // there is no catch here.
            subInfo.PublisherSVID = new UWORD(ushort.Parse(sub.StateVariable)); //the parameter value StateVariable
            subInfo.SubscriptionType = new UBYTE((byte)0x00);
            subInfo.SubscriberAddress = msg.SourceAddress;
            subInfo.SubscriberSVID = new UWORD(sub.UniqueSVID);
            subInfo.Mode = new UBYTE((byte)0x00);
            subInfo.ModeSVID = new UWORD((ushort)0);
            subInfo.SensorRate = new UWORD(UInt16.Parse("5000"));

            payload.Subscriptions.Add(subInfo);

            msg.Payload = payload;

            success = SendBytes(ip, msg.GetBytes());

            return success;
        }

        /// <summary>
        /// Locates the device for set amount of milliseconds.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="milliseconds">The milliseconds.</param>
        public static bool LocateDevice(string ip, int milliseconds)
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            // Locate sends the device's serial number with the duration, and the sequence number
            // goes out as four decimal digits.
            HiQNetMessage msg = new HiQNetMessage(HiQnetNode.Instance.Server.HiQnetAddress + "00000000", HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(ip) + "00000000",
                                                    HiQnetAdapter.__LOCATE, "0020", "04", HiQnetDeviceCache.Instance.GetSequenceNumberByIp(ip).ToString("D4"));

            msg._objPAYLOAD = new HQLocate(milliseconds, HiQnetDeviceCache.Instance.GetSerialNumberByIp(ip));
            msg._PAYLOAD = ((HQLocate)msg._objPAYLOAD).ToByteArray();

            byte[] bytes = msg.ToByteArray();

            return SendBytes(ip, bytes);
        }

        /// <summary>
        /// Recalls the configuration.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="action">The action.</param>
        /// <param name="number">The number.</param>
        public static bool RecallConfiguration(string IP, int action, int number)
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(IP))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress + "00000000");
            // Recall uses the device's own sequence number from the cache rather than the server
            // counter, so the reply can be matched to it.
            msg.SequenceNumber = new UWORD((ushort)(HiQnetDeviceCache.Instance.GetSequenceNumberByIp(IP)));
            msg.DestinationAddress = new HiQNetAddress(GetDeviceNodeAddress(IP) + "00000000");
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.FlagsField.Guaranteed = true;
            msg.FlagsField.Information = false;  //The Response comes back with the sequence number, as per HiQnet spec..
            // Recall, SetName and SetNodeAddress go out with a hop count of 1; the others use 0.
            msg.HopCount = new UBYTE((byte)1);

            Recall payload = new Recall();
            // action and number are cast without checks, so values above 255 or 65535 wrap.
            payload.RecallAction = new UBYTE((byte)action);
            payload.RecallNumber = new UWORD((ushort)number);
            payload.Scope = new UBYTE((byte)0);
            // The four-byte workgroup path has 0x02 in its second byte and zeros elsewhere; new
            // byte() is zero.
            payload.WorkgroupPath = new STRING(new byte[] { new byte(), 0x02, new byte(), new byte() });

            msg.Payload = payload;

            return SendBytes(IP, msg.GetBytes());
        }

        /// <summary>
        /// Sends the MultiSV Get.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="svs">The SVs.</param>
        public static bool SendMultiSVGetForGPZReset(string ip, string objectAddress, List<ushort> svs, int gpzIndex, int zoneIndex)
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress);
            msg.SequenceNumber = new UWORD((ushort)(HiQnetDeviceCache.Instance.GetSequenceNumberByIp(ip)));
            msg.DestinationAddress = new HiQNetAddress(GetDeviceNodeAddress(ip) + objectAddress);
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.FlagsField.Guaranteed = true;
            msg.FlagsField.Information = false;  //The Response comes back with the sequence number, as per HiQnet sepc..
            msg.HopCount = new UBYTE((byte)0);

            MultiSVGet payload = new MultiSVGet();

            foreach (ushort sv in svs)
            {
                payload.SVsToGet.Add(new UWORD(sv));
            }

            msg.Payload = payload;

            return SendBytes(ip, msg.GetBytes());
        }

        /// <summary>
        /// sets the card gain params.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="CardControl">the card control address</param>
        /// <param name="inputs">the inputs for the control.</param>
        /// <param name="gains">the gains_db for the inputs.</param>
        /// <returns></returns>
        public static bool SetCardGainParams(string IP, int CardControl, List<int> inputs, List<int> gains)
        {
            string cardcontrol = string.Format("{0:X4}", CardControl);
            List<int> parameters = new List<int>();
            List<int> values = new List<int>();
            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();

            for (int i = 0; i < inputs.Count; i++)
            {
                dataTypes.Add(HiQDataTypeEnum.LONG);
                parameters.Add(inputs[i]);
                // gains is indexed by the inputs count, so it needs at least as many entries.
                values.Add(gains[i]);
            }
            return SetMultipleParameters(IP, cardcontrol, parameters, dataTypes, values, "03", "-1");
        }

        /// <summary>
        /// Sets the Cobranet Input Bundle.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="CobraNetControl">The CobraNetControl</param>
        /// <param name="Bundle">the Bundle to set..</param>
        /// <returns></returns>
        public static bool SetCobraNetInputBundle(string IP, int CobraNetControl, int Bundle)
        {
            string cobranetcontrol = string.Format("{0:X4}", CobraNetControl);
            int parameter = CobraNetInputOffset;
            HiQDataTypeEnum datatype = HiQDataTypeEnum.LONG;

            return SetParameter(IP, cobranetcontrol, parameter, datatype, Bundle, "03", "-1");
        }

        /// <summary>
        /// Sets the Cobranet Output Bundle.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="CobraNetControl">The CobraNetControl</param>
        /// <param name="Bundle">The Bundle Number</param>
        /// <returns></returns>
        public static bool SetCobraNetOutputBundle(string IP, int CobraNetControl, int Bundle, int Priority)
        {
            string cobranetcontrol = string.Format("{0:X4}", CobraNetControl);
            // Bundle and priority are adjacent parameters 0 and 1 of the CobraNet control, sent in
            // one message.
            List<int> parameters = new List<int> { CobraNetOutputBundleOffset, CobraNetOutputPriorityOffset };
            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum> { HiQDataTypeEnum.LONG, HiQDataTypeEnum.LONG };
            List<int> values = new List<int> { Bundle, Priority };
            return SetMultipleParameters(IP, cobranetcontrol, parameters, dataTypes, values, "03", "-1");
        }

        /// <summary>
        /// Sends GetVDList to HiQnetServer.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="flags">The flags.</param>
        public static void SendGetVDList(string ip, string flags)
        {
            if (HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                string destination_HiQNetAddresss = HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(ip);

                try
                {
                    HiQNetMessage msg = new HiQNetMessage(HiQnetNode.Instance.Server.HiQnetAddress + "00000000", destination_HiQNetAddresss, HiQnetAdapter.__GETVDLIST, flags,
                        "00", HiQnetNode.Instance.Server.SequenceNumber.ToString("D4"));

                    // The GetVDList payload is a fixed four-byte body.
                    HQGetVDList objpayload = new HQGetVDList(new byte[] { 0x00, 0x02, 0x00, 0x00 });
                    msg._objPAYLOAD = objpayload;
                    msg._PAYLOAD = objpayload.ToByteArray();

                    var msgBytes = msg.ToByteArray();

                    HiQnetAdapter.SendBytes(ip, msgBytes);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }

        }

        /// <summary>
        /// Sets the configuration for the device.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        public static bool SetConfiguration(string IP, string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
            {
                return false;
            }

            // Only exactly two characters are accepted, because the set-parameter methods take the
            // configuration as a two-character address segment.
            if (configuration.Length != 2)
            {
                return false;
            }

            if (HiQnetDeviceCache.Instance.ConnectionExists(IP))
            {
                HiQnetDeviceCache.Instance.SetConfiguration(IP, configuration);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if if a connection to the given ip address exists in the server cache.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <returns></returns>
        public static bool ConnectionExists(string ip)
        {
            return HiQnetDeviceCache.Instance.ConnectionExists(ip);
        }

        /// <summary>
        /// Sets the control outputs.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="Outputs">The outputs.</param>
        /// <param name="Values">The values.</param>
        /// <returns></returns>
        public static bool SetControlOutputs(string IP, List<int> Outputs, List<int> Values)
        {
            string ControlVDID = string.Format("{0:X4}", ControlInputOutputControl);

            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();


            for (int i = 0; i < Outputs.Count; i++)
            {
                dataTypes.Add(HiQDataTypeEnum.UBYTE);
                // The offset is added in place, so the caller's Outputs list is changed (and later
                // cleared by SetMultipleParameters). Output 1 becomes parameter 0x70.
                Outputs[i] += AnalogOutputOffset;
            }

            // Control outputs go to virtual device "00" with configuration "00" rather than the
            // stored configuration, and carry UBYTE values.
            return SetMultipleParameters(IP, ControlVDID, Outputs, dataTypes, Values, "00", "00");
        }

        /// <summary>
        /// Sends the EQ params.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="ParametricEQ">The PEQ.</param>
        /// <param name="Params">The params.</param>
        /// <param name="Values">The values.</param>
        /// <param name="inBypassAll">if set to <c>true</c> [in bypass all].</param>
        public static bool SetEQParams(string IP, int EQControl, List<ParametricEQControls> ParametricEQ, bool inBypassAll)
        {
            //convert control to HQ hexidecimal control
            string EQControlHex = string.Format("{0:X4}", EQControl);

            //convert vars to HiQnet format
            int inBypass = 0;
            int inBypassAllInt = 0;
            int number = 0;
            int i = 1;

            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();
            List<int> parameters = new List<int>();
            List<int> values = new List<int>();

            foreach (ParametricEQControls item in ParametricEQ)
            {
                if (item.Bypass == true)
                {
                    inBypass = 1;
                }
                else
                {
                    inBypass = 0;
                }

                // inBypassAllInt only ever goes from 0 to 1, and since inBypassAll does not change
                // in the loop it simply mirrors that argument for every band.
                if (inBypassAll == true)
                {
                    inBypassAllInt = 1;
                }

                // add params to list
                int.TryParse(item.Number, out number);
                // The band offset depends only on the position in the list, 16 parameters per
                // band: the third band starts at 32, so its frequency is 33. The parsed
                // item.Number is overwritten here.
                number = (i - 1) * 16;

                parameters.Add(number + BypassOffset);
                parameters.Add(number + FrequencyOffset);
                parameters.Add(number + Boost_CutOffset);
                parameters.Add(number + WidthOffset);
                parameters.Add(number + EQTypeOffset);
                parameters.Add(number + SlopeOffset);
                // The bypass-all parameter is added once per band, so it appears in the message as
                // many times as there are bands, always with the same value.
                parameters.Add(BypassAllOffset);

                values.Add(inBypass);
                values.Add(FreqToHiQ(item.Frequency));
                values.Add(Width_BoostToHiQ(item.BoostCut));
                values.Add(Width_BoostToHiQ(item.Width));
                values.Add((int)item.Type);
                values.Add((int)item.Slope);
                values.Add(inBypassAllInt);

                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);

                //index++
                i++;
            }

            return SetMultipleParameters(IP, EQControlHex, parameters, dataTypes, values, "03", "-1");
        }

        /// <summary>
        /// Sets the device input source when FailOver action is call for.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="FailOverControl">the control address.</param>
        /// <param name="Source">The input to failover to.</param>
        /// <returns></returns>
        public static bool SetFailOverInputSource(string IP, int FailOverControl, int Source)
        {

            string FailOVerControlHex = string.Format("{0:X4}", FailOverControl);
            HiQDataTypeEnum datatype = HiQDataTypeEnum.LONG;
            // The fail-over source is always written to parameter 0 of the given control.
            int parameter = 0;

            return SetParameter(IP, FailOVerControlHex, parameter, datatype, Source, "03", "-1");
        }

        /// <summary>
        /// Sets the GPZ zone.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="hiqnetobjectid">The hiqnetobjectid.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static bool SetGPZZone(string ip, string hiqnetobjectId, bool value)
        {
            if (ip == null || HiQnetDeviceCache.Instance.ConnectionExists(ip) == false)
            {
                return false;
            }

            string val = "0";
            if (value == true)
            {
                val = "1";
            }

            // GPZ zone sets use a fixed sequence "0001" and parameter 1 with the value "1" or "0",
            // not the cached sequence number.
            HiQNetMessage msg = new HiQNetMessage(HiQnetNode.Instance.Server.HiQnetAddress + "00000000", GetDeviceNodeAddress(ip) + hiqnetobjectId, HiQnetAdapter.__SETPARAMETER, "0020",
                        "00", "0001");

            msg._PAYLOAD = new HQParameter(1, HiQDataTypeEnum.LONG, val).ToByteArray();

            return SendBytes(ip, msg.ToByteArray());
        }

        /// <summary>
        /// Sets the meter trigger.
        /// </summary>
        /// <param name="IP">The Ip</param>
        /// <param name="PC_L_R">The PC_L_R</param>
        /// <param name="Params">The parameter addresses to set.</param>
        /// <param name="Values">The values to set.</param>
        /// <returns></returns>
        public static bool SetMeterTrigger(string IP, int PC_L_RControl, List<int> Params, List<int> Values)
        {
            string ControlVDID = string.Format("{0:X4}", PC_L_RControl);
            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();

            foreach (int param in Params)
            {
                dataTypes.Add(HiQDataTypeEnum.LONG);
            }

            return SetMultipleParameters(IP, ControlVDID, Params, dataTypes, Values, "03", "-1");
        }

        /// <summary>
        /// Sets the multiple gains params.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="GainControl">the address of the gain control.</param>
        /// <param name="Channel">The gain address.</param>
        /// <param name="Gain">The value to send.</param>
        /// <param name="Mute">if set to <c>true</c> [mute].</param>
        public static bool SetMultipleGainsParams(string IP, int GainControl, List<int> Channel, List<int> Gain, List<bool> Mute, bool mastermute=false)
        {
            string ControlVDID = string.Format("{0:X4}", GainControl);

            List<int> parameters = new List<int>();
            List<int> values = new List<int>();
            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();

            int muteInt = 0;


            for (int i = 0; i < Channel.Count; i++)
            {
                dataTypes.Add(HiQDataTypeEnum.LONG);
                dataTypes.Add(HiQDataTypeEnum.LONG);

                parameters.Add(Channel[i]);
                // Each channel takes two parameters, the gain and the gain + 0x20 mute, so Gain
                // and Mute need an entry for each Channel entry.
                parameters.Add(Channel[i] + MuteOffset);

                muteInt = 0; // False
                if (Mute[i])
                {
                    muteInt = 1; // True
                }

                // Gains go through GainToHiQ; mute is sent as 1 or 0.
                values.Add(GainToHiQ(Gain[i]));
                values.Add(muteInt);
            }

            //add master gain mute
            dataTypes.Add(HiQDataTypeEnum.LONG);
            // The master gain is always sent as 0 with every multi-gain set, resetting any other
            // master gain value.
            parameters.Add(MasterGainOffset);
            values.Add(0);

            //add master mute
            dataTypes.Add(HiQDataTypeEnum.LONG);
            parameters.Add(MasterMuteOffset);
            if(mastermute)
            values.Add(1);
            else
                values.Add(0);

            return SetMultipleParameters(IP, ControlVDID, parameters, dataTypes, values, "03", "-1");
        }

        /// <summary>
        /// Sets the name of the device in HiQnet.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="name">The name.</param>
        public static bool SetName(string IP, string name)
        {
            bool success = false;

            if (!HiQnetDeviceCache.Instance.ConnectionExists(IP))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress + "00000000");
            msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);
            msg.DestinationAddress = new HiQNetAddress(HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(IP) + "00000000");
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.FlagsField.Guaranteed = true;
            msg.FlagsField.Information = false;
            msg.HopCount = new UBYTE((byte)1);

            SetAttributes payload = new SetAttributes();

            AttributeInformation info = new AttributeInformation((UWORD)Attributes.Name);
            info.DataType = DataTypeEnum.STRING;
            info.Value = new STRING(STRING.StringToSTRINGByteArray(name));
            info.Informational = true;

            payload.Attributes.Add(info);

            msg.Payload = payload;

            success = SendBytes(IP, msg.GetBytes());

            return success;
        }

        /// <summary>
        /// Sets the new node address of the device.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="Node">The node.</param>
        public static bool SetNodeAddress(string IP, string Node)
        {
            bool success = true;

            if (!HiQnetDeviceCache.Instance.ConnectionExists(IP))
            {
                return false;
            }

            try
            {
                EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
                msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress + "00000000");
                msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);
                msg.DestinationAddress = new HiQNetAddress(HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(IP) + "00000000");
                msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
                msg.FlagsField.Guaranteed = true;
                msg.FlagsField.Information = false;
                msg.HopCount = new UBYTE((byte)1);

                SetAddress payload = new SetAddress();

                payload.SerialNumber = new BLOCK(HiQnetDeviceCache.Instance.GetSerialNumberByIp(IP));
                // The node is given as a hex string and turned into the bytes of the new two-byte
                // node address.
                payload.NewNodeAddress = new UWORD(Node.HexStringToByteArray());

                //Change for AMP 1.51 - Network Id needed to be set after node address - should be set prior to sending this to devices (when disco info is received).
                var networkInfo = HiQnetDeviceCache.Instance.GetDiscoInfo(IP).NetworkInfo;
                payload.NetworkId = new UBYTE((byte)1);//we send in the same network id as the device this is allways 1 in HiQnetServer.
                payload.NetworkInfo = networkInfo;//return same info back to the device as it came back with..

                msg.Payload = payload;

                success = SendBytes(IP, msg.GetBytes());
            }
            catch
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Changes the node address of a device in HiQnetDeviceCache database.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="newNode">The new node.</param>
        /// <returns></returns>
        public static bool UpdateNodeAddressInDeviceCache(string ipAddress, string newNode)
        {
            // This only updates the cache; the device itself is changed by SetNodeAddress, so both
            // are needed to keep them in step.
            return HiQnetDeviceCache.Instance.UpdateNodeAddress(ipAddress, newNode);
        }

        /// <summary>
        /// Sets the single gain parameters.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="GainControl">The control.</param>
        /// <param name="Channel">The channel.</param>
        /// <param name="Gain">The gain.</param>
        /// <param name="Mute">if set to <c>true</c> [mute].</param>
        public static bool SetSingleGainParams(string IP, int GainControl, int Channel, int Gain, bool Mute, bool P_plus = false)
        {
            // convert int to string hexidecimal
            string GainControlHex = string.Format("{0:X4}", GainControl);

            // convert items for Set
            List<int> Parameters = new List<int>();
            Parameters.Add(Channel);
            Parameters.Add(Channel + MuteOffset);
            // The P+ flag sits 0x40 above the channel, next to the mute at 0x20 above.
            Parameters.Add(Channel + P_plusOffset);

            List<HiQDataTypeEnum> DataTypes = new List<HiQDataTypeEnum>();
            DataTypes.Add(HiQDataTypeEnum.LONG);
            DataTypes.Add(HiQDataTypeEnum.LONG);
            DataTypes.Add(HiQDataTypeEnum.LONG);

            int muteInt = 0;
            if (Mute)
            {
                muteInt = 1;
            }

            int pplusInt = 0;
            if (P_plus)
            {
                pplusInt = 1;
            }

            List<int> Values = new List<int>();
            Values.Add(GainToHiQ(Gain));
            Values.Add(muteInt);
            Values.Add(pplusInt);

            return SetMultipleParameters(IP, GainControlHex, Parameters, DataTypes, Values, "03", "-1");
        }

        /// <summary>
        /// Sets the source matrix.
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="SourceMatrixControl">the source control.</param>
        /// <param name="Output">The outputs.</param>
        /// <param name="Source">The sources.</param>
        /// <returns></returns>
        public static bool SetSourceMatrix(string IP, int SourceMatrixControl, List<int> Output, List<int> Source)
        {
            string ControlVDID = string.Format("{0:X4}", SourceMatrixControl);

            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();
            foreach (int x in Output)
            {
                dataTypes.Add(HiQDataTypeEnum.LONG);
            }
            return SetMultipleParameters(IP, ControlVDID, Output, dataTypes, Source, "03", "-1");
        }

        /// <summary>
        /// Sets up the CobraNet parameters for the inputs into the node
        /// </summary>
        /// <param name="IP">The ip.</param>
        /// <param name="Inputs">The inputs.</param>
        public static bool SetupControlInputs(string IP, List<int> Inputs)
        {
            string ControlVDID = string.Format("{0:X4}", ControlInputSV); //"0001"
            int info = 4; // get saved parameter values
            List<HiQDataTypeEnum> dataTypes = new List<HiQDataTypeEnum>();
            List<int> actions = new List<int>();
            List<int> parameters = new List<int>();

            foreach (int input in Inputs)
            {
                // Each input maps to parameter input + 219 on the "00"/"00" object, and every one
                // is sent the value 4.
                parameters.Add(input + 219);
                actions.Add(info);
                dataTypes.Add(HiQDataTypeEnum.LONG);
            }

            return SetMultipleParameters(IP, ControlVDID, parameters, dataTypes, actions, "00", "00");
        }

        /// <summary>
        /// converts the gain to hi q.
        /// </summary>
        /// <param name="inGainValue">The in gain value.</param>
        /// <returns></returns>
        public static int GainToHiQ(int inGainValue)
        {
            int retHiQValue = 0;
            int const_Convert = 10000;
            int lowLevel = -30 * const_Convert;
            int highLevel = -10 * const_Convert;

            // Math.Abs and Log10 are applied only on this branch, so a zero input never reaches
            // Log10.
            if (inGainValue < -10)
            {
                // Below -10 the gain is mapped on a log curve instead of linearly. For -100:
                // -log10(10) = -1, times (-100000 - -300000) = 200000 gives -200000, plus -100000
                // gives -300000. For -20: -log10(2) * 200000 is about -60206, giving about
                // -160206.
                retHiQValue = (int)(-Math.Log10(Math.Abs(inGainValue / 10.0)) * (highLevel - lowLevel)) + highLevel; //To match the meters on the mixer
            }
            else
            {
                // From -10 upward the mapping is linear in units of 10000 per step, so -10 gives
                // -100000, which meets the log branch at the same point, and 6 gives 60000.
                retHiQValue = inGainValue * const_Convert;
            }

            return retHiQValue;
        }

        /// <summary>
        /// Subscribes to amp meters initially in 10.X firmware the server did not subscribe to the amps this causes the feed of the meters to be too fast and thus the amp fails
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="objectAddress">The object address.</param>
        /// <param name="subscriberId">The subscriber id.</param>
        /// <param name="meterSv">The meter sv.</param>
        public static bool AmpMeterSubscription(string ipAddress, string objectAddress, ushort subscriberId, ushort meterSv)
        {

            EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            // The server address is right-padded with '0' to 12 characters, so a 4-character node
            // gets the 8-character zero suffix that other methods append explicitly.
            msg.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress.PadRight(12, '0'));
            msg.SequenceNumber = new UWORD((ushort)HiQnetNode.Instance.Server.SequenceNumber);
            // Unlike the other senders, this method does not check ConnectionExists first, so the
            // cache lookup runs even for an unknown ip.
            msg.DestinationAddress = new HiQNetAddress(HiQnetDeviceCache.Instance.GetHiQnetAddressByIp(ipAddress) + objectAddress);
            msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            msg.FlagsField.Guaranteed = true;
            msg.FlagsField.Information = false;
            msg.HopCount = new UBYTE((byte)0);

            MultiSVSubscribe payload = new MultiSVSubscribe();

            SubscriptionInformation subInfo = new SubscriptionInformation();
            subInfo.PublisherSVID = new UWORD(meterSv);
            subInfo.SubscriptionType = new UBYTE((byte)0x00);
            subInfo.SubscriberAddress = msg.SourceAddress;
            subInfo.SubscriberSVID = new UWORD(subscriberId);

            subInfo.Mode = new UBYTE((byte)0x00);
            subInfo.ModeSVID = new UWORD((ushort)0);
            // Meters are subscribed at a rate of 500, much faster than the heartbeat's 15000.
            subInfo.SensorRate = new UWORD((ushort)500);

            payload.Subscriptions.Add(subInfo);

            msg.Payload = payload;

            return SendBytes(ipAddress, msg.GetBytes());
        }

        /// <summary>
        /// Sets the multiple parameters.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="hiqnetobjectid">The hiqnetobjectid.</param>
        /// <param name="parameterids">The parameterids.</param>
        /// <param name="datatypeids">The datatypeids.</param>
        /// <param name="values">The values.</param>
        private static bool SetMultipleParameters(string ip, string hiqnetobjectid, List<int> parameterids, List<HiQDataTypeEnum> datatypeids, List<int> values, string virtualDeviceID = "03", string configuration = "-1")
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            List<string> hexValues = new List<string>();
            int i;
            // The loop runs over parameterids.Count and indexes values by the same i, so values
            // must hold at least as many entries as parameterids or this throws; datatypeids is
            // expected to line up one-to-one as well.
            for (i = 0; i < parameterids.Count; i++)
            {
                // Each value becomes lowercase hex of its two's-complement bits, so -1 gives
                // "ffffffff" and 255 gives "ff"; the payload builder receives bits, not decimal
                // text, which is how negative gains survive.
                hexValues.Add(Convert.ToString(values[i], 16));  //convert to hex char since we need the exact bits sending.
            }

            string config = string.Empty;
            // The sentinel "-1" means "use the configuration stored for this device"; any other
            // string is used verbatim as the two-character configuration segment of the
            // destination address.
            if (configuration != "-1")
            {
                config = configuration;
            }
            else
            {
                string configIp = HiQnetDeviceCache.Instance.GetConfigurationByIp(ip);
                // A stored configuration shorter than two characters means no send at all, so a
                // device whose configuration was never set through SetConfiguration cannot take
                // "-1" parameter sets.
                if (configIp.Length >= 2)
                {
                    config = configIp.Substring(0, 2);
                }
                else
                {
                    return false;
                }
            }

            // The destination is node (4 chars) + virtual device (2) + configuration (2) + object
            // id (4), for example "0A1F" + "03" + "01" + "0012"; each piece must keep its width or
            // the address shifts.
            HiQNetMessage msg = new HiQNetMessage(HiQnetNode.Instance.Server.HiQnetAddress + "00000000",
                                                  HiQnetAdapter.GetDeviceNodeAddress(ip) + virtualDeviceID + config + hiqnetobjectid,
                                                  HiQnetAdapter.__SETPARAMETER, "0024", "00",
                                                  HiQnetDeviceCache.Instance.GetSequenceNumberByIp(ip).ToString("D4"));


            msg._objPAYLOAD = new PRILALIO.HQMultiParamSet(parameterids, datatypeids, hexValues);
            msg._PAYLOAD = ((PRILALIO.HQMultiParamSet)msg._objPAYLOAD).ToByteArray();

            byte[] bytes = msg.ToByteArray();

            // The lists are cleared after the bytes are built, and they are the caller's own
            // lists, so a caller must not reuse Outputs, Params, Output, Source or any list it
            // passed in after this call returns.
            if (hexValues != null)
            {
                hexValues.Clear();
                hexValues = null;
            }
            if (parameterids != null)
            {
                parameterids.Clear();
                parameterids = null;
            }

            if (datatypeids != null)
            {
                datatypeids.Clear();
                datatypeids = null;
            }

            if (values != null)
            {
                values.Clear();
                values = null;
            }

            return SendBytes(ip, bytes);
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="hiqnetobjectid">The hiqnetobjectid.</param>
        /// <param name="parameterid">The parameterid.</param>
        /// <param name="datatypeid">The datatypeid.</param>
        /// <param name="val">The value.</param>
        private static bool SetParameter(string ip, string hiqnetobjectid, int parameterid, HiQDataTypeEnum datatypeid, int value, string virtualDeviceID = "03", string configuration = "-1")
        {
            if (!HiQnetDeviceCache.Instance.ConnectionExists(ip))
            {
                return false;
            }

            // As in the multi-set, the value is sent as the hex of its bits, so negatives become
            // eight hex digits.
            string stringValue = Convert.ToString(value, 16);  //convert to hex char..


            string config = string.Empty;
            if (configuration != "-1")
            {
                config = configuration;
            }
            else
            {
                string configIp = HiQnetDeviceCache.Instance.GetConfigurationByIp(ip);
                if (configIp.Length >= 2)
                {
                    config = configIp.Substring(0, 2);
                }
                else
                {
                    return false;
                }
            }

            //virtual object can be USER VD (0) or HiQnetConsole VD (03)
            HiQNetMessage msg = new HiQNetMessage(HiQnetNode.Instance.Server.HiQnetAddress + "00000000",
                                                  HiQnetAdapter.GetDeviceNodeAddress(ip) + virtualDeviceID + config + hiqnetobjectid,
                                                  HiQnetAdapter.__SETPARAMETER, "0024", "00",
                                                  HiQnetDeviceCache.Instance.GetSequenceNumberByIp(ip).ToString("D4"));


            msg._objPAYLOAD = new PRILALIO.HQParameter(parameterid, datatypeid, stringValue);
            msg._PAYLOAD = ((PRILALIO.HQParameter)msg._objPAYLOAD).ToByteArray();

            byte[] bytes = msg.ToByteArray();

            return SendBytes(ip, bytes);
        }

        #region HiQ Conversion Functions
        private static int Width_BoostToHiQ(decimal inValue)
        {
            int Multiplier = 10000;
            // Width and boost/cut use fixed point with four decimals, so 2.5 gives 25000 and -6
            // gives -60000; digits past the fourth decimal are truncated toward zero.
            return (int)(inValue * Multiplier);
        }

        private static int FreqToHiQ(decimal inFreq)
        {
            int Multiplier = 1000000;
            // Frequency is sent as log10(Hz) scaled by 1000000, so 1000 Hz gives 3000000 and 20 Hz
            // gives about 1301029. A frequency of zero or less is outside what Log10 can map.
            return (int)(Math.Log10((double)inFreq) * Multiplier);
        }
        #endregion

        #region Constants

        #region HiQnetOBjectOffset
        private const int CobraNetInputOffset = 0x0000;
        private const int CobraNetOutputBundleOffset = 0x0000;
        private const int CobraNetOutputPriorityOffset = 0x0001;

        private const int Boost_CutOffset = 0x0002;
        private const int WidthOffset = 0x0003;
        private const int TriggerLED = 0x0004;
        private const int SlopeOffset = 0x0006;

        private const int MasterGainOffset = 0x0060;
        private const int P_plusOffset = 0x0040;
        private const int MasterMuteOffset = 0x0061;
        private const int MuteOffset = 0x0020;
        private const int GainOffset = 0x0000;
        private const int ControlInputOutputControl = 0x0001;
        private const int BypassOffset = 0x0000;
        private const int FrequencyOffset = 0x0001;
        private const int EQTypeOffset = 0x0004;
        private const int BypassAllOffset = 0x0200;
        private const int AnalogOutputOffset = 0x006F;
        private const int ControlInputSV = 0x0001;
        #endregion

        #region CuttLevels
        private const int BUFFERSIZE = 1024;
        private const int BUFFERSLEEP = 5; //5ms
        #endregion

        public const string __GETVDLIST = "011a";
        public const string __LOCATE = "0129";
        public const string __DISCOINFO = "0000";
        public const string __RECALL = "0125";
        public const string __SETADDRESS = "0006";
        public const string __MULTIPARAMSET = "0101";
        public const string __SETATTRIBUTE = "010e";
        public const string __SETPARAMETER = "0100";
        public const string __GETATTRIBUTES = "010d";
        public const string __MULTIPARAMSUBSCRIBE = "010f";
        public const string __MULTIPARAMUNSUBSCRIBE = "0112";
        #endregion
    }
}
