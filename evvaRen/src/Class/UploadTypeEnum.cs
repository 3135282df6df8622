/*
 * Defines upload-kind and user-role enums, where Map and Shop are the zero defaults, and
 * UploadModel, which tests an upload count against the remaining quota for its kind.
 */
using System;

namespace _evvaRen.Class
{
    public enum UploadTypeEnum
    {
        /// <summary>
        /// 模型
        /// </summary>
        Model = 1,
        /// <summary>
        /// 贴图
        /// </summary>
        Map = 0,
    };

    public enum UserTypeEnum
    {
        /// <summary>
        /// 工厂端
        /// </summary>
        Factory = 1,
        /// <summary>
        /// 商家端
        /// </summary>
        Shop = 0,
    };

    public class UploadModel
    {
        public UploadTypeEnum Type { get; set; }
        public int Count { get; set; }
        public int ModelSurplus { get; set; }
        public int ChartletSurplus { get; set; }
        /// <summary>
        /// Map is checked against ChartletSurplus and Model against ModelSurplus: a surplus of 5
        /// with Count 5 passes, and Count 6 fails. Any other Type returns false.
        /// </summary>
        public bool Check()
        {
            switch (Type)
            {
                case UploadTypeEnum.Map:
                    return ChartletSurplus - Count >= 0;
                case UploadTypeEnum.Model:
                    return ModelSurplus - Count >= 0;
            }
            return false;
        }
    }
}
