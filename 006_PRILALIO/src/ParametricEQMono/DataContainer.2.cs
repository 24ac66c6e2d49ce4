/*
 * Holds the list sources for a frequency view and a bandwidth view, and raises PropertyChanged
 * when either list is replaced. The constructor builds fixed lists: 14 frequency strings from "20"
 * to "48.2", and two bandwidth strings, "0.01" and "0.02". ObservableCollection itself reports
 * items being added or removed, while this class reports only a whole new collection being swapped
 * in.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ParametricEQMono
{
    public class DataContainer: INotifyPropertyChanged   
    {
        //INotifyPropertyChanged（Interface）用来通知客户端，一个属性值已经更改。
        private ObservableCollection<Frequency> _Frequencys;
        private ObservableCollection<Bandwidth> _WidthOcts;

        public DataContainer()
        {
            //创建频段View的数据源#
            ObservableCollection<Frequency> _Frequencys = new ObservableCollection<Frequency>();            
            // The local declared above has the same name as the field and hides it, so these adds
            // fill the local list, which reaches the field only through the Frequencys setter
            // below.
            _Frequencys.Add(new Frequency() { FrequencyHZ = "20" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "21.4" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "22.9" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "24.5" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "26.2" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "28.1" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "30" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "32.1" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "34.4" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "36.8" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "39.3" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "42.1" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "45" });
            _Frequencys.Add(new Frequency() { FrequencyHZ = "48.2" });
            // Going through the setter raises PropertyChanged, but inside the constructor no
            // handler can be attached yet, so nothing is sent.
            Frequencys = _Frequencys;//通知客户端，一个属性值已经更改

            
            //创建带宽的View的数据源           
            ObservableCollection<Bandwidth> _WidthOcts = new ObservableCollection<Bandwidth>();
            _WidthOcts.Add(new Bandwidth() { WidthOct = "0.01"});
            _WidthOcts.Add(new Bandwidth() { WidthOct = "0.02"});
            // Writes the field directly, so unlike Frequencys no change event is raised here.
            this._WidthOcts = _WidthOcts;
        }

        /// <summary>
        /// 频段
        /// </summary>
        public ObservableCollection<Frequency> Frequencys
        {
            get
            {                
                return _Frequencys;
            }
            set
            {
                // The comparison is by reference, so assigning the same collection again raises
                // nothing, even if its contents changed.
                if (value != _Frequencys)
                {
                    _Frequencys = value;
                    OnPropertyChanged("Frequencys");                    
                }                
            }
        }


        /// <summary>
        /// 带宽
        /// </summary>
        public ObservableCollection<Bandwidth> WidthOcts
        {
            get
            {
                return _WidthOcts;
            }
            set
            {
                if (_WidthOcts != value)
                {
                    _WidthOcts = value;
                    OnPropertyChanged("WidthOcts");
                }
            }
        }        

        
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }




    }
}
