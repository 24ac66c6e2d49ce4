/*
 * A serializable command message: a command type plus untyped data and stream objects.
 */
namespace PRILALIO
{

    using System;

    [Serializable]
    public class Command
    {
        public CommandTypes TheCommand { get; set; }

        public object Data { get; set; }

        public object Stream { get; set; }
    }
}
