/*
 * Lists the interval choices, with All at -1 and UserDefined at 0.
 */
namespace MiscLib.IntervalSelect
{
    public enum IntervalSelectType
    {
        All=-1,
        UserDefined=0,
        Latest=1,
        Hour=2,
        Day=3,
        Month=4
    }
}
