using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRILALIO
{
    [Serializable]
    public static class GlobalVar
    {
        /// <summary>
        /// Gets or sets the GraphXAxis List
        /// </summary>
        private static ObservableCollection<GraphXAxis> _GraphXAxises;

        /// <summary>
        /// Gets or sets the GraphXAxis List.
        /// </summary>
        public static ObservableCollection<GraphXAxis> GraphXAxises
        {
            get { return _GraphXAxises; }
            set
            {
                // Compares references only, and raises no change notification.
                if (_GraphXAxises != value)
                {
                    _GraphXAxises = value;
                }
            }
        }  
 
        /// <summary>
        /// Stores the last handled X position of the each zone in Graph.
        /// 
        /// {0,0}=>ZoneStatus{0,1}=>ZoneDisablement
        /// {1,0}=>Zone_1_Status{1,1}=>Zone_1_Disablement
        /// {2,0}=>Zone_2_Status{2,1}=>Zone_2_Disablement
        /// {3,0}=>Zone_3_Status{3,1}=>Zone_3_Disablement
        /// {4,0}=>Voice_Alarms{4,1}=>LoudSpeakers_Disablement
        /// {5,0}=>Amplifier_2{5,1}=>Amplifier_1
        /// {6,0}=>Power_Supply_1{6,1}=>Power_Supply_2
        /// {7,0}=>HearingDSP{7,1}=>SourceDSP
        /// {8,0}=>Observed_Paging_Stations{8,1}=>Disabled_PS
        /// {9,0}=>Ground_Faults{9,1}=>Front_Panel_controls_inhibited
        /// {10,0}=>Line_Supervision_Faults{10,1}=>Alternative_Route_Activated
        /// {11,0}=>System_Software_Faults{11,1}=>System_Memory_Faults
        /// </summary>
        public static int[,] RecPosition = new int[12, 2];

        /// <summary>
        /// Switch flag.
        /// if false stop handle UpdataAllGraph
        /// </summary>
        private static bool _IsValidate = true;

        /// <summary>
        /// Gets or sets if the paint method is vaild .
        /// </summary>
        public static bool IsValidate
        {
            // When false, graph updates stop being handled.
            get { return _IsValidate; }
            set
            {
                if (_IsValidate != value)
                {
                    _IsValidate = value;
                }
            }
        }
    }
}
