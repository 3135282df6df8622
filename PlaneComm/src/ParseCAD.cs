namespace PlaneComm
{
    /// <summary>
    /// 解析器接口：把 CabinetLayout 文档转换为 CADOutput 的 XML 文本。
    /// The parsers (ParseC2, ParseS2V2, ParseS2, ParseW2V2) declare a public ParseToCAD with this
    /// signature, so they implement the contract implicitly and CadForm's call reaches their own
    /// method. DwgSize is "x,y|x,y": frame size, then remark block size.
    /// </summary>
    public interface ParseCAD
    {
        string ParseToCAD(string Content, string Address, string AuthCode, string DwgSize);
    }
}
