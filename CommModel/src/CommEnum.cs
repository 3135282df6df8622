/*
 * Shared enums; RemarkPos names two remark corner indices: Up is 1 and Down is 3.
 */
namespace CommModel
{
    public static class CommEnum
    {
        /// <summary>
        /// 备注位置（设置中的序号）：0在左上，1在右上角，2左下，3在右下
        /// </summary>
        public enum RemarkPos
        {
            Up = 1,
            Down = 3
        }
    }
}
