using System.ComponentModel;
using PRILALIO;

namespace PRILALIO.SystemControl
{
    /// <summary>
    /// The main window's state that the panes and windows share: the design file, the connected
    /// server, the logged-in user and the log and debug modes.
    /// </summary>
    public class MainData : INotifyPropertyChanged
    {
        private bool _Connected;
        private Server _ConnectedServer;
        private bool _DebugMode;
        private bool _DebugModeServer;
        private bool _FileLoaded;
        private bool _IsEN54;
        private bool _IsEN54Allowed;
        private bool _IsFailover;
        private bool _IsLicensed;
        /// <summary>
        /// Strings start empty, not null, so bindings and string code never see null until one is
        /// set.
        /// </summary>
        private string _LoadedFilePath = string.Empty;
        /// <summary>
        /// Starts in "LOCAL", so the log panes show this program's log until switched to "SERVER".
        /// </summary>
        private string _LogMode = "LOCAL";
        private bool _Loggedin;
        private int _PagingStations;
        private SecurityLevels _SecurityLevel;
        private bool _Synced;
        private string _UserName = string.Empty;

        /// <summary>
        /// Each name passed to Set must match its property's name exactly, or bindings on that
        /// property never update.
        /// </summary>
        public bool Connected { get { return _Connected; } set { Set(ref _Connected, value, "Connected"); } }
        public Server ConnectedServer { get { return _ConnectedServer; } set { Set(ref _ConnectedServer, value, "ConnectedServer"); } }
        public bool DebugMode { get { return _DebugMode; } set { Set(ref _DebugMode, value, "DebugMode"); } }
        public bool DebugModeServer { get { return _DebugModeServer; } set { Set(ref _DebugModeServer, value, "DebugModeServer"); } }
        public bool FileLoaded { get { return _FileLoaded; } set { Set(ref _FileLoaded, value, "FileLoaded"); } }
        public bool IsEN54 { get { return _IsEN54; } set { Set(ref _IsEN54, value, "IsEN54"); } }
        public bool IsEN54Allowed { get { return _IsEN54Allowed; } set { Set(ref _IsEN54Allowed, value, "IsEN54Allowed"); } }
        public bool IsFailover { get { return _IsFailover; } set { Set(ref _IsFailover, value, "IsFailover"); } }
        public bool IsLicensed { get { return _IsLicensed; } set { Set(ref _IsLicensed, value, "IsLicensed"); } }
        public string LoadedFilePath { get { return _LoadedFilePath; } set { Set(ref _LoadedFilePath, value, "LoadedFilePath"); } }

        /// <summary>
        /// "LOCAL" while the log panes show this program's log, "SERVER" while they show the
        /// server's.
        /// </summary>
        public string LogMode { get { return _LogMode; } set { Set(ref _LogMode, value, "LogMode"); } }
        public bool Loggedin { get { return _Loggedin; } set { Set(ref _Loggedin, value, "Loggedin"); } }
        public int PagingStations { get { return _PagingStations; } set { Set(ref _PagingStations, value, "PagingStations"); } }
        public SecurityLevels SecurityLevel { get { return _SecurityLevel; } set { Set(ref _SecurityLevel, value, "SecurityLevel"); } }
        public bool Synced { get { return _Synced; } set { Set(ref _Synced, value, "Synced"); } }
        public string UserName { get { return _UserName; } set { Set(ref _UserName, value, "UserName"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // Setting an equal value raises nothing. Boxed values are compared by value, so
            // assigning the same bool or int is silent.
            if (!Equals(field, value))
            {
                field = value;
                // Checked for null because raising with no subscriber would throw.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
