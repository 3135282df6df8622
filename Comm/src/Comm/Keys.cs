/*
 * Groups two public string constants, TradesId and num, under one class.
 */
namespace Comm
{
    public class Keys
    {
      public const string TradesId = "TradesId";
      public const string Num = "num";
    }
}
