/*
 * Fills a ProjectV2 from an XML element by reading four lists of direct children in turn: rooms,
 * top-level parts, lines and tables. Parts are read recursively; each child gets its parent
 * reference and keeps local coordinates. Every attribute goes through Str, Num, Bool or Pts, which
 * turn a missing or unreadable value into an empty string, 0, false or an empty list instead of
 * throwing, so a sparse document still loads. Parse appends to the project's lists and does not
 * clear them first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using CommModel;

namespace PlaneComm
{
    /// <summary>
    /// 读取设计文档到 ProjectV2。The content is read whatever the root's name: Rooms/Room,
    /// Parts/Part (nested Part and Model children, positions local to the parent), Lines/Line and
    /// Tables/Table. Attribute names are the model's field names; lengths in mm, angles in degrees,
    /// numbers in the invariant culture; point lists are "x,y|x,y|…".
    /// </summary>
    public class ParseXML2
    {
        public void Parse(XElement xe, ProjectV2 prj)
        {
            // Only direct children of xe are searched, so a Rooms element nested deeper is not
            // read.
            foreach (XElement e in xe.Elements("Rooms").Elements("Room"))
            {
                prj.rooms.Add(new Room { uid = Str(e, "uid"), InnerPointsList = Pts(e, "InnerPointsList") });
            }
            foreach (XElement e in xe.Elements("Parts").Elements("Part"))
            {
                // Top-level parts get a null parent.
                prj.parts.Add(ReadPart(e, null));
            }
            foreach (XElement e in xe.Elements("Lines").Elements("Line"))
            {
                LineData l = new LineData
                {
                    type = Str(e, "type"),
                    oldType = Str(e, "oldType"),
                    name = Str(e, "name"),
                    materialId = Str(e, "materialId"),
                    sectionId = Str(e, "sectionId"),
                    RoomUID = Str(e, "RoomUID"),
                    pathZ = Num(e, "pathZ"),
                    profile = Pts(e, "profile"),
                    section = Pts(e, "section")
                };
                // A line may hold several Path children; each becomes one entry, in document
                // order.
                l.paths = ReadPaths(e, "Path");
                prj.lines.Add(l);
            }
            foreach (XElement e in xe.Elements("Tables").Elements("Table"))
            {
                prj.tables.Add(new Table
                {
                    RoomUID = Str(e, "RoomUID"),
                    groundHeightValue = Num(e, "groundHeightValue"),
                    tableThicknessValue = Num(e, "tableThicknessValue"),
                    profile = Pts(e, "profile"),
                    frontProfile = Pts(e, "frontProfile"),
                    backProfile = Pts(e, "backProfile"),
                    holes = ReadPaths(e, "Hole"),
                    FrontPaths = ReadPaths(e, "FrontPath"),
                    BackPaths = ReadPaths(e, "BackPath")
                });
            }
        }

        Part ReadPart(XElement e, Part parent)
        {
            Part p = new Part();
            ReadEntity(e, p, parent);
            p.RoomUID = Str(e, "RoomUID");
            p.groupRule = Str(e, "groupRule");
            p.materialMapVoId = Str(e, "materialMapVoId");
            p.partNumber = Str(e, "partNumber");
            // Read as a double and then cast, so 2.7 becomes 2 and a missing value becomes 0.
            p.leafType = (int)Num(e, "leafType");
            p.openDirection = (int)Num(e, "openDirection");
            // Copies the document placement before any later conversion changes posX..rotateZ, so
            // the design-time position is kept.
            p.oldPosX = p.posX;
            p.oldPosY = p.posY;
            p.oldPosZ = p.posZ;
            p.oldRotateZ = p.rotateZ;
            foreach (XElement v in e.Elements("Vals").Elements("Val"))
            {
                // A repeated key overwrites the earlier value.
                p.vals[Str(v, "key")] = Str(v, "value");
            }
            XElement s = e.Element("Section");
            if (s != null)
            {
                p.bb = new SectionBoard
                {
                    section = Pts(s, "section"),
                    isMirror = Bool(s, "isMirror"),
                    isVerticalDir = Bool(s, "isVerticalDir"),
                    isResetEdegs = Bool(s, "isResetEdegs"),
                    edgesVoId = Str(s, "edgesVoId"),
                    materialMapVoId = Str(s, "materialMapVoId")
                };
            }
            XElement f = e.Element("FreeBoard");
            if (f != null)
            {
                p.fb = new FreeBoard { pts = Defs(f) };
            }
            XElement t = e.Element("TopPointDefs");
            if (t != null)
            {
                // Replaced only when the element is present, so other parts keep the empty list
                // they start with.
                p.TopPointDefs = Defs(t);
            }
            // All child elements are scanned and only Part and Model are taken; Vals, Section and
            // the other elements were read above. Parts and models keep their document order.
            foreach (XElement c in e.Elements())
            {
                if (c.Name.LocalName == "Part")
                {
                    // The recursion passes p as the parent, so the nesting depth follows the XML.
                    p.parts.Add(ReadPart(c, p));
                }
                else if (c.Name.LocalName == "Model")
                {
                    Model m = new Model();
                    ReadEntity(c, m, p);
                    m.materialId = Str(c, "materialId");
                    // Models record only their original Y.
                    m.oldPosY = m.posY;
                    p.ms.Add(m);
                }
            }
            return p;
        }

        static void ReadEntity(XElement e, Entity en, Part parent)
        {
            // Shared by parts and models; type is kept as the raw string.
            en.parent = parent;
            en.name = Str(e, "name");
            en.type = Str(e, "type");
            en.posX = Num(e, "posX");
            en.posY = Num(e, "posY");
            en.posZ = Num(e, "posZ");
            en.rotateX = Num(e, "rotateX");
            en.rotateY = Num(e, "rotateY");
            en.rotateZ = Num(e, "rotateZ");
            en.width = Num(e, "width");
            en.depth = Num(e, "depth");
            en.height = Num(e, "height");
        }

        static List<Path> ReadPaths(XElement e, string name)
        {
            List<Path> list = new List<Path>();
            foreach (XElement x in e.Elements(name))
            {
                // isClose is false unless the attribute reads 1 or true.
                list.Add(new Path { pts = Pts(x, "pts"), isClose = Bool(x, "isClose") });
            }
            return list;
        }

        static IList<PointDef> Defs(XElement e)
        {
            IList<PointDef> list = new List<PointDef>();
            foreach (XElement x in e.Elements("PointDef"))
            {
                // bulge is 0 when the attribute is absent.
                list.Add(new PointDef { x = Num(x, "x"), y = Num(x, "y"), bulge = Num(x, "bulge") });
            }
            return list;
        }

        static string Str(XElement e, string name)
        {
            // The explicit string cast of a missing attribute yields null, which becomes an empty
            // string.
            return (string)e.Attribute(name) ?? "";
        }

        static double Num(XElement e, string name)
        {
            double d;
            // Invariant culture makes '.' the decimal mark, so "1,5" fails and gives 0, while
            // exponent forms such as "1e3" are accepted.
            return double.TryParse(Str(e, name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static bool Bool(XElement e, string name)
        {
            string s = Str(e, name).Trim();
            // Trimmed, and true is matched case-insensitively: " TRUE " gives true, while "yes" or
            // "0" gives false.
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        // "x,y|x,y|…"
        static IList<Point2d> Pts(XElement e, string name)
        {
            IList<Point2d> list = new List<Point2d>();
            // Empty pieces from doubled or trailing bars are dropped.
            foreach (string item in Str(e, name).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = item.Split(',');
                double x, y;
                // Example: "0,0|100,abc|200,50,7" gives (0,0) and (200,50); a piece that fails to
                // parse is skipped, and values past the second are ignored.
                if (xy.Length >= 2
                    && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    list.Add(new Point2d(x, y));
                }
            }
            return list;
        }
    }
}
