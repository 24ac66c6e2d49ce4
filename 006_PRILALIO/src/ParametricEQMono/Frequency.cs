/*
 * Wraps one frequency value kept as text and raises PropertyChanged for FrequencyHZ whenever it is
 * set to a different string, so bound views refresh.
 */
using System.ComponentModel;
 
 
namespace ParametricEQMono
{
  public  class Frequency: INotifyPropertyChanged
    {
      #region Fields
      private string _FrequencyHZ;
    #endregion
 
      #region Properties
    public string FrequencyHZ
    {
        get { return _FrequencyHZ; }
        set{
          // String inequality compares contents, so setting the same text again raises no event.
          if (value != this._FrequencyHZ)
          {
            this._FrequencyHZ = value;
            this.OnPropertyChanged("FrequencyHZ");
           }
        }
 
    }

    public Frequency()
    {

    }
    #endregion

    #region INotifyPropertyChanged Implementation
    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string name)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }
    #endregion
 
    }
 
}
