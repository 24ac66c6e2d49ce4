using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PRILALIO
{
    /// <summary>
    /// What the EQ graph draws: the bands, the curve of each band (CurvePoints + 1 gains in dB,
    /// one a frequency point) and the dots of their summed curve.
    /// </summary>
    public class ParametricEQGraphUCData
    {
        private ObservableCollection<ParametricEQControls> _EQControls;

        /// <summary>
        /// 91 curve points: ten a band over the nine bands of the frequency table, at a 48 kHz
        /// sample rate.
        /// </summary>
        public ParametricEQGraphUCData()
        {
            CurvePoints = 91;
            SampleRate = 48000;
            Sum = new List<UIElement>();
            EQControls = new ObservableCollection<ParametricEQControls>();
        }

        /// <summary>
        /// The bands; setting them gives each band an empty curve.
        /// </summary>
        public ObservableCollection<ParametricEQControls> EQControls
        {
            get { return _EQControls; }
            set
            {
                _EQControls = value;
                EQPoints = (value ?? new ObservableCollection<ParametricEQControls>()).Select(band => new float[CurvePoints + 1]).ToList();
            }
        }

        public bool BypassAll { get; set; }

        public int CurvePoints { get; set; }

        public double SampleRate { get; set; }

        public List<float[]> EQPoints { get; private set; }

        /// <summary>
        /// The dots of the summed curve, one a curve point.
        /// </summary>
        public List<UIElement> Sum { get; private set; }

        public int NumberOfRectanglesShown { get; set; }

        public bool firstSumDrawn { get; set; }
    }
}
