/*
 * Two login modes, with offline as 0 and online as 1.
 */
namespace _evvaRen
{
    public enum LoginType
    {
        Offline = 0,
        Online = 1
    }
}
