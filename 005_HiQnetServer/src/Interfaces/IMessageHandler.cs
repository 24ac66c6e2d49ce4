/*
 * Contract for a disposable handler that processes messages of one MessageType.
 */
namespace HiQnetServer.Interfaces
{
    using System;
    using EvdeRex.HiQNet.Core;
    using EvdeRex.HiQNet.Enums;

    public interface IMessageHandler : IDisposable
    {
        /// <summary>
        /// The return value reports whether processing succeeded; DiscoInfoHandler returns false
        /// when an exception is thrown.
        /// </summary>
        bool ProcessMessage(HiQNetMessage msg);

        MessageType Type
        {
            get;
        }
    }
}
