/*
 * Holds a department id with its remaining model and texture upload counts.
 */
namespace _evvaRen.Models
{
    /// <summary>
    /// 客户剩余的模型/贴图上传次数（getAssetsCost的结果）
    /// </summary>
    public class Assets
    {
        public string DeptId { get; set; }

        public int ModelSurplus { get; set; }

        public int ChartletSurplus { get; set; }
    }
}
