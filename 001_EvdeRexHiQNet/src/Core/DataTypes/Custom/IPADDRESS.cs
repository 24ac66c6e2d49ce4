using System;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core.DataTypes.Custom
{
    public class IPADDRESS : DataType<string>, IByteArray
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IPADDRESS" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public IPADDRESS(byte[] data)
            : base(data)
        {
            // The base constructor has already stored data; any length other than 4 throws here.
            if (data.Length != 4)
                throw new Exception("Invalid byte[] length for this data type");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IPADDRESS" /> class.
        /// </summary>
        /// <param name="Ip">The ip.</param>
        public IPADDRESS(string Ip)
        {
            // Each part goes through byte.Parse, so a part above 255 or not a number throws. Fewer
            // than four parts throws on the index, and parts after the fourth are ignored; "000"
            // parses to 0.
            string[] ipSplit = Ip.Split('.');

            _data = new byte[] { byte.Parse(ipSplit[0]), byte.Parse(ipSplit[1]), byte.Parse(ipSplit[2]), byte.Parse(ipSplit[3]) };
        }

        #endregion

        public override string Value
        {
            get
            {
                if (_data.Length == 4)
                {
                    return ConvertToString(_data);
                }

                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public byte[] GetBytes()
        {
            return _data;

        }

        private string ConvertToString(byte[] ipArray)
        {
            StringBuilder ipStringBuilder = new StringBuilder();

            for (int i = 0; i < ipArray.Length; i++)
            {
                if (i != ipArray.Length - 1)
                {
                    ipStringBuilder.Append(string.Format("{0}.", ipArray[i].ToString()));
                }
                else
                {
                    ipStringBuilder.Append(string.Format("{0}", ipArray[i].ToString()));

                }
            }

            return ipStringBuilder.ToString();
        }
    }
}
