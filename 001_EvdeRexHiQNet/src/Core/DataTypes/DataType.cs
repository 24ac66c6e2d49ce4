namespace EvdeRex.HiQNet.Core.DataTypes
{
    /// <summary>
    /// Base for protocol types that hold their raw big-endian bytes in _data.
    /// </summary>
    public abstract class DataType<T>
    {
        #region Member Variables

        /// <summary>
        /// The data
        /// </summary>
        protected byte[] _data;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataType&lt;T&gt;"/> class.
        /// </summary>
        public DataType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataType&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public DataType(byte[] data)
        {
            _data = data;
        }

        #endregion

        public abstract T Value { get; }

        /// <summary>
        /// Gets the length of the value
        /// </summary>
        public int Length()
        {
            // Throws if _data was never assigned, as with the parameterless constructor.
            return _data.Length;
        }
    }
}
