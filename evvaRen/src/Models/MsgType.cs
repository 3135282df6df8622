/*
 * Four message kinds with fixed integer values 0 through 3.
 */
namespace _evvaRen.Models
{
    public enum MsgType
    {
        confirm = 0,
        error = 1,
        warning = 2,
        remind = 3

    }
}
