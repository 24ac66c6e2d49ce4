/*
 * Empty internal serializable class that adds nothing to PRILALIOBase.
 */
using System;
using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    class FailoverChannel : PRILALIOBase
    {
    }
}
