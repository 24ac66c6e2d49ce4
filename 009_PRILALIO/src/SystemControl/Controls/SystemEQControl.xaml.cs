/*
 * Shows the EQ settings of one output. If the output has none, twelve default bands are added to
 * it. Then a ParametricEQMonoUC is built over those settings, with looked-up column headers, and
 * placed in the grid. The output's bypass-all flag is copied into the graph data and written back
 * when the EQ control reports a change. The control's bindings use the OutputInfo as DataContext,
 * and its name fills the channel label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace PRILALIO.SystemControl.Controls
{
    public partial class SystemEQControl : UserControl
    {
        /// <summary>
        /// The constructor argument replaces this; only the parameterless constructor keeps the
        /// empty instance.
        /// </summary>
        private PRILALIOObject.OutputInfo _OutputInfo = new PRILALIOObject.OutputInfo();

        #region Construct/Destruct
        public SystemEQControl()
        {
            InitializeComponent();
        }


        public SystemEQControl(PRILALIOObject.OutputInfo outputInfo)
        {
            _OutputInfo = new PRILALIOObject.OutputInfo();

            InitializeComponent();

            _OutputInfo = outputInfo;

            // Defaults are added to the output itself, so they stay with it. Settings that already
            // exist are left as they are, even if there are fewer than twelve.
            if (_OutputInfo.Output.EQSettings == null || _OutputInfo.Output.EQSettings.Count == 0)
            {
                if (_OutputInfo.Output.EQSettings == null) _OutputInfo.Output.EQSettings = new ObservableCollection<ParametricEQControls>();
                
                // Bands are labeled "1" to "12", with second arguments rising from 500 to 4000.
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("1", 500));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("2", 600));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("3", 700));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("4", 800));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("5", 900));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("6", 1000));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("7", 1300));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("8", 1600));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("9", 1900));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("10", 2400));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("11", 3000));
                _OutputInfo.Output.EQSettings.Add(new ParametricEQControls("12", 4000));
            }

            ParametricEQGraphUCData data = new ParametricEQGraphUCData();
            data.EQControls = _OutputInfo.Output.EQSettings;
            // BypassAll is a bool copied at this point, which is why the BypassSet handler below
            // writes it back.
            data.BypassAll = _OutputInfo.Output.ByPassAll;

            // Header texts are looked up once and passed to the EQ control in this order.
            String num = Converters.UITextLookupConverter.GetText("EQ_Header_Number");
            String type = Converters.UITextLookupConverter.GetText("EQ_Header_Type");
            String slope = Converters.UITextLookupConverter.GetText("EQ_Header_Slope");
            String freq = Converters.UITextLookupConverter.GetText("EQ_Header_Frequency");
            String width = Converters.UITextLookupConverter.GetText("EQ_Header_Width");
            String level = Converters.UITextLookupConverter.GetText("EQ_Header_Boost");
            String bypass = Converters.UITextLookupConverter.GetText("EQ_Header_Bypass");
            String bypassAll = Converters.UITextLookupConverter.GetText("EQ_Header_Bypass_All");

            PRILALIO.Controls.ParametricEQMonoUC customParamEqMonoUC = new PRILALIO.Controls.ParametricEQMonoUC(data, num, type, slope, freq, width, level, bypass, bypassAll);
            // "Bypass all" is written back to the output, which Send EQ reads.
            customParamEqMonoUC.BypassSet += (sender, e) => _OutputInfo.Output.ByPassAll = data.BypassAll;

            gridEQ.Children.Add(customParamEqMonoUC);
            this.DataContext = _OutputInfo;
            // The label is set once, so a later change to the output's Name does not reach it.
            this.lblChannelName.Text = _OutputInfo.Name;
        }

        #endregion
    }
}
