/*
 * Subscription that adds a change-notifying GPZIndex to HiQNetSubscription.
 */
using System;

using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    public class PowerSupplySubscription : HiQNetSubscription
    {
        #region Private Variables
        private int _GPZIndex;
        #endregion

        #region Properties
        public int GPZIndex 
        {
            get { return _GPZIndex; }
            set
            {
                if (value != _GPZIndex)
                {
                    _GPZIndex = value;
                    OnPropertyChanged("GPZIndex");
                }
            }
        }
        #endregion
        #region public constructor

        /// <summary>
        /// Writes the field directly, unlike LogicEndSubscription, so construction raises no
        /// GPZIndex notification whatever the index.
        /// </summary>
        public PowerSupplySubscription(int gpzIndex)
        {
            this._GPZIndex = gpzIndex;
        }

        #endregion
    }
}
