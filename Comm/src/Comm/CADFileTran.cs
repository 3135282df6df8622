using System;

namespace Comm
{
    /// <summary>
    /// 通过共享内存 LV_CAD 与 CAD 插件交换的数据块（BinaryFormatter 序列化）
    /// </summary>
    [Serializable]
    public class CADFileTran
    {
        /// <summary>
        /// 本程序窗口句柄，CAD 向它发消息
        /// </summary>
        public int hWnd;
        /// <summary>
        /// CAD 窗口句柄，由 CAD 一侧写入
        /// </summary>
        public int hCADWnd;
        /// <summary>
        /// 任务 XML / 解析后的 CAD 输出 XML
        /// </summary>
        public string Content;
        /// <summary>
        /// 图框和模板文件：path\template\a.dwg|path\template\b.dwg
        /// </summary>
        public string FileName;
        /// <summary>
        /// CAD 回写的尺寸 "x,y|x,y"
        /// </summary>
        public string DwgSize;
    }
}
