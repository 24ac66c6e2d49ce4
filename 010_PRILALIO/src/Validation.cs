/*
 * Holds a validity flag and a list of error texts, and raises change notifications when either is
 * replaced.
 */
using System;
using System.Collections.Generic;

namespace PRILALIO
{
    [Serializable]
    public class Validation : PRILALIO.Base.PRILALIOBase
    {
        /// <summary>
        /// A new instance starts valid with no errors.
        /// </summary>
        private bool _IsValid = true;
        public bool IsValid
        {
            get { return _IsValid; }
            set
            {
                if (value != _IsValid)
                {
                    _IsValid = value;
                    OnPropertyChanged("IsValid");
                }
            }
        }

        private List<string> _Errors = new List<string>();
        /// <summary>
        /// The setter compares references, so adding to the existing list raises no notification;
        /// only assigning a different list does.
        /// </summary>
        public List<string> Errors
        {
            get { return _Errors; }
            set
            {
                if (value != _Errors)
                {
                    _Errors = value;
                    OnPropertyChanged("Errors");
                }
            }
        }
    }
}
