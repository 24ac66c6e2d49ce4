using System;
using System.Collections.Generic;

namespace License.Data.Common.Data
{
    /// <summary>
    /// The licence file that PublicLicensing deserializes once its signature checks out.
    /// </summary>
    public class LicenseFile
    {
        public bool IsRevoked { get; set; }

        public DateTime ExpirationDate { get; set; }

        public string RegistrationKey { get; set; }

        public string ProductName { get; set; }

        public List<LicenseFileProductVariable> ProductVariables { get; set; }
    }

    /// <summary>
    /// A product variable of a licence file; PublicLicensing only hands it on to the caller.
    /// </summary>
    public class LicenseFileProductVariable
    {
    }
}
