/*
 * One row of a generated sheet; every value, sizes included, is kept as text.
 */
namespace _evvaRen.Class
{
    /// <summary>
    /// 生成表格的一行：名称、尺寸、xml文件名
    /// </summary>
    public class ExcleModel
    {
        public string Name { get; set; }

        public string Length { get; set; }

        public string Width { get; set; }

        public string Height { get; set; }

        public string Xml { get; set; }
    }
}
