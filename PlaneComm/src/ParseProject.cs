using System;
using CommModel;
using Comm;
using TorlaVel;

namespace PlaneComm
{
    /// <summary>
    /// 方案转换：解散组合（group），把组内部件移到外部。
    /// </summary>
    public static class ParseProject
    {
        /// <summary>
        /// Each top-level "group" part is dissolved: every child's local offset is turned by the
        /// group's Z rotation and added to the group position, its rotations add up, it becomes a
        /// top-level part of the group's room, and its old* values take the new world values.
        /// Loose models go into a new holder part. The group itself is removed.
        /// </summary>
        public static void ParsePrj(ProjectV2 prj)
        {
            for (int i = prj.parts.Count - 1; i > -1; i--)
            {
                Part g = prj.parts[i];
                if (g.type != "group")
                {
                    continue;
                }
                foreach (Part sub in g.parts)
                {
                    Lift(g, sub);
                    sub.RoomUID = g.RoomUID;
                    sub.oldPosX = sub.posX;
                    sub.oldPosY = sub.posY;
                    sub.oldPosZ = sub.posZ;
                    sub.oldRotateZ = sub.rotateZ;
                    prj.parts.Add(sub);
                }
                if (g.ms.Count > 0)
                {
                    Part holder = new Part();
                    holder.RoomUID = g.RoomUID;
                    foreach (Model m in g.ms)
                    {
                        Lift(g, m);
                        m.parent = holder;
                        m.oldPosY = m.posY;
                        holder.ms.Add(m);
                    }
                    prj.parts.Add(holder);
                }
                prj.parts.RemoveAt(i);
            }
        }

        // 组内坐标转换为外部坐标
        static void Lift(Part g, Entity e)
        {
            Point3d p = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(e.posX, e.posY, 0), g.rotateZ * Math.PI / 180);
            e.posX = g.posX + p.X;
            e.posY = g.posY + p.Y;
            e.posZ += g.posZ;
            e.rotateX = genfunc.CalcAngle(g.rotateX + e.rotateX);
            e.rotateY = genfunc.CalcAngle(g.rotateY + e.rotateY);
            e.rotateZ = genfunc.CalcAngle(g.rotateZ + e.rotateZ);
            e.parent = null;
        }
    }
}
