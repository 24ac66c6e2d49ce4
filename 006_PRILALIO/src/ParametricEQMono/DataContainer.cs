/*
 * Holds the preset lists a view binds to: a collection of Frequency items and a collection of
 * Bandwidth items. Each is exposed as a property that raises PropertyChanged when a different
 * collection instance is assigned. The constructor fills both lists with fixed string values, so
 * the data is ready as soon as the object exists.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
 
namespace ParametricEQMono
{
  public class DataContainer: INotifyPropertyChanged
    {
        #region Fields
        private ObservableCollection<Frequency> _Frequencys;
        private ObservableCollection<Bandwidth> _WidthOcts;


        #endregion 
 

    #region Properties
      public ObservableCollection<ParametricEQMono.Frequency> Frequencys
    {
      get { return _Frequencys; }
      set { 
          // This compares references, so reassigning the same collection raises nothing, while a
          // new collection with identical items does raise the event.
          if(value != this._Frequencys)
          {
            this._Frequencys = value;
            this.OnPropertyChanged("Frequencys");
           }
      }
 
    }
 
      public ObservableCollection<ParametricEQMono.Bandwidth> WidthOcts
      {
          get { return _WidthOcts; }
          set
          {
              if (this._WidthOcts != value)
              {
                  _WidthOcts = value;
                  this.OnPropertyChanged("WidthOcts");
              }
          }
      }
      #endregion




      public DataContainer()  //Constructor for DataContainer
    {
        // initialize collections
        ObservableCollection<Frequency> Frequencys = new ObservableCollection<Frequency>();
            // Each value is about 1.07 times the one before, e.g. 20 × 1.07 = 21.4 and 21.4 × 1.07
            // ≈ 22.9, up to 48.2 as the fourteenth entry.
            Frequencys.Add(new Frequency { FrequencyHZ = "20" });
            Frequencys.Add(new Frequency { FrequencyHZ = "21.4" });
            Frequencys.Add(new Frequency { FrequencyHZ = "22.9" });
            Frequencys.Add(new Frequency { FrequencyHZ = "24.5" });
            Frequencys.Add(new Frequency { FrequencyHZ = "26.2" });
            Frequencys.Add(new Frequency { FrequencyHZ = "28.1" });
            Frequencys.Add(new Frequency { FrequencyHZ = "30" });
            Frequencys.Add(new Frequency { FrequencyHZ = "32.1" });
            Frequencys.Add(new Frequency { FrequencyHZ = "34.4" });
            Frequencys.Add(new Frequency { FrequencyHZ = "36.8" });
            Frequencys.Add(new Frequency { FrequencyHZ = "39.3" });
            Frequencys.Add(new Frequency { FrequencyHZ = "42.1" });
            Frequencys.Add(new Frequency { FrequencyHZ = "45" });
            Frequencys.Add(new Frequency { FrequencyHZ = "48.2" });

        // Assigned through the property, so PropertyChanged fires, though no handler can be
        // attached yet inside the constructor.
        this.Frequencys = Frequencys;

        // initialize collections
        ObservableCollection<Bandwidth> WidthOcts = new ObservableCollection<Bandwidth>();
        WidthOcts.Add(new Bandwidth { WidthOct = "0.01" });
        WidthOcts.Add(new Bandwidth { WidthOct = "0.02" });

        // Assigned to the field directly, so no PropertyChanged is raised for WidthOcts.
        this._WidthOcts = WidthOcts;   
    }
 
    #region INotifyPropertyChanged Implementation
    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string name)
    {
      // Copying the delegate to a local means a handler removed on another thread between the null
      // check and the call cannot cause a NullReferenceException.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }
    #endregion
 
  }
}
