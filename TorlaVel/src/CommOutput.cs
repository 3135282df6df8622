/*
 * Builds an XML description of drawing content. Each Add* method creates one element named after
 * the item kind, copies its arguments into attributes, stamps it with the next value of the shared
 * static counter m_Id, appends it to the given parent and returns it. Point and point-list
 * parameters are plain strings that callers build with the To*Str helpers at the end: "x,y" or
 * "x,y,z" per point, with points joined by '|'. ParsePoint reads the 2D form back. AddRec is the
 * one builder that computes geometry, and it reduces to AddPolyline. Rotate, Move and Mirror emit
 * operation elements that name a target by an integer and take no Id of their own.
 */
using System;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

using System.Drawing;
using System.Drawing.Imaging;
using Comm;
using CommModel;

/// <summary>
///  TORSAVIO 数据 接口 输出类 2021.6.19
/// </summary>

namespace TorlaVel
{
    /// <summary>
    /// Static builders emit one XML child per drawing item under a caller-supplied root. Numbers
    /// are written by XElement's invariant-culture formatting, and point strings by the To*Str
    /// helpers below, also in the invariant culture.
    /// </summary>
    public class CommOutput
    {
        /// <summary>
        /// Running Id shared by every builder that stamps one, AddStartPoint3D included. Each call
        /// adds one and then writes the new value, so starting from 0 the first element gets Id 1,
        /// the next 2, and so on. Rotate, Move and Mirror leave it untouched. It is public and
        /// static, and nothing in this class sets it back, so numbering carries on across every
        /// document built in the process unless a caller resets it.
        /// </summary>
        public static int m_Id = 0;

        #region 2D + 3D

        /// <summary>
        /// Emits a File element: a reference to an external file placed at InsertPoint, with its
        /// box sizes, layer and three rotation angles. Numbers are written as given, with no check
        /// that sizes are positive or that angles lie in any range. A null string argument makes
        /// SetAttributeValue leave that attribute out rather than write an empty one.
        /// </summary>
        public static XElement AddFile(XElement xe_out, //输出数据根点
                                  String FileName, // 文件全名
                                  String InsertPoint, // 插入点
                                  String Block, //块名
                                  String Name, //构件名称
                                  String Type, //构件类型
                                  double Width, //宽
                                  double Depth, //深
                                  double Height, //高
                                  String Layer = "LV-2D", // 图层
                                  int Index = 0, // 无用
                                  double RotateX = 0, //旋转
                                  double RotateY = 0, //绕Y轴旋转角度
                                  double RotateZ = 0  //绕Z轴旋转角度
        )
        {
            XElement efile = new XElement("File");
            efile.SetAttributeValue("FileName", FileName);
            efile.SetAttributeValue("InsertPoint", InsertPoint);
            efile.SetAttributeValue("Block", Block);
            efile.SetAttributeValue("Name", Name);
            efile.SetAttributeValue("Type", Type);
            efile.SetAttributeValue("Width", Width);
            efile.SetAttributeValue("Depth", Depth);
            efile.SetAttributeValue("Height", Height);
            efile.SetAttributeValue("Layer", Layer);
            // Index is always written, as 0 when the caller passes nothing, so readers of the
            // output still find the attribute.
            efile.SetAttributeValue("Index", Index); //不要 
            efile.SetAttributeValue("RotateX", RotateX);
            efile.SetAttributeValue("RotateY", RotateY);
            efile.SetAttributeValue("RotateZ", RotateZ);

            // The Id is set after the other attributes but before the element is attached, so the
            // returned element already carries it.
            m_Id += 1;
            efile.SetAttributeValue("Id", m_Id);

            // The element is attached here, so the caller must not add it again. Adding the
            // returned element to another parent would make XLinq copy it, because it already has
            // a parent.
            xe_out.Add(efile);
            return efile;
        }
        /// <summary>
        /// Same attributes as AddFile plus Scale, under the element name FileEx. Scale is a
        /// required int with no range check. It comes before Layer, so every optional argument
        /// after it keeps its default unless passed by name.
        /// </summary>
        public static XElement AddFileEx(XElement xe_out, //输出数据根点
            String FileName, // 块文件全名
            String InsertPoint, // 插入点
            String Block, //块名
            String Name, //构件名称
            String Type, //构件类型
            double Width, //宽
            double Depth, //深
            double Height, //高
            int Scale, // 块比例 2,20,200 默认20
            String Layer = "LV-2D", // 图层
            int Index = 0, // 无用
            double RotateX = 0, //旋转
            double RotateY = 0, //绕Y轴旋转角度
            double RotateZ = 0  //绕Z轴旋转角度
        )
        {
            XElement ebbb = new XElement("FileEx");
            ebbb.SetAttributeValue("FileName", FileName);
            ebbb.SetAttributeValue("InsertPoint", InsertPoint);
            ebbb.SetAttributeValue("Block", Block);
            ebbb.SetAttributeValue("Name", Name);
            ebbb.SetAttributeValue("Type", Type);
            ebbb.SetAttributeValue("Width", Width);
            ebbb.SetAttributeValue("Depth", Depth);
            ebbb.SetAttributeValue("Height", Height);
            ebbb.SetAttributeValue("Scale", Scale); // 100
            ebbb.SetAttributeValue("Layer", Layer);
            ebbb.SetAttributeValue("Index", Index); //不要 
            ebbb.SetAttributeValue("RotateX", RotateX);
            ebbb.SetAttributeValue("RotateY", RotateY);
            ebbb.SetAttributeValue("RotateZ", RotateZ);

            m_Id += 1;
            ebbb.SetAttributeValue("Id", m_Id);

            xe_out.Add(ebbb);
            return ebbb;
        }

        #endregion

        #region 2D

        //=============2D=============================
        //填充
        public static XElement AddHatch(XElement xe_out, //输出数据根点
                                string Section, //点集 2维
                                string Style, // 填充样式
                                double Scale, // 填充比例
                                double Rotate, // 填充角度
                                string MovePoint, //要修改的点集 2维
                                string Name,
                                string Type,
                                string Color,
                                string Layer = "LV-2D")
        {
            // Section is a 2D point-list string such as ToPoint2dListStr produces. It is copied
            // unchanged, so an empty string yields an empty attribute rather than an error. The
            // Scale and Rotate numbers are stored for the reader and are not applied to the points
            // here.
            XElement exml = new XElement("Hatch");
            exml.SetAttributeValue("Section", Section);
            exml.SetAttributeValue("Scale", Scale);
            exml.SetAttributeValue("Style", Style);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }


        // 插入块 角度 单方体
        public static XElement AddBlock(XElement xe_out, //输出数据根点
        string Name,
        string Type,
        double Rotate, // 插入块角度 
        string MovePoint, //要修改的点集 
        string Layer = "LV-2D")
        {
            // The element has no position of its own. Apart from Rotate, the only geometry it
            // carries is whatever MovePoint holds.
            XElement exml = new XElement("Block");
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);
            xe_out.Add(exml);
            return exml;
        }

        //简单文本
        public static XElement AddText(XElement xe_out, //输出数据根点
                                          string Content, // 文本数据 
                                          string Point, // 位置 点来定义 x,y  2d  3d x,y,z
                                          string Style, // 文本样式
                                          double Height, // 文本高度
                                          double Rotate, // 文本样式 角度
                                          string MovePoint, // 要修改的数据
                                          string Name,
                                          string Type,
                                          string Color = "153,114,76",
                                          string Layer = "LV-2D")
        {
            // Point may be a 2D or a 3D string and is not checked. Height and Rotate are stored as
            // given, so zero or negative text heights are written unchanged.
            XElement exml = new XElement("Text");

            exml.SetAttributeValue("Content", Content);
            exml.SetAttributeValue("Point", Point);
            exml.SetAttributeValue("Height", Height);
            exml.SetAttributeValue("Style", Style);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);

            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        // 文本
        public static XElement AddTextC(XElement xe_out, //输出数据根点
                                          string Content, // 文本数据 
                                          string Point, // 位置 点来定义 x,y  2d  3d x,y,z
                                          string Style, // 文本样式
                                          double Height, // 文本高度
                                          double Rotate, // 文本样式 角度
                                          string MovePoint, // 要修改的数据
                                          string Name,
                                          string Type,
                                          string Color,
                                          string Layer = "LV-2D")
        {
            // Has exactly the same attributes as AddText, and readers can tell the two apart only
            // by the element name TextC. Here Color has no default and must be passed.
            XElement exml = new XElement("TextC");

            exml.SetAttributeValue("Content", Content);
            exml.SetAttributeValue("Point", Point);
            exml.SetAttributeValue("Height", Height);
            exml.SetAttributeValue("Style", Style);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);

            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        // 标注
        public static XElement AddDim(XElement xe_out, //输出数据根点
                                       string Content, // 文本数据  文本样式 <> 表示引用高度值 不为空的话，在<>处填充
                                       string FirstPoint, // 第一个标注点
                                       string SecondPoint, // 第二个标注点
                                       string DimPoint, //标注线位置
                                       string Style, // 填充样式
                                       double Rotate, // 旋转角度 + - 
                                       string MovePoint, //要修改的点集
                                       string Name,
                                       string Type,
                                       string Color,
                                       string Layer = "LV-2D")
        {
            // Content is copied verbatim, including any "<>" marker; no substitution happens here.
            // The three point strings are written independently, with no check that they differ or
            // are collinear.
            XElement exml = new XElement("Dim");

            exml.SetAttributeValue("Content", Content);
            exml.SetAttributeValue("FirstPoint", FirstPoint);
            exml.SetAttributeValue("SecondPoint", SecondPoint);
            exml.SetAttributeValue("DimPoint", DimPoint);
            exml.SetAttributeValue("Style", Style);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);

            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        // 半径标注
        public static XElement AddRadialDim(XElement xe_out, //输出数据根点
                                       string Content, // 文本数据  文本样式 <> 表示引用高度值 不为空的话，在<>处填充
                                       string Center, // 圆心          
                                       string ChordPoint, // 标注线接触圆弧点
                                       double LeaderLength, // 长度
                                       string Style, // 填充样式
                                       double Rotate, // 旋转角度 + - 
                                       string MovePoint, //要修改的点集
                                       string Name,
                                       string Type,
                                       string Color,
                                       string Layer = "LV-2D")
        {
            // LeaderLength is a plain number, while Center and ChordPoint are strings. Nothing
            // here checks that ChordPoint lies any particular distance from Center.
            XElement exml = new XElement("RadialDim");

            exml.SetAttributeValue("Content", Content);
            exml.SetAttributeValue("Center", Center);
            exml.SetAttributeValue("ChordPoint", ChordPoint);
            exml.SetAttributeValue("LeaderLength", LeaderLength);
            exml.SetAttributeValue("Style", Style);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);

            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        // 线  
        public static XElement AddLine(XElement xe_out, //输出数据根点
                                         string StartPoint, // 起始点
                                         string EndPoint, // 终止点                        
                                         double Rotate,  // 角度
                                         string MovePoint, //要修改的数据
                                         string Name,
                                         string Type,
                                         string Color,
                                         string Layer = "LV-2D")
        {
            // Rotate is stored beside the two endpoints and not applied to them, so the endpoint
            // strings stay as the caller computed them.
            XElement exml = new XElement("Line");

            exml.SetAttributeValue("StartPoint", StartPoint);
            exml.SetAttributeValue("EndPoint", EndPoint);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        //虚线
        public static XElement AddDashedLine(XElement xe_out, //输出数据根点
            string StartPoint, // 起始点
            string EndPoint, // 终止点   
            string LineStyle, // 虚线样式
            double LineScale, //虚线比例
            double Rotate,  // 角度
            string MovePoint, //要修改的数据
            string Name,
            string Type,
            string Color = "91,91,91",
            string Layer = "LV-2D")
        {
            // Writes the Line attributes plus LineStyle and LineScale, which are appended after
            // MovePoint. When Color is omitted, a fixed default string is written.
            XElement exml = new XElement("DashedLine");

            exml.SetAttributeValue("StartPoint", StartPoint);
            exml.SetAttributeValue("EndPoint", EndPoint);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            exml.SetAttributeValue("LineStyle", LineStyle);
            exml.SetAttributeValue("LineScale", LineScale);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        // 线 
        public static XElement AddPolyline(XElement xe_out, //输出数据根点
                                 string Point, // 线数据 
                                 bool Close, // 是否闭合
                                 bool Dashed, // 是否虚线
                                 string LineStyle, // 虚线样式
                                 double Rotate,  // 角度
                                 string MovePoint, //要修改的数据
                                 string Name,
                                 string Type,
                                 String Color,
                                 string Layer = "LV-2D",
                                 double Scale = 50.0)
        {
            // Close and Dashed are bools, which XElement writes as lowercase "true" or "false".
            // Scale defaults to 50.0 and is the only optional parameter after Layer, so callers
            // that omit it, AddRec included, always get 50.
            XElement exml = new XElement("Polyline");

            exml.SetAttributeValue("Point", Point);
            exml.SetAttributeValue("Close", Close);
            exml.SetAttributeValue("Dashed", Dashed);
            exml.SetAttributeValue("LineStyle", LineStyle);
            exml.SetAttributeValue("Scale", Scale);
            exml.SetAttributeValue("Rotate", Rotate);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);

            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }

        //矩形
        public static XElement AddRec(XElement xe_out, //输出数据根点
                         double w, double d,
                         double Rotate,  // 角度
                         string MovePoint, //要修改的数据
                         string Name,
                         string Type,
                         string Color,
                         string Layer = "LV-2D")
        {
            //1 左下 2 右下 3 右上 4 左上  起始
            List<Point2d> plist = new List<Point2d>();
            // Corners go counterclockwise from the origin. For w = 100 and d = 50 the list is
            // (0,0),(100,0),(100,50),(0,50), which ToPoint2dListStr turns into
            // "0,0|100,0|100,50|0,50". The start point is not repeated at the end because Close is
            // passed as true. A negative w or d mirrors the rectangle instead of failing.
            plist.Add(new Point2d(0, 0));
            plist.Add(new Point2d(w, 0));
            plist.Add(new Point2d(w, d));
            plist.Add(new Point2d(0, d));

            // Delegating makes the result an ordinary Polyline element with Dashed false and an
            // empty LineStyle. m_Id moves only once, inside AddPolyline.
            return AddPolyline(xe_out, ToPoint2dListStr(plist), true, false, "", Rotate, MovePoint, Name, Type, Color, Layer);
        }

        // 圆
        public static XElement AddCircle(XElement xe_out, //输出数据根点
                 string CenterPoint,  // 圆心坐标
                double R, // 半径
                string MovePoint, //要修改的点集
                string Name, //构件名称
                string Type, //构件类型
                string Color, //颜色
                string Layer = "LV-2D" // 图层
           )
        {
            // R is written as given; zero or negative radii are not rejected.
            XElement cir = new XElement("Circle");
            cir.SetAttributeValue("CenterPoint", CenterPoint);
            cir.SetAttributeValue("R", R);
            cir.SetAttributeValue("Name", Name);
            cir.SetAttributeValue("Type", Type);
            cir.SetAttributeValue("Color", Color);
            cir.SetAttributeValue("Layer", Layer);
            cir.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            cir.SetAttributeValue("Id", m_Id);

            xe_out.Add(cir);
            return cir;
        }

        // 弧
        public static XElement AddArc(XElement xe_out, //输出数据根点
                 string CenterPoint,  // 圆心坐标
                double R, // 半径
                double StartAngle, //起始角度
                double EndAngle, //终止角度
                string MovePoint, //要修改的点集
                string Name, //构件名称
                string Type, //构件类型
                string Color, //颜色
                string Layer = "LV-2D" // 图层
           )
        {
            // StartAngle and EndAngle are stored as passed, with no normalisation or unit
            // conversion, so their meaning is whatever the reader of the XML applies.
            XElement arc = new XElement("Arc");
            arc.SetAttributeValue("CenterPoint", CenterPoint);
            arc.SetAttributeValue("R", R);
            arc.SetAttributeValue("StartAngle", StartAngle);
            arc.SetAttributeValue("EndAngle", EndAngle);
            arc.SetAttributeValue("Name", Name);
            arc.SetAttributeValue("Type", Type);
            arc.SetAttributeValue("Color", Color);
            arc.SetAttributeValue("Layer", Layer);
            arc.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            arc.SetAttributeValue("Id", m_Id);

            xe_out.Add(arc);
            return arc;
        }

        #endregion

        #region 3D

        // 3D 扫掠体
        public static XElement AddSolid(XElement xe_out, //输出数据根点
                                  String Section, // 剖面数据
                                  String Path, // 路径 线段 有高度
                                  String InsertPoint, // 插入点
                                  double RotateX, //绕X轴旋转角度
                                  double RotateY, //绕Y轴旋转角度
                                  double RotateZ, //绕Z轴旋转角度
                                  String MovePoint, //编辑状态返回点
                                  String Name, //构件名称
                                  String Type, //构件类型
                                  String Color, //颜色
                                  String Layer = "LV-3D" // 图层
        )
        {
            // This is the only 3D builder that takes an InsertPoint. Section and Path are strings
            // copied unchanged, and Layer defaults to "LV-3D" rather than the 2D layer.
            XElement exml = new XElement("Solid");
            exml.SetAttributeValue("Section", Section);
            exml.SetAttributeValue("Path", Path);
            exml.SetAttributeValue("InsertPoint", InsertPoint);
            exml.SetAttributeValue("RotateX", RotateX);
            exml.SetAttributeValue("RotateY", RotateY);
            exml.SetAttributeValue("RotateZ", RotateZ);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }
        
        // 3D 等截面体
        public static XElement AddSolidByPath(XElement xe_out, //输出数据根点
            String Section, // 剖面数据
            String Path, // 路径 线段 有高度
            double RotateX, //绕X轴旋转角度
            double RotateY, //绕Y轴旋转角度
            double RotateZ, //绕Z轴旋转角度
            String MovePoint, //编辑状态返回点
            String Name, //构件名称
            String Type, //构件类型
            String Color, //颜色
            String Layer = "LV-3D" // 图层
        )
        {
            // Has the Solid attributes without InsertPoint, so the element's placement comes from
            // the Path string alone.
            XElement exml = new XElement("SolidByPath");
            exml.SetAttributeValue("Section", Section);
            exml.SetAttributeValue("Path", Path);
            exml.SetAttributeValue("RotateX", RotateX);
            exml.SetAttributeValue("RotateY", RotateY);
            exml.SetAttributeValue("RotateZ", RotateZ);
            exml.SetAttributeValue("Name", Name);
            exml.SetAttributeValue("Type", Type);
            exml.SetAttributeValue("Color", Color);
            exml.SetAttributeValue("Layer", Layer);
            exml.SetAttributeValue("MovePoint", MovePoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
            return exml;
        }
        


        //=============3D操作=====旋转、移动、镜像


        public static void Rotate(XElement xe_out, //输出数据根点
                                       int oid,  // 实体标识
                                       string CenterPoint,  //实体中心点
                                       double RotateX,  //绕X轴旋转
                                       double RotateY,  //绕Y轴旋转
                                       double RotateZ   //绕Z轴旋转
                                           )
        {
            // Returns nothing and does not touch m_Id, so the element has no Id of its own. oid is
            // written as ObjectId exactly as passed, and nothing here checks that an element with
            // that Id exists.
            XElement exml = new XElement("Rotate");

            exml.SetAttributeValue("ObjectId", oid);
            exml.SetAttributeValue("CenterPoint", CenterPoint);
            exml.SetAttributeValue("RotateX", RotateX);
            exml.SetAttributeValue("RotateY", RotateY);
            exml.SetAttributeValue("RotateZ", RotateZ);

            xe_out.Add(exml);
        }

        public static void Move(XElement xe_out, //输出数据根点
                                      int oid,  // 实体标识
                                      string StartPoint,  //移动起始点
                                      string EndPoint  //移动终止点
                                          )
        {
            // The element stores the two points themselves rather than their difference, so the
            // displacement is left for the reader to compute.
            XElement exml = new XElement("Move");

            exml.SetAttributeValue("ObjectId", oid);
            exml.SetAttributeValue("StartPoint", StartPoint);
            exml.SetAttributeValue("EndPoint", EndPoint);

            xe_out.Add(exml);
        }

        public static void Mirror(XElement xe_out, //输出数据根点
                                      int oid,  // 实体标识
                                      string StartPoint,  //镜像起始点
                                      string EndPoint  //镜像终止点
                                          )
        {
            // Both points are stored as given; if they are equal, the element is still written.
            XElement exml = new XElement("Mirror");

            exml.SetAttributeValue("ObjectId", oid);
            exml.SetAttributeValue("StartPoint", StartPoint);
            exml.SetAttributeValue("EndPoint", EndPoint);

            xe_out.Add(exml);
        }


        //使用前提  创建这一个点  放在Solid之后，必须有以下几步:
        //编辑begin  //需要用户确定的点//编辑资源path 修改某参数 state = update  //点击一次鼠标结束编辑 end
        public static void AddStartPoint3D(XElement xe_out,
                        string InsertPoint  //插入点 用户确认点
                               )
        {
            // This marker takes an Id from m_Id like the drawing builders do, so emitting it
            // shifts the Id of every element created afterwards by one.
            XElement exml = new XElement("StartPoint3D");
            exml.SetAttributeValue("InsertPoint", InsertPoint);
            m_Id += 1;
            exml.SetAttributeValue("Id", m_Id);

            xe_out.Add(exml);
        }
        #endregion //3D

        #region //辅助函数

        // 形成点集字符串
        public static string ToPoint2dListStr(IList<Point2d> pt)
        {
            // bget marks the first point so that '|' goes only between points. An empty list
            // returns "", and a single point returns "x,y" with no separator. For (1,2) and
            // (3.5,4) the result is "1,2|3.5,4", which ParsePoint reads back.
            string s = "";
            bool bget = true;
            foreach (var p in pt)
            {
                if (bget)
                {
                    bget = false;
                    s = CommOutput.ToPoint2dStr(p);
                }
                else
                {
                    s += "|" + CommOutput.ToPoint2dStr(p);
                }
            }

            return s;
        }

        // 形成点集对象 
        public static IList<Point2d> ParsePoint(string pf, double sc = 1)
        {
            IList<Point2d> pv = new List<Point2d>();
            // Only the exact empty string short-circuits. A null pf passes this test and then
            // throws at Split, and whitespace-only input goes on to parsing.
            if (pf == "")
            {
                return pv;
            }
            // Each '|' segment must hold at least "x,y". A segment without a comma, including the
            // empty one left by a trailing '|', makes xys[1] throw IndexOutOfRangeException.
            // Components after y are ignored, so ToPoint3dListStr output also parses, keeping X
            // and Y only.
            string[] ps = pf.Split('|');
            foreach (string p in ps)
            {
                string[] xys = p.Split(',');
                // Both coordinates are multiplied by sc after conversion. With sc = 2, "1,2|3.5,4"
                // yields (2,4) and (7,8); the default sc = 1 leaves values as parsed.
                double x = genfunc.ToDouble(xys[0]) * sc;
                double y = genfunc.ToDouble(xys[1]) * sc;

                Point2d pp = new Point2d(x, y);
                pv.Add(pp);
            }

            return pv;
        }

        // 形成三维点集字符串
        public static string ToPoint3dListStr(IList<Point3d> pt)
        {
            // Uses the same joining rule as ToPoint2dListStr, with three components per point. No
            // method in this class reads the result back into Point3d values.
            string s = "";
            bool bget = true;
            foreach (var p in pt)
            {
                if (bget)
                {
                    bget = false;
                    s = CommOutput.ToPoint3dStr(p);
                }
                else
                {
                    s += "|" + CommOutput.ToPoint3dStr(p);
                }
            }

            return s;
        }

        //形成比例字符串
        public static string ToScaleStr(double x, double y, double z)
        {
            // Numbers are written in the invariant culture. Where the current culture's decimal mark
            // is a comma, 1.5 would print as "1,5" and collide with the ',' separator.
            return x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + z.ToString(CultureInfo.InvariantCulture);
        }

        //点小数格式变成字符串格式 x,y
        public static string ToPoint2dStr(Point2d p)
        {
            // The invariant culture keeps '.' as the decimal mark, so the single ',' between X and
            // Y stays unambiguous when ParsePoint splits on it.
            return p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture);
        }
        //点小数格式变成字符串格式 x,y
        public static string ToPoint2dStr(double x = 0, double y = 0)
        {
            // The overload for raw numbers; called with no arguments, it yields "0,0".
            return x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture);
        }

        //点小数格式变成字符串格式 x,y,z
        public static string ToPoint3dStr(Point3d p)
        {
            // Gives the three-component form used inside ToPoint3dListStr, with the same invariant
            // formatting as the 2D helpers.
            return p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture) + "," + p.Z.ToString(CultureInfo.InvariantCulture);
        }
        public static string ToPoint3dStr(Point2d p)
        {
            // Promotes a 2D point by appending a literal zero Z, so (3,4) becomes "3,4,0". This
            // lets 2D data feed parameters that expect 3D strings.
            return p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture) + "," + "0";
        }

        //点小数格式变成字符串格式 x,y,z
        public static string ToPoint3dStr(double x, double y, double z = 0)
        {
            // z defaults to 0, so ToPoint3dStr(3,4) gives the same "3,4,0" as the Point2d
            // overload.
            return x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + z.ToString(CultureInfo.InvariantCulture);
        }

        // 点小数格式变成字符串格式 0,0,0
        public static string ToPoint3dStr()
        {
            // A fixed origin string, the same text that ToPoint3dStr(0,0,0) produces under the
            // invariant culture.
            return "0,0,0";
        }


        #endregion //辅助函数
    }
}
