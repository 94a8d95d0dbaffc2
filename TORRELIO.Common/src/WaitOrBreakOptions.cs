/*
 * Flags choosing which task outcomes make WaitOrBreakAll stop waiting early.
 */
namespace TORRELIO.Common
{
    using System;

    [Flags]
    public enum WaitOrBreakOptions
    {
        BreakForNone = 0,

        BreakForFault = 1,

        BreakForCancellation = 2
    }
}
