using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// The six parsers on a small document of their kind (tests/evvaRen.Tests/data): each output
    /// holds entities that follow from the document's parts, lines, tables and materials.
    /// </summary>
    public class ParserTests
    {
        static string Doc(string name)
        {
            return File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", name));
        }

        // 输出中名为 tag、属性满足 attrs（"名=值"）的实体
        static XElement Find(XElement cad, string tag, params string[] attrs)
        {
            XElement e = cad.Descendants(tag).FirstOrDefault(x => attrs.All(a =>
                (string)x.Attribute(a.Substring(0, a.IndexOf('='))) == a.Substring(a.IndexOf('=') + 1)));
            Assert.True(e != null, tag + " " + string.Join(" ", attrs));
            return e;
        }

        // 点串 "x,y|x,y|…" 的宽与高
        static double[] Extent(XElement e, string attr)
        {
            double[][] pts = ((string)e.Attribute(attr)).Split('|')
                .Select(p => p.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
            return new[] { System.Math.Round(pts.Max(p => p[0]) - pts.Min(p => p[0]), 3), System.Math.Round(pts.Max(p => p[1]) - pts.Min(p => p[1]), 3) };
        }

        [Fact]
        public void ParseC2DrawsPlanElevationWorktopAndFootLine()
        {
            XElement cad = XElement.Parse(new Cabinet2.ParseC2().ParseToCAD(Doc("cupboard.xml"), "", "", "8310,5700|8310,716"));
            // Plan: the corner unit (rotateZ 90 at y -1400) is the lowest, so it lands on the
            // sheet origin (1000,800), turned 90, with its side board 18 x 560.
            XElement corner = Find(cad, "Block", "Name=转角地柜", "Rotate=90", "MovePoint=1000,800,0");
            Find(corner, "Polyline", "Name=左侧板", "Point=0,-560|18,-560|18,0|0,0");
            // Its neighbour sits 1400 further on; its right side board at local x 782.
            Find(Find(cad, "Block", "Name=地柜", "MovePoint=1000,2200,0"), "Polyline", "Name=右侧板", "MovePoint=782,0,0");
            // Elevation A: foot 100, carcass 720, floor to worktop top 820 + 40.
            Find(cad, "TextC", "Content=A向立面图");
            Find(cad, "Dim", "Content=100");
            Find(cad, "Dim", "Content=720");
            Find(cad, "Dim", "Content=860");
            // Worktop 800 x 600; in elevation the foot line's section (18 x 100) runs along 800.
            Assert.Equal(new[] { 800.0, 600 }, Extent(Find(cad, "Polyline", "Name=台面"), "Point"));
            Find(cad, "Dim", "Content=600");
            Find(cad, "Hatch", "Name=脚线", "Section=0,0|800,0|800,100|0,100");
            // Foot line sheet: the 800 run, 18 thick in plan, and its section drawn ×10.
            Find(cad, "TextC", "Content=脚线布置面图");
            Assert.Equal(new[] { 800.0, 18 }, Extent(Find(cad, "Polyline", "Name=脚线", "Type=FootLine"), "Point"));
            Assert.Equal(new[] { 180.0, 1000 }, Extent(Find(cad, "Hatch", "Name=脚线", "MovePoint=0,0,0"), "Section"));
            // A unit at 0 in the lower half of the plan, with none at 0 above it, is still drawn.
            XElement doc = XElement.Parse(Doc("cupboard.xml"));
            doc.Descendants("Part").First(p => (string)p.Attribute("name") == "地柜").SetAttributeValue("posY", "-1400");
            Find(XElement.Parse(new Cabinet2.ParseC2().ParseToCAD(doc.ToString(), "", "", "8310,5700|8310,716")), "Block", "Name=地柜");
        }

        [Fact]
        public void ParseS2V2DrawsCabinetElevationAndDoorSwing()
        {
            XElement cad = XElement.Parse(new SystemCabinet2.ParseS2V2().ParseToCAD(Doc("systemcabinet.xml"), "", "", "7298,5139|988,4901"));
            // The door board 1000 x 2000 in front view; the cabinet is 2000 high and 1000 wide.
            Find(cad, "Polyline", "Name=平板门", "Type=door_board", "Point=0,0,0|1000,0,0|1000,2000,0|0,2000,0");
            Find(cad, "TextC", "Content=柜体立面图");
            Find(cad, "Dim", "Content=2000");
            Find(cad, "Dim", "Content=1000");
            // The top line (section 20 x 60) sits on the cabinet top: 60 high across its 1000.
            Find(cad, "Hatch", "Name=顶线", "Section=0,0|1000,0|1000,60|0,60");
            Find(cad, "Dim", "Content=60");
            // Single leaf opening from left to right (6): the swing lines meet mid-height on the right edge.
            XElement leaf = cad.Descendants("Block").Single(b => (string)b.Attribute("Name") == "门扇" && b.Elements("DashedLine").Any());
            Assert.Equal(new[] { "0,2000,0>1000,1000,0", "0,0,0>1000,1000,0" },
                leaf.Elements("DashedLine").Select(d => (string)d.Attribute("StartPoint") + ">" + (string)d.Attribute("EndPoint")));
            // A tatami part with a drawing of its own is inserted in plan at width x depth.
            XElement doc = XElement.Parse(Doc("systemcabinet.xml"));
            doc.Element("Parts").Add(XElement.Parse("<Part type=\"tatami\" name=\"地台\" RoomUID=\"R1\" posX=\"1500\" posY=\"-1000\" width=\"1200\" depth=\"800\" height=\"400\" />"));
            Comm.GenParam.DwgFileList["地台-v"] = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "systemcabinet.xml");
            try
            {
                cad = XElement.Parse(new SystemCabinet2.ParseS2V2().ParseToCAD(doc.ToString(), "", "", "7298,5139|988,4901"));
                Find(cad, "File", "Block=地台-v", "Width=1200", "Depth=800");
            }
            finally
            {
                Comm.GenParam.DwgFileList.Remove("地台-v");
            }
        }

        [Fact]
        public void ParseS2DrawsPlanBoardsShelfGapsAndMaterialList()
        {
            XElement cad = XElement.Parse(new SystemCabinet2.ParseS2().ParseToCAD(Doc("systemcabinet.xml"), "", "", "7298,5139|988,4901"));
            XElement plan = Find(cad, "Block", "Name=书柜", "Layer=LV-2D");
            Find(plan, "Polyline", "Name=右侧板", "MovePoint=982,0,0", "Point=0,-400|18,-400|18,0|0,0");
            Find(plan, "Polyline", "Name=层板", "Point=0,-380|964,-380|964,0|0,0");
            // Front view: the shelf at 1000 splits the inside (18..1982) into 982 and 964.
            Find(cad, "Dim", "Content=982");
            Find(cad, "Dim", "Content=964");
            // Material list: the door board and the top line with their materials' names.
            Find(cad, "Text", "Content=门板 平板门 象牙白");
            Find(cad, "Text", "Content=线型 顶线 胡桃木");
            // In 3D a model is turned and moved as a part is: by the id taken before its solid.
            XElement doc = XElement.Parse(Doc("systemcabinet.xml"));
            doc.Descendants("Part").First().Add(XElement.Parse("<Model name=\"拉手\" posX=\"500\" width=\"100\" depth=\"20\" height=\"30\" />"));
            XElement knob = Find(XElement.Parse(new SystemCabinet2.ParseS2().ParseToCAD(doc.ToString(), "", "", "7298,5139|988,4901")), "Solid", "Name=拉手");
            Assert.Equal((int)knob.Attribute("Id") - 1, (int)knob.Element("Rotate").Attribute("ObjectId"));
        }

        [Fact]
        public void ParseW2V2DrawsUnitsSlidingDoorAndMaterialList()
        {
            XElement cad = XElement.Parse(new Wardrobe2V2.ParseW2V2().ParseToCAD(Doc("wardrobe.xml"), "", "", "7298,5139|988,4901"));
            // Plan: the second unit at frame x 1000, its right side board at 982 in it.
            XElement unit = Find(cad, "Block", "Name=层板柜", "MovePoint=1000,0,0");
            Find(Find(unit, "Block", "Name=右侧板", "MovePoint=982,0,0"), "Polyline", "Point=0,-520,0|18,-520,0|18,0,0|0,0,0");
            // Structure view: the shelf at 1200 splits 18..2382 into 1182 and 1164.
            Find(cad, "Dim", "Content=1182");
            Find(cad, "Dim", "Content=1164");
            // Sliding door: leaves side by side, the core's material named at its centre, the note lists rail and materials.
            double x1 = double.Parse(((string)Find(cad, "Block", "Name=左门扇", "Layer=LV-2D").Attribute("MovePoint")).Split(',')[0]);
            double x2 = double.Parse(((string)Find(cad, "Block", "Name=右门扇", "Layer=LV-2D").Attribute("MovePoint")).Split(',')[0]);
            Assert.Equal(1000, x2 - x1);
            Find(cad, "TextC", "Content=茶镜", "MovePoint=500,1170,0");
            Find(cad, "Text", "Content=上下导轨长度：2000，竖框：，中横条：");
            Find(cad, "Text", "Content=上横框：橡木，下横框：，门芯材料：茶镜");
            Find(cad, "Text", "Content=线型 顶线 橡木");
            // In 3D a model is turned and moved as a part is: by the id taken before its solid.
            XElement doc = XElement.Parse(Doc("wardrobe.xml"));
            doc.Descendants("Part").First(p => (string)p.Attribute("name") == "层板柜").Add(XElement.Parse("<Model name=\"拉手\" posX=\"500\" width=\"100\" depth=\"20\" height=\"30\" />"));
            XElement knob = Find(XElement.Parse(new Wardrobe2V2.ParseW2V2().ParseToCAD(doc.ToString(), "", "", "7298,5139|988,4901")), "Solid", "Name=拉手");
            Assert.Equal((int)knob.Attribute("Id") - 1, (int)knob.Element("Rotate").Attribute("ObjectId"));
        }

        [Fact]
        public void ParseC1DrawsCabinetCadInfoInTheGivenFrame()
        {
            XElement cad = XElement.Parse(new Cabinet1.ParseC1().ParseToCAD(Doc("cabinetcadinfo.xml"), "8310,5700|8310,716"));
            Find(cad, "FileEx", "Block=Framer_2D_C", "Width=8310", "Depth=5700");
            // A unit at 1500 above the floor is a wall cabinet.
            Find(cad, "Text", "Content=吊柜平面图");
            Find(cad, "Dim", "Content=700");
            // Opening to the left (4): the swing lines meet mid-height on the left edge.
            XElement door = Find(cad, "Block", "Name=平开门", "MovePoint=0,0,0");
            Assert.Equal(new[] { "0,350,0>600,700,0", "0,350,0>600,0,0" },
                door.Elements("DashedLine").Select(d => (string)d.Attribute("StartPoint") + ">" + (string)d.Attribute("EndPoint")));
        }

        [Fact]
        public void ParseW1DrawsWardrobeGroupTurnedStraight()
        {
            XElement cad = XElement.Parse(new Wardrobe1.ParseW1().ParseToCAD(Doc("wardrobegroup.xml")));
            // The frame stands at 90 degrees; the plan draws it straight.
            Find(cad, "Block", "Name=平开衣柜", "Rotate=0", "MovePoint=1500,2100,0");
            Find(cad, "Block", "Name=层板", "MovePoint=18,1600,0");
            Find(cad, "Dim", "Content=864");
            XElement leaf = Find(cad, "Block", "Name=门扇", "Type=swingDoorLeafEntity");
            Assert.Equal(new[] { "0,2200,0>900,1100,0", "0,0,0>900,1100,0" },
                leaf.Elements("DashedLine").Select(d => (string)d.Attribute("StartPoint") + ">" + (string)d.Attribute("EndPoint")));
            Find(cad, "Text", "Content=门板 门板 ");
        }
    }
}
