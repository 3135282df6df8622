/*
 * Holds drawing display settings (font sizes and colour, hatch style names, dashed line style and
 * scale, remark position, visibility flags and door depth) and maps them to and from attributes on
 * child elements of an XML element. ReadXML(XElement) reads the Font, Style, Dashed, Remark,
 * Visible and Size children and converts the attribute text to int or bool. The parameterless
 * ReadXML loads path.config from Comm.genfunc.path and passes its ParamSet element to the first
 * overload. WriteXML sets the same attributes from an instance, so both sides use matching element
 * and attribute names, and renaming one means changing both.
 */
using System.Xml.Linq;

namespace TorlaVel
{
    public class CWParam
    {
        public int NoFontSize { get; set; }//等号字体大小
        public string NoFontColor { get; set; }// 等号字体色彩
        public int GroupFontSize { get; set; }// 组字体大小
        public int UnitFontSize { get; set; }// 单元字体大小

        public string TopStyle { get; set; }		//顶填充样式
        public string LightStyle { get; set; }		//采光带
        public string FootStyle { get; set; }		//地面
        public string WallStyle { get; set; }		//墙体样式
        public string TableStyle { get; set; }		//台面样式

        public string DashedStyle { get; set; }		//虚线样式名
        public int DashedScale { get; set; }		//虚线比例

        public int RemarkPos { get; set; }	//注释位置
       
        public bool OnlyVisFrame { get; set; }	//只显示外框
        public bool Gas_Turbine { get; set; }	//单独显示门宽
        public bool Wash_BasinName { get; set; }	//洗面器显示房间名
        public bool MinDoorDepth { get; set; }	//门口缩进
        /// <summary>
        /// Read from the Size element, not Visible, even though it pairs with MinDoorDepth.
        /// </summary>
        public int DoorDepth { get; set; }	//门缩进量

        public static CWParam ReadXML(XElement xe)
        {
            CWParam param = new CWParam();
            // Passed by reference to every helper call and never read afterwards in this method,
            // so its value does not change the result.
            bool b = false;
            XElement f = Comm.genfunc.GetNodeFromStr(xe, "Font", ref b);
            // Each read passes a fallback string, here "30", which is converted like a stored
            // value.
            param.NoFontSize = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(f, "NoFontSize", "30", ref b));
            // Kept as the raw comma-separated text such as "0,0,255" and not parsed here.
            param.NoFontColor = Comm.genfunc.GetNodeAttributeValue(f, "NoFontColor", "0,0,255", ref b);
            param.GroupFontSize = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(f, "GroupFontSize", "200", ref b));
            param.UnitFontSize = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(f, "UnitFontSize", "120", ref b));

            XElement s = Comm.genfunc.GetNodeFromStr(xe, "Style", ref b);
            // All five hatch style names share the same fallback, "ANSI31".
            param.TopStyle = Comm.genfunc.GetNodeAttributeValue(s, "TopStyle", "ANSI31", ref b);
            param.LightStyle = Comm.genfunc.GetNodeAttributeValue(s, "LightStyle", "ANSI31", ref b);
            param.FootStyle = Comm.genfunc.GetNodeAttributeValue(s, "FootStyle", "ANSI31", ref b);
            param.WallStyle = Comm.genfunc.GetNodeAttributeValue(s, "WallStyle", "ANSI31", ref b);
            param.TableStyle = Comm.genfunc.GetNodeAttributeValue(s, "TableStyle", "ANSI31", ref b);

            XElement d = Comm.genfunc.GetNodeFromStr(xe, "Dashed", ref b);
            param.DashedStyle = Comm.genfunc.GetNodeAttributeValue(d, "DashedStyle", "ACAD_ISO03W100", ref b);
            param.DashedScale = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(d, "DashedScale", "50", ref b));

            XElement r = Comm.genfunc.GetNodeFromStr(xe, "Remark", ref b);
            param.RemarkPos = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(r, "RemarkPos", "0", ref b));

            XElement v = Comm.genfunc.GetNodeFromStr(xe, "Visible", ref b);
            param.OnlyVisFrame = Comm.genfunc.ToBoolean(Comm.genfunc.GetNodeAttributeValue(v, "OnlyVisFrame", "false", ref b));
            // The only visibility flag whose fallback is "true"; the other three fall back to
            // "false".
            param.Gas_Turbine = Comm.genfunc.ToBoolean(Comm.genfunc.GetNodeAttributeValue(v, "Gas_Turbine", "true", ref b));
            param.Wash_BasinName = Comm.genfunc.ToBoolean(Comm.genfunc.GetNodeAttributeValue(v, "Wash_BasinName", "false", ref b));
            param.MinDoorDepth = Comm.genfunc.ToBoolean(Comm.genfunc.GetNodeAttributeValue(v, "MinDoorDepth", "false", ref b));
            XElement si = Comm.genfunc.GetNodeFromStr(xe, "Size", ref b);
            param.DoorDepth = Comm.genfunc.ToInt32(Comm.genfunc.GetNodeAttributeValue(si, "DoorDepth", "0", ref b));

            return param;
        }
        /// <summary>
        /// Returns null when path.config is missing, so callers must check for null before using
        /// the result.
        /// </summary>
        public static CWParam ReadXML()
        {
            string file = Comm.genfunc.path + "path.config";
            if (!System.IO.File.Exists(file))
            {
                return null;
            }
            XElement xec = Comm.genfunc.LoadXmlFile(file);
            bool b = false;
            // The field reads run against the ParamSet element of the loaded document, not against
            // its root.
            return ReadXML(Comm.genfunc.GetNodeFromStr(xec, "ParamSet", ref b));
        }
        /// <summary>
        /// Changes the given element in place and returns nothing; this method does not save the
        /// document to disk.
        /// </summary>
        public static void WriteXML(XElement xe, CWParam p)
        {
            bool b = false;
            XElement f = Comm.genfunc.GetNodeFromStr(xe, "Font", ref b);
            // SetAttributeValue formats ints and bools as XML text, so a bool is written as "true"
            // or "false", the same form as the fallbacks in ReadXML.
            f.SetAttributeValue("NoFontSize", p.NoFontSize);
            // A null NoFontColor makes SetAttributeValue remove the attribute, so the next read
            // falls back to "0,0,255".
            f.SetAttributeValue("NoFontColor", p.NoFontColor);
            f.SetAttributeValue("GroupFontSize", p.GroupFontSize);
            f.SetAttributeValue("UnitFontSize", p.UnitFontSize);

            XElement s = Comm.genfunc.GetNodeFromStr(xe, "Style", ref b);
            s.SetAttributeValue("TopStyle", p.TopStyle);
            s.SetAttributeValue("LightStyle", p.LightStyle);
            s.SetAttributeValue("FootStyle", p.FootStyle);
            s.SetAttributeValue("WallStyle", p.WallStyle);
            s.SetAttributeValue("TableStyle", p.TableStyle);

            XElement d = Comm.genfunc.GetNodeFromStr(xe, "Dashed", ref b);
            d.SetAttributeValue("DashedStyle", p.DashedStyle);
            d.SetAttributeValue("DashedScale", p.DashedScale);

            XElement r = Comm.genfunc.GetNodeFromStr(xe, "Remark", ref b);
            r.SetAttributeValue("RemarkPos", p.RemarkPos);

            XElement v = Comm.genfunc.GetNodeFromStr(xe, "Visible", ref b);
            v.SetAttributeValue("OnlyVisFrame", p.OnlyVisFrame);
            v.SetAttributeValue("Gas_Turbine", p.Gas_Turbine);
            v.SetAttributeValue("Wash_BasinName", p.Wash_BasinName);
            v.SetAttributeValue("MinDoorDepth", p.MinDoorDepth);

            // Written to the Size element to match where ReadXML looks for DoorDepth.
            XElement si = Comm.genfunc.GetNodeFromStr(xe, "Size", ref b);
            si.SetAttributeValue("DoorDepth", p.DoorDepth);
        }
    }
}
