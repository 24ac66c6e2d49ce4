/*
 * Subscription that adds a change-notifying GPZIndex to HiQNetSubscription.
 */
using System;

using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    public class LogicEndSubscription : HiQNetSubscription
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
        /// GPZIndex is set through the property, so a nonzero index raises a GPZIndex notification
        /// during construction; 0 matches the default and raises nothing.
        /// </summary>
        public LogicEndSubscription(int gpzIndex)
        {
            this.GPZIndex = gpzIndex;
        }
        #endregion
    }
}
