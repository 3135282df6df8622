namespace Wardrobe1
{
    /// <summary>
    /// WardrobeGroup 任务的解析器：文档交给 Wardrobe2V2.ParseW2V2 绘制（不查询服务，使用其默认图纸尺寸）。
    /// </summary>
    public class ParseW1
    {
        public string ParseToCAD(string Content)
        {
            return new Wardrobe2V2.ParseW2V2().ParseToCAD(Content, "", "", "");
        }
    }
}
