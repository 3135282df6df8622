namespace PlaneComm.Offer
{
    /// <summary>
    /// 报价命名空间。ParseW2V2.ElevationVariant.cs imports PlaneComm.Offer but uses no type from it.
    /// </summary>
    public static class OfferInfo
    {
    }
}
