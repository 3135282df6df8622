/*
 * Text labels are collected into a list without repeats: a label is skipped when one with the same
 * content sits within 0.1 on each axis.
 */
using System;
using System.Collections.Generic;

namespace CommModel
{
    /// <summary>
    /// 文字定义：中心点和内容
    /// </summary>
    public class TextDef
    {
        public Point3d Center { get; private set; }
        public string Content { get; private set; }

        public TextDef(Point3d center, string content)
        {
            // Keeps the caller's point object, so later edits to that point move this text.
            Center = center;
            Content = content;
        }

        /// <summary>
        /// 加入列表；同一位置（0.1 以内）已有相同内容的文字时不加
        /// </summary>
        public void AddList(IList<TextDef> list)
        {
            foreach (TextDef t in list)
            {
                if (t.Content == Content && Math.Abs(t.Center.X - Center.X) < 0.1 && Math.Abs(t.Center.Y - Center.Y) < 0.1
                    && Math.Abs(t.Center.Z - Center.Z) < 0.1)
                {
                    return;
                }
            }
            list.Add(this);
        }
    }
}
