/*
 * A serializable reply that echoes the command type, with the response kind, untyped data and the
 * validation result.
 */
namespace PRILALIO
{
    using System;

    [Serializable]
    public class CommandResponse
    {
        public CommandTypes TheCommand { get; set; }

        public ResponseTypes Response { get; set; }

        public object Data { get; set; }

        public Validation Valid { get; set; }
    }
}
