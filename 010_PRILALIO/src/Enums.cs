/*
 * Named integer codes and constant strings that the rest of the program uses for commands,
 * responses, devices, paging-station keys, schedule actions, security levels and GPZ display
 * states. Every enum member has an explicit value, so reordering members leaves stored or cast
 * integers unchanged, but a new member must take a number not already used. Some enums give a
 * second name to an existing value. Code that switches on, parses or prints these enums needs to
 * allow for that. GPZDisplayAddresses pairs with GPZDisplayState by name, not by position.
 */
using System;
using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    class Enums : PRILALIOBase
    {
    }

    [Serializable]
    public enum BuzzerAction
    {
        SoundBuzzer = 0,
        TurnOffBuzzer = 1,
        UnSilenceBuzzer = 2,
        SilenceBuzzer = 3,
        DoNothing = 4
    }

    [Serializable]
    public enum CommandTypes
    {
        GetPRILALIOFile = 0,
        PublishPRILALIOFile = 1,
        GetUsers = 2,
        AddUser = 3,
        DeleteUser = 4,
        ModifyUser = 5,
        Login = 6,
        AddZone = 7,
        AddPS = 8,
        AddScheule = 9,
        ModifyZone = 10,
        ModifyPS = 11,
        ModifySchedule = 12,
        GetLogEntries = 13,
        RaiseAlert = 14,
        PurgeLogEntries = 15,
        GetPSStatus = 16,
        GetCT16SStatus = 17,
        GetSystemStatus = 18,
        AddAudioFile = 19,
        DeleteAudioFile = 20,
        GetAudioFiles = 21,
        TurnDebuggingOn = 22,
        TurnDebuggingOff = 23,
        GetDebugState = 24,
        GetAllVolumes = 25,
        GetVolume = 26,
        SetVolume = 27,
        GetEQSetting = 28,
        SetEQSetting = 29,
        VerifyHiQNetDeviceIP = 30,
        VerifyPagingStationIP = 31,
        GetDevices = 32,
        TestZone = 33,
        GetBOBStatus = 34,
        GetPagingStationStatus = 35,
        GetAudioFileName = 36,
        TestPagingStation = 37,
        TestDSP = 38,
        GetPCHeardAudioValue = 39,
        GetOutputChannelStatus = 40,
        IsServerLoaded = 41,
        SetGain = 42,
        FailOverRestore = 43,
        AddDevice = 44,
        RemoveDevice = 45,
        UpdateDevice = 46,
        GetDHCP = 47,
        EnableDHCP = 48,
        GetProductKey = 49,
        SendLicenseFile = 50,
        IsLicensed = 51,

        // Names the socket client uses for the codes above.
        TurnDebugOn = TurnDebuggingOn,
        /// <summary>
        /// Each alias below shares its target's number, for example TurnDebugOff is 23.
        /// Enum.ToString on such a value may return either name. A switch cannot list both names as
        /// case labels, because duplicate case values do not compile.
        /// </summary>
        TurnDebugOff = TurnDebuggingOff,
        PurgeLogs = PurgeLogEntries,
        GetAllDeviceVolumes = GetAllVolumes,
        GetDeviceVolume = GetVolume,
        SetDeviceVolume = SetVolume,
        SetEQSettings = SetEQSetting,
        VerifyDSPIP = VerifyHiQNetDeviceIP,
        VerifyPSIP = VerifyPagingStationIP,
        GetPCHeardAudioStatus = GetPCHeardAudioValue,
        TestPS = TestPagingStation,
        ServerLoaded = IsServerLoaded,
        SetDeviceGain = SetGain,
        GetIsDHCPEnabled = GetDHCP,
        SendLicenseString = SendLicenseFile,
        Licensed = IsLicensed,
        DeleteAudioFiles = DeleteAudioFile
    }

    [Serializable]
    public enum DeviceTypeEnum
    {
        Amplifier = 0,
        DSP = 1,
        CT16S = 2,
        PagingStation = 3,
        GPZ = 4,
        Other = 5,
        None = 6,
        BOB = 7
    }

    [Serializable]
    public enum EventTypes
    {
        Information = 0,
        Debug = 1,
        Warning = 2,
        Error = 3,
        DeviceClosureIntegrator = 4,
        ControlSource = 5,
        EventSchedule = 6
    }

    [Serializable]
    public static class GPZDisplayAddresses
    {
        public const string GeneralVoiceAlarm = "02000062";
        public const string ManualVoicAlarm = "02000063";
        public const string PowerSupplyFault = "02000064";
        public const string GroundFault = "02000065";
        public const string FuseFault = "02000066";
        public const string ShortFault = "02000067";
        public const string TransmissionPathFault = "02000068";
        public const string LoudspeakerTransmissionPathFault = "02000069";
        public const string AmplifierFailureFault = "0200006a";
        public const string SystemSoftwareFault = "0200006b";
        public const string SystemMemoryFault = "0200006c";
        public const string DisableBuzzerMsg = "0200006d";
        public const string ReinstateBuzzerMsg = "0200006e";
        public const string ZoneDisabled = "0200006f";
        public const string Quiescent = "02000070";
        public const string MultipleStates = "02000071";
        public const string FireAlarmTransmissionPathFault = "02000072";
    }

    [Serializable]
    public enum GPZDisplayState
    {
        GeneralVoiceAlarm = 0,
        ManualVoiceAlarm = 1,
        PowerSupplyFault = 2,
        GroundFault = 3,
        FuseFault = 4,
        ShortFault = 5,
        TransmissionPathFault = 6,
        FireAlarmTransmissionPathFault = 7,
        AmplifierFailureFault = 8,
        SystemSoftwareFault = 9,
        SystemMemoryFault = 10,
        ZoneDisabled = 11,
        Quiescent = 12,
        MultipleStates = 13,
        ReinstateBuzzerMsg = 14,
        DisableBuzzerMsg = 15
    }

    public enum HiQDataTypeEnum
    {
        BYTE = 0,
        UBYTE = 1,
        WORD = 2,
        UWORD = 3,
        LONG = 4,
        ULONG = 5,
        FLOAT32 = 6,
        Float64 = 7,
        BLOCK = 8,
        STRING = 9,
        LONG64 = 10,
        ULONG64 = 11
    }

    public enum LightState
    {
        Red = 0,
        Green = 1,
        Amber = 2,
        Off = 3,
        Stopped = 4
    }

    [Serializable]
    public enum PSFunctions
    {
        /// <summary>
        /// Disabled is 0, so an uninitialised PSFunctions field reads as Disabled.
        /// </summary>
        Disabled = 0,
        PTT = 1,
        Zone = 2,
        EmergencyMessage = 3,
        EmergencyReset = 4,
        MessagePlayback = 5,
        ExecSchedule = 6,
        BGSource = 7,
        BGEnd = 8,
        ControlOutput = 9,
        VolumeUp = 10,
        VolumeDown = 11,
        VolumeReset = 12,

        // Key functions that the button lists offer by name only.
        Cancel = 13,
        AllCall = 14,
        Chime = 15,
        PRIORITY = 16,
        PROGRAM = 17,
        LIVE = 18,
        GROUP = 19,
        ALERT = 20,
        MONITOR = 21,
        LOGOFF = 22,
        MUTE_MUTE = 23,
        MUTE_TOTAL = 24,
        MUTE_MIX = 25,
        SELECT = 26,
        UP = 27,
        DOWN = 28,
        SEL_FAV_1 = 29,
        SEL_FAV_2 = 30,
        SEL_FAV_3 = 31,
        SEL_FAV_4 = 32,
        SEL_FAV_5 = 33,
        SEL_FAV_6 = 34,
        SEL_FAV_7 = 35,
        SEL_FAV_8 = 36,
        SEL_FAV_9 = 37,
        User1 = 38,
        Tone1 = 39,
        Tone2 = 40,
        Tone3 = 41,
        Zone_Toggle = 42,
        Zone_Select = 43,
        Zone_Deselect = 44,
        Set_Priority_1 = 45,
        Clear_Priority_1 = 46,
        Preempt_Page = 47,
        RDS_Switch = 48
    }

    [Serializable]
    public enum ResponseTypes
    {
        Okay = 0,
        Error = 1,
        /// <summary>
        /// Exists (2) and AlreadyExists (3) are distinct values, so a check for one does not match
        /// the other.
        /// </summary>
        Exists = 2,
        AlreadyExists = 3,
        DoesNotExist = 4,
        NotFound = 5,
        Unknown = 6,
        /// <summary>
        /// Ok and Okay are both 0, so comparing against either name matches, and ToString on 0 may
        /// give either.
        /// </summary>
        Ok = Okay
    }

    [Serializable]
    public enum ScheduleActionTypes
    {
        Playback = 0,
        Input = 1,
        Volume = 2,
        ControlOutput = 3,
        EndBGInput = 4,
        /// <summary>
        /// VoiceAlarmSubscription builds its reset action by copying a playback action and setting
        /// its type to EMReset.
        /// </summary>
        EMReset = 5,
        SystemEMMode = 6,
        NotifyGPZ = 7
    }

    [Serializable]
    public enum SecurityLevels
    {
        /// <summary>
        /// Admin is 0, so default(SecurityLevels) and any unset field read as Admin.
        /// </summary>
        Admin = 0,
        Installer = 1,
        Operator = 2,
        Limited = 3,
        ReadOnly = 4
    }
}
