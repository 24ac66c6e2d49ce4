/*
 * Declares two enums and a lookup of readable text for each of their members, filled once by the
 * static constructor before first use.
 */
using System.Collections.Generic;
using System.Xml.Serialization;



using PRILALIO.Base;

namespace PRILALIO.Utility
{
    public class Enums
    {
        /// <summary>
        /// Enumerations of the different conditions.
        /// </summary>
        public enum Condition : int
        {
            /// <summary>
            /// Values run from 0 in declaration order, so inserting a member in the middle
            /// renumbers every member after it.
            /// </summary>
            HiQnetDeviceOnline,
            PrimaryServerOnline,
            BackupServerOnline,
            BackupSwitcherOnline,
            CIEInterfaceOnline,
            ZoneActivelyPaged,
            PagingStationOnline
        }

        /// <summary>
        /// Enumerations of different states
        /// </summary>
        public enum State : int
        {
            /// <summary>
            /// Off is 0, so an unset State reads as Off; Red, Yellow and Green are 1, 2 and 3.
            /// </summary>
            Off,
            Red,
            Yellow,
            Green
        }

        private static Dictionary<Condition, string> _conditionCol;
        /// <summary>
        /// Returns the shared dictionary itself, so a caller's changes to its entries are seen by
        /// every other caller.
        /// </summary>
        public static Dictionary<Condition, string> Conditions
        {
            get { return Enums._conditionCol; }
        }

        private static Dictionary<State, string> _stateCol;
        public static Dictionary<State, string> States
        {
            get { return Enums._stateCol; }
        }

        /// <summary>
        /// A member added to either enum needs an entry here, or looking it up through the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        static Enums()
        {
            _conditionCol = new Dictionary<Condition, string>()
            {
                {Condition.HiQnetDeviceOnline, "HiQnet Device Online"},
                {Condition.PrimaryServerOnline, "Primary Server Online"},
                {Condition.BackupServerOnline, "Backup Server Online"},
                {Condition.BackupSwitcherOnline, "Backup Switcher Online"},
                {Condition.CIEInterfaceOnline, "CIE Interface Online"},
                {Condition.ZoneActivelyPaged, "Zone Actively Paged" },
                {Condition.PagingStationOnline, "Paging Station Online" }
            };
            _stateCol = new Dictionary<State, string>()
            {
                {State.Off, "Off"},
                {State.Red, "Red"},
                {State.Yellow, "Yellow"},
                {State.Green, "Green"}
            };
        }
    }
}
