namespace HiQNet.DirectInject
{
    public enum DIDataType
    {
        /// <summary>
        /// Values run from 0 to 6 in order, with no gaps.
        /// </summary>
        Percentage = 0,
        Discrete = 1,
        Scaler = 2,
        Gain = 3,
        Delay = 4,
        Frequency = 5,
        Logarithmic = 6,
        // Subscription requests and text data: like every type but Discrete, sent as given.
        Subscribe = 7,
        UTF8 = 8
    }
}
