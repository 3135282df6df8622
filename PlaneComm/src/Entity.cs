/*
 * Scene tree of parts and models. A Part holds child parts and models, each pointing back through
 * parent, and a Model is a leaf. Part.Clone copies the whole subtree, so the copy can be moved or
 * rotated without touching the source, while references outside the subtree (parent, oldParent)
 * stay shared. SectionBoard and FreeBoard hold board shapes and are cloned together with the Part
 * that owns them.
 */
using System.Collections.Generic;
using System.Linq;
using CommModel;

namespace PlaneComm
{
    /// <summary>
    /// 实体基类（部件 Part 与模型 Model）。
    /// Positions and rotations are local to the parent Part (mm, degrees); rotations apply X, then
    /// Y, then Z about the entity's origin. minx..maxz, x1/y1/z1 and rz are working values that
    /// the parsers write themselves. Equality stays by reference.
    /// </summary>
    public class Entity
    {
        public string name { get; set; } = "";
        public string type { get; set; } = "";

        public double posX { get; set; }
        public double posY { get; set; }
        public double posZ { get; set; }
        public double rotateX { get; set; }
        public double rotateY { get; set; }
        public double rotateZ { get; set; }
        public double width { get; set; }
        public double depth { get; set; }
        public double height { get; set; }

        //计算用的范围（由解析器写入）
        public double minx { get; set; }
        public double miny { get; set; }
        public double minz { get; set; }
        public double maxx { get; set; }
        public double maxy { get; set; }
        public double maxz { get; set; }
        public double rz { get; set; }
        public double x1 { get; set; }
        public double y1 { get; set; }
        public double z1 { get; set; }

        /// <summary>所在的部件，顶层为 null</summary>
        public Part parent { get; set; }

        // 复制 Entity 的全部数值（不含 parent）
        protected void CopyTo(Entity e)
        {
            // Shared by Part.Clone and Model.Clone; any new Entity field must be added here, or
            // clones lose it.
            e.name = name;
            e.type = type;
            e.posX = posX;
            e.posY = posY;
            e.posZ = posZ;
            e.rotateX = rotateX;
            e.rotateY = rotateY;
            e.rotateZ = rotateZ;
            e.width = width;
            e.depth = depth;
            e.height = height;
            e.minx = minx;
            e.miny = miny;
            e.minz = minz;
            e.maxx = maxx;
            e.maxy = maxy;
            e.maxz = maxz;
            e.rz = rz;
            e.x1 = x1;
            e.y1 = y1;
            e.z1 = z1;
        }
    }

    /// <summary>
    /// 部件：柜体、板件、门等，可含子部件 parts 与模型 ms。
    /// </summary>
    public class Part : Entity
    {
        /// <summary>
        /// These lists start empty, never null, so callers can enumerate them without checks.
        /// </summary>
        public List<Part> parts { get; set; } = new List<Part>();
        public List<Model> ms { get; set; } = new List<Model>();
        public int Index { get; set; }
        public string RoomUID { get; set; } = "";
        public string classify { get; set; } = "";
        public string groupRule { get; set; } = "";
        public int leafType { get; set; }
        public int openDirection { get; set; }
        public string materialMapVoId { get; set; } = "";
        public string partNumber { get; set; } = "";
        /// <summary>
        /// Free key/value settings; keys are unique, so a repeated key keeps only one value.
        /// </summary>
        public Dictionary<string, string> vals { get; set; } = new Dictionary<string, string>();
        /// <summary>型材截面板，无则为 null</summary>
        public SectionBoard bb { get; set; }
        /// <summary>异形板轮廓，无则为 null</summary>
        public FreeBoard fb { get; set; }
        public IList<PointDef> TopPointDefs { get; set; } = new List<PointDef>();
        public Entity oldParent { get; set; }
        //设计时的位置（由 ParseXML2 / ParseProject 填写）
        public double oldPosX { get; set; }
        public double oldPosY { get; set; }
        public double oldPosZ { get; set; }
        public double oldRotateZ { get; set; }

        /// <summary>
        /// Deep copy. The clone keeps the same parent; its children and models are copied and
        /// re-parented to the clone.
        /// </summary>
        public Part Clone()
        {
            Part p = new Part();
            CopyTo(p);
            // Set here, then overwritten by the caller when this clone is a child in a recursive
            // copy.
            p.parent = parent;
            p.Index = Index;
            p.RoomUID = RoomUID;
            p.classify = classify;
            p.groupRule = groupRule;
            p.leafType = leafType;
            p.openDirection = openDirection;
            p.materialMapVoId = materialMapVoId;
            p.partNumber = partNumber;
            // New dictionary with the same entries; strings are immutable, so the entries need no
            // copy.
            p.vals = new Dictionary<string, string>(vals);
            p.bb = bb == null ? null : bb.Clone();
            p.fb = fb == null ? null : fb.Clone();
            p.TopPointDefs = TopPointDefs.Select(d => d.Clone()).ToList();
            // Not copied: the clone refers to the same oldParent object.
            p.oldParent = oldParent;
            p.oldPosX = oldPosX;
            p.oldPosY = oldPosY;
            p.oldPosZ = oldPosZ;
            p.oldRotateZ = oldRotateZ;
            foreach (Part c in parts)
            {
                // Recursive: c.Clone first sets cc.parent to this original part, so the next line
                // must re-point it at the new copy.
                Part cc = c.Clone();
                cc.parent = p;
                p.parts.Add(cc);
            }
            foreach (Model m in ms)
            {
                // Same re-parenting as for child parts.
                Model mc = m.Clone();
                mc.parent = p;
                p.ms.Add(mc);
            }
            return p;
        }
    }

    /// <summary>
    /// 模型：拉手、水盆、灶具等五金或电器，叶子节点。
    /// </summary>
    public class Model : Entity
    {
        public string materialId { get; set; } = "";
        public double oldPosY { get; set; }

        public Model Clone()
        {
            Model m = new Model();
            CopyTo(m);
            m.parent = parent;
            m.materialId = materialId;
            m.oldPosY = oldPosY;
            return m;
        }
    }

    /// <summary>
    /// 型材截面板（Part.bb）：截面 section 沿 Z（isVerticalDir）或沿 X 拉伸。
    /// </summary>
    public class SectionBoard
    {
        public IList<Point2d> section { get; set; } = new List<Point2d>();
        public bool isMirror { get; set; }
        public bool isVerticalDir { get; set; }
        public bool isResetEdegs { get; set; }
        public string edgesVoId { get; set; } = "";
        public string materialMapVoId { get; set; } = "";

        public SectionBoard Clone()
        {
            // MemberwiseClone copies the bools and strings; the point list would still be shared,
            // so it is rebuilt from cloned points below.
            SectionBoard b = (SectionBoard)MemberwiseClone();
            b.section = section.Select(p => p.Clone()).ToList();
            return b;
        }
    }

    /// <summary>
    /// 异形板（Part.fb）：轮廓点可带圆弧凸度。
    /// </summary>
    public class FreeBoard
    {
        public IList<PointDef> pts { get; set; } = new List<PointDef>();

        public FreeBoard Clone()
        {
            return new FreeBoard { pts = pts.Select(d => d.Clone()).ToList() };
        }
    }
}
