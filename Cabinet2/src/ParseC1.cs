namespace Cabinet1
{
    /// <summary>
    /// CabinetCADInfo 任务的解析器：文档交给 Cabinet2.ParseC2 绘制（不查询服务）。
    /// DwgSize is passed on as given; an empty one keeps ParseC2's default sizes.
    /// </summary>
    public class ParseC1
    {
        public string ParseToCAD(string Content, string DwgSize)
        {
            return new Cabinet2.ParseC2().ParseToCAD(Content, "", "", DwgSize ?? "");
        }
    }
}
