using System.Collections.Generic;
using System.Linq;

namespace EvdeRex.HiQNet.Core
{
    public class ObjectInfo
    {
        private List<byte> _info;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectInfo"/> class.
        /// </summary>
        /// <param name="objInfo">The obj info.</param>
        public ObjectInfo(byte[] objInfo)
        {
            // The bytes are copied into a list. ObjectAdd and ObjectClassId are not filled from
            // them.
            _info = objInfo.ToList();
        }

        public ObjectAddress ObjectAdd { get; set; }
        public int ObjectClassId { get; set; }
    }
}
