/*
 * Draws cabinet parts and their models as a flat XZ-plane view into an XML drawing.
 * CreatePerCabinetDoorStruct takes one Part, rotates its box through every ancestor's rotation,
 * and emits it in one of three ways: as an external drawing file found by its "-v" name, as a
 * block holding its children, or as a closed outline. The outline comes from a section profile, a
 * footprint or the bounding box. It recurses into child parts and hands each Model to
 * CreateModelVer, passing the current color down. Both methods overwrite the entity's
 * posX/posY/posZ with the rotated position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaVel;
using PlaneComm; 
using System.IO;
using System.Xml.Linq;
namespace SystemCabinet2{
	public partial class ParseS2V2:ParseCAD{
		
		/// <summary>
		/// The color argument is inherited from the caller and may be replaced below for door and
		/// functor types. The replaced value then flows to every descendant through the recursive
		/// calls.
		/// </summary>
		void CreatePerCabinetDoorStruct(XElement xe, Part p,string color=""){
			// A non-door child of a "unit" is dropped when hasTwoPoints matches its XZ extent
			// against the list of extents of its sibling swing or sliding doors.
			if(p.parent!=null)
			if(p.parent.type=="unit"&&p.type!="swingDoorEntity"&&p.type!="slidingDoorEntity"){
				System.Collections.Generic.List<Part> ps=((Part)(p.parent)).parts.Where(d=>d.type=="swingDoorEntity"||d.type=="slidingDoorEntity").ToList();
				if(ps.Count>0){
					IList<CommModel.Point3d> pmmDoor;
					List<CommModel.TwoPoint> lt=new List<CommModel.TwoPoint>();
					foreach(Part pt in ps){
						// The extents are written into pCopy rather than into the sibling door pt
						// itself.
						Part pCopy=pt.Clone();
						// Index 0 and 1 are used as the min and max offsets of the rotated box
						// from its position, and only X and Z are kept. For example, posX 100 with
						// offsets 0 and 600 gives minx 100 and maxx 700.
						pmmDoor=TorlaVel.MathFunc.GetMinMaxByWDH(pCopy.width,pCopy.depth,pCopy.height,pCopy.rotateX,pCopy.rotateY,pCopy.rotateZ);
						pCopy.minx=pCopy.posX+pmmDoor[0].X;
						pCopy.minz=pCopy.posZ+pmmDoor[0].Z;
						pCopy.maxx=pCopy.posX+pmmDoor[1].X;
						pCopy.maxz=pCopy.posZ+pmmDoor[1].Z;
						lt.Add(new CommModel.TwoPoint(pCopy.minx,pCopy.minz,pCopy.maxx,pCopy.maxz));
					}
					pmmDoor=TorlaVel.MathFunc.GetMinMaxByWDH(p.width,p.depth,p.height,p.rotateX,p.rotateY,p.rotateZ);
					if(hasTwoPoints(lt,new CommModel.TwoPoint(p.posX+pmmDoor[0].X,p.posZ+pmmDoor[0].Z,p.posX+pmmDoor[1].X,p.posZ+pmmDoor[1].Z))){
						return;
					}
				}
			}
			// An empty name falls back to the type, and that name then labels the block and forms
			// the "<name>-v" drawing lookup.
			if(p.name=="")p.name=p.type;
			// Door pieces force red and functors force cyan. Any other type keeps the caller's
			// color.
			if(p.type=="door_board"||p.type=="door_core"||p.type=="swingDoorEntity"||p.type=="slidingDoorEntity"){
				color= "255,0,0";//红色
			}
			if(p.type=="functor"){
				color="0,255,255";//青色
			}
			// Parts whose name contains either fragment are not drawn at all when they sit
			// directly under a "unit".
			if(p.name.Contains("背板")||p.name.Contains("背拉条")){
				if(p.parent!=null)
				if(p.parent.type=="unit"){
					return;
				}
			}
			// A functor gets a text label unless its name contains one of the listed fragments.
			// This check uses posX/posZ before the ancestor rotation below rewrites them.
			if(p.type=="functor"&&!p.name.Contains("层板")&&
			   !p.name.Contains("衣杆")&&!p.name.Contains("衣通")&&!(p.name.Contains("左转角板"))&&
			   !p.name.Contains("倒角")&&!p.name.Contains("立板")&&!p.name.Contains("中竖板")&&
			   !p.name.Contains("隔板")&&p.parent!=null){
				// Nested functors, whose parent is also a functor, get no label.
				if(p.parent.type!="functor"){
					// Parts taller than 60 are labelled at their centre. Shorter ones are labelled
					// 40 below posZ, at their horizontal centre.
					if(p.height>60)
						CommOutput.AddTextC(xe,p.name,"","三维家文字",40,0,CommOutput.ToPoint3dStr(p.posX+p.width/2,p.posZ+p.height/2,0),"","","","LV-2D");
					else CommOutput.AddTextC(xe,p.name,"","三维家文字",40,0,CommOutput.ToPoint3dStr(p.posX+p.width/2,p.posZ-40,0),"","","","LV-2D");
				}
			}
			XElement xeB=null;
			// The box corners are rotated first by the part's own rotation, then by each ancestor
			// from the nearest outward. Only ancestor rotations are applied; ancestor positions
			// are not added here.
			IList< CommModel.Point3d> pmm=TorlaVel.MathFunc.GetTransformPoint(p.width,p.depth,p.height,p.rotateX,p.rotateY,p.rotateZ);
			CommModel.Point3d ptMerge= new CommModel.Point3d(p.posX,p.posY,p.posZ);
			for(Entity ent=p.parent;ent!=null;ent=ent.parent){
				pmm=(TorlaVel.MathFunc.GetTransformPoints(pmm,ent.rotateX,ent.rotateY,ent.rotateZ));
				ptMerge=(TorlaVel.MathFunc.GetTransformPostion(ptMerge.X,ptMerge.Y,ptMerge.Z,ent.rotateX,ent.rotateY,ent.rotateZ));
			}
			// The rotated position is written back into the part, so a second call on the same
			// part would rotate it again.
			p.posX=ptMerge.X;p.posZ=ptMerge.Z;p.posY=ptMerge.Y;
			string strDwg="";
			strDwg=string.Format("{0}-v",p.name);
			// When "<name>-v" resolves to an existing file, that file is inserted and sized to the
			// rotated box's X and Z spans, and nothing else is drawn for this part.
			strDwg=Comm.GenParam.GetDwgFromCode(strDwg);
			if(strDwg!=""&&File.Exists(strDwg)){
				pmm= Comm.Maths.GetMaxMin(pmm);
				CommOutput.AddFile(xe,strDwg,CommOutput.ToPoint3dStr(p.posX,p.posZ,0),string.Format("{0}-v",p.name),p.name,p.type,pmm[1].X-pmm[0].X,pmm[1].Z-pmm[0].Z,0,"LV-2D",1,0,0,0);
			}else{
				// A part with child parts or models becomes a block placed at its position, and
				// its children are drawn inside it.
				if(p.parts.Count>0 || p.ms.Count>0){
					xeB= CommOutput.AddBlock(xe,p.name,p.type,0,CommOutput.ToPoint3dStr(p.posX,p.posZ,0),"LV-2D");
			 		if(p.type=="functor"){
				 		// A functor containing swing doors or door pieces draws only those
				 		// children. Its other parts and its models are skipped.
				 		IEnumerable<Part> ds=p.parts.Where(d=>d.type=="swingDoorEntity"||d.type=="door_board"||d.type=="door_core");
				 		if(ds.Count()>0){
							foreach(Part pp in ds){
								CreatePerCabinetDoorStruct(xeB,pp,color);
							}
				 		}else{
							foreach(Part pp in p.parts){
						 		CreatePerCabinetDoorStruct(xeB,pp,color);
					  		}
							foreach(Model m in p.ms){
								CreateModelVer(xeB,m,color);
							}
				 		}
			 		}else{
						// A unit draws its rotated bounding rectangle in the XZ plane around its
						// children.
						if(p.type=="unit"){
							pmm= Comm.Maths.GetMaxMin(pmm);
							CommOutput.AddPolyline(xeB,CommOutput.ToPoint2dListStr(new List< CommModel.Point2d>{
							                                                       	new CommModel.Point2d(pmm[0].X,pmm[0].Z),
							                                                       	new CommModel.Point2d(pmm[1].X,pmm[0].Z),
							                                                       	new CommModel.Point2d(pmm[1].X,pmm[1].Z),
							                                                       	new CommModel.Point2d(pmm[0].X,pmm[1].Z),
							                                                       }),true,false,"",0,CommOutput.ToPoint3dStr(0,0,0),p.name,p.type,color,"LV-2D",50);
						}
						if(p.type=="swingDoorLeafEntity"){
							pmm= Comm.Maths.GetMaxMin(pmm);
							// Swing leaves get two red dashed lines whose shape depends on
							// leafType and openDirection. For case 0 with LEFT, both lines start
							// at (minX, half the height), so minZ 0 and maxZ 800 put that start at
							// Z 400. They run to (maxX, maxZ) and to (maxX, 0). Case 1 draws
							// nothing.
							switch(p.leafType){
								case 0://按层
									if(p.openDirection==BuildModels.SwingDirection.LEFT){
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,(pmm[1].Z-pmm[0].Z)/2,0),CommOutput.ToPoint3dStr(
										                                                                                pmm[1].X,pmm[1].Z,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,(pmm[1].Z-pmm[0].Z)/2,0),CommOutput.ToPoint3dStr(
										                                                                                pmm[1].X,0,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
									}else if(p.openDirection==BuildModels.SwingDirection.RIGHT){
										
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,pmm[1].Z,0),CommOutput.ToPoint3dStr(
										                                                                                pmm[1].X,(pmm[1].Z-pmm[0].Z)/2,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,0,0),CommOutput.ToPoint3dStr(
										                                                                               pmm[1].X,(pmm[1].Z-pmm[0].Z)/2,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
									}
									break;
								case 1://按宽
									break;
								case 2://按深,note:左右是按宽（因为绘制引线是按XZ平面的位置）
									// With UP, lines run from both lower corners to (half the
									// width, maxZ). With DOWN, they run from both upper corners to
									// (half the width, minZ).
									if(p.openDirection==BuildModels.SwingDirection.UP){
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,pmm[0].Z,0),CommOutput.ToPoint3dStr(
										                                                                                (pmm[1].X-pmm[0].X)/2,pmm[1].Z,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[1].X,pmm[0].Z,0),CommOutput.ToPoint3dStr(
										                                                                                (pmm[1].X-pmm[0].X)/2,pmm[1].Z,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
									}else if(p.openDirection==BuildModels.SwingDirection.DOWN){
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[0].X,pmm[1].Z,0),CommOutput.ToPoint3dStr(
										                                                                                (pmm[1].X-pmm[0].X)/2, pmm[0].Z,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
										CommOutput.AddDashedLine(xeB,CommOutput.ToPoint3dStr(pmm[1].X,pmm[1].Z,0),CommOutput.ToPoint3dStr(
										                                                                                (pmm[1].X-pmm[0].X)/2, pmm[0].Z,0),cw_param.DashedStyle,cw_param.DashedScale,0,CommOutput.ToPoint3dStr(0,0,0),"","","255,0,0","LV-2D");
									}
									break;
								default:
									break;
							}
						}
						// After any leaf marking, all child parts and models are drawn into the
						// same block.
						foreach(Part pp in p.parts){
							CreatePerCabinetDoorStruct(xeB,pp,color);
						}
						foreach(Model m in p.ms){
							CreateModelVer(xeB,m,color);
						}
					}
				}else{
					// A part with no children is drawn as one polyline. Its source is tried in
					// order: the bb section profile, then the fb footprint, then the plain
					// bounding box.
					if(p.bb!=null && p.bb.section.Count>0){//无模型
						List< CommModel.Point3d> lpmm=new List< CommModel.Point3d>();
						IList<CommModel.Point2d> lpml=p.bb.section.ToList();
						// Mirroring negates each profile X and keeps Y.
						if(p.bb.isMirror){
							lpml.Clear();
							foreach(CommModel.Point2d pm in p.bb.section){
								lpml.Add(new CommModel.Point2d(-pm.X,pm.Y));
							}
						}
						// For a vertical profile, the points are extruded along Z. The first half
						// of lpmm is the profile at Z 0 and the second half is the same profile
						// reversed at Z = height.
						if(p.bb.isVerticalDir){
							foreach(var pm in lpml){
								lpmm.Add(new CommModel.Point3d(pm.X,pm.Y,0));
							}
							lpml=lpml.Reverse().ToList();
							foreach(var pm in lpml){
								lpmm.Add(new CommModel.Point3d(pm.X,pm.Y,p.height));
							}
							// isResetEdegs shifts all points so the profile's minimum X and Y are
							// no lower than 0. An axis whose minimum is already 0 or more is left
							// unchanged.
							if(p.bb.isResetEdegs){
								IList< CommModel.Point2d> plm= TorlaVel.MathFunc.GetPointsMinMax(lpml);
								double addX=-plm[0].X,addY=-plm[0].Y;
								if(plm[0].X<0){
									foreach(CommModel.Point3d pm in lpmm){
										pm.X+=addX;
									}
								}
								if(plm[0].Y<0){
									foreach(CommModel.Point3d pm in lpmm){
										pm.Y+=addY;
									}
								}
							}
						}else{
							// Otherwise the profile is mapped to Y and Z and extruded along X,
							// from 0 to -width when mirrored or from 0 to width when not. When not
							// mirrored, the profile X is negated.
							if(p.bb.isMirror){
								foreach(var pm in lpml){
									lpmm.Add(new CommModel.Point3d(0,pm.X,pm.Y));
								}
								lpml=lpml.Reverse().ToList();
								foreach(var pm in lpml){
									lpmm.Add(new CommModel.Point3d(-p.width,pm.X,pm.Y));
								}
							}else{
								foreach(var pm in lpml){
									lpmm.Add(new CommModel.Point3d(0,-pm.X,pm.Y));
								}
								lpml=lpml.Reverse().ToList();
								foreach(var pm in lpml){
									lpmm.Add(new CommModel.Point3d(p.width,-pm.X,pm.Y));
								}
							}
							// The Y and Z pairs are gathered only to find the minima used by the
							// edge reset.
							List< CommModel.Point2d> lpla=new List< CommModel.Point2d>();
							foreach(var pm in lpmm){
								lpla.Add(new CommModel.Point2d(pm.Y,pm.Z));
							}
							if(p.bb.isResetEdegs){
								IList< CommModel.Point2d> plm= TorlaVel.MathFunc.GetPointsMinMax(lpla);
								double addX=-plm[0].X,addY=-plm[0].Y;
								if(plm[0].X<0){
									foreach(CommModel.Point3d pm in lpmm){
										pm.Y+=addX;
									}
								}
								if(plm[0].Y<0){
									foreach(CommModel.Point3d pm in lpmm){
										pm.Z+=addY;
									}
								}
							}
						}
						// The extruded points get the part's own rotation and then every
						// ancestor's rotation before being projected onto XZ.
						pmm= TorlaVel.MathFunc.GetTransformPoints(lpmm,p.rotateX,p.rotateY,p.rotateZ);
						for(Entity ent=p.parent;ent!=null;ent=ent.parent){
							pmm=(TorlaVel.MathFunc.GetTransformPoints(pmm.ToList(),ent.rotateX,ent.rotateY,ent.rotateZ));
						}
						pmm=Comm.Maths.GetProjection(pmm, "xz");//投影xy或者xz

						//去掉矩形包含的倒角的点情况，绘制矩形
						if(Comm.Maths.IsPointsColine(pmm.ToList().Where(a=>pmm.IndexOf(a)<pmm.Count/2).ToList()))
						{
							pmm= Comm.Maths.GetRectangle(pmm);
						}
						else
						{
							pmm= pmm.ToList().Where(a=>pmm.IndexOf(a)<pmm.Count/2).ToList();
						}
						// Z is cleared so the polyline is flat.
						for(int i=0;i<pmm.Count;i++){
							pmm[i].Z=0;
						}
					}else if(p.fb!=null && p.fb.pts.Count>0){//无模型
						// The footprint is extruded the same way: the points at Z 0, then the same
						// points reversed at Z = height.
						IList< CommModel.Point3d> lpmm= PlaneComm.PointDef.CalcPoint3ds(p.fb.pts);
						List< CommModel.Point3d> lpla=new List< CommModel.Point3d>();
						foreach (CommModel.Point3d pm in lpmm) {
							lpla.Add(new CommModel.Point3d(pm.X,pm.Y,0));
						}
						foreach (CommModel.Point3d pm in lpmm.Reverse()) {
							lpla.Add(new CommModel.Point3d(pm.X,pm.Y,p.height));
						}
						pmm= TorlaVel.MathFunc.GetTransformPoints(lpla,p.rotateX,p.rotateY,p.rotateZ);
						for(Entity ent=p.parent;ent!=null;ent=ent.parent){
							pmm=(TorlaVel.MathFunc.GetTransformPoints(pmm.ToList(),ent.rotateX,ent.rotateY,ent.rotateZ));
						}
						pmm=Comm.Maths.GetProjection(pmm, "xz");//投影xy或者xz

						if(Comm.Maths.IsPointsColine(pmm.ToList().Where(a=>pmm.IndexOf(a)<pmm.Count/2).ToList())){
							//去掉矩形包含的倒角的点情况，绘制矩形
							pmm= Comm.Maths.GetRectangle(pmm);
							for(int i=0;i<pmm.Count;i++){
								pmm[i].Z=0;
							}
						}else{
							pmm= pmm.ToList().Where(a=>pmm.IndexOf(a)<pmm.Count/2).ToList();
							// The kept first half has exactly lpmm.Count points, so each one takes
							// the Z of the matching footprint point.
							for(int i=0;i<lpmm.Count;i++){
								pmm[i].Z=lpmm[i].Z;
							}
						}
					}else{
						// Without a profile or footprint, the rotated box is projected and drawn
						// as its bounding rectangle.
						pmm=Comm.Maths.GetProjection(pmm, "xz");//投影xy或者xz
						pmm= Comm.Maths.GetRectangle(pmm);
						for(int i=0;i<pmm.Count;i++){
							pmm[i].Z=0;
						}
					}


					// The polyline points are relative offsets from the rotated box or profile.
					// The block carries the part's rotated position.
					xeB= CommOutput.AddBlock(xe,p.name,p.type,0,CommOutput.ToPoint3dStr(p.posX,p.posZ,0),"LV-2D");
					CommOutput.AddPolyline(xeB,CommOutput.ToPoint3dListStr(pmm),true,false,"",0,CommOutput.ToPoint3dStr(0,0,0),p.name,p.type,color,"LV-2D",50);
				}
			}
		}
		/// <summary>
		/// Models under a garnish or knob are skipped. The color checks are applied in order, and
		/// later ones win. For example, a model whose parent is a functor inside a door is first
		/// set to red by IsBelongDoor, then set back to cyan by the functor-parent check.
		/// </summary>
		void CreateModelVer(XElement xe,Model m,string strColor=""){
			if(m.parent!=null){
				if(m.parent.type=="garnish"||m.parent.type=="knob"){
					return;
				}
			}
			if(IsBelongFunctor(m)){
				strColor="0,255,255";
			}
			if(IsBelongDoor(m)){
				strColor="255,0,0";
			}
			if(m.name=="")m.name=m.type;
			if(m.type=="functor"||(m.parent!=null&&m.parent.type=="functor")){
				strColor="0,255,255";
			}
			if(m.parent!=null&&m.parent.type=="slidingDoor"){
				strColor="255,0,0";
			}
			// The corners and position are rotated through the ancestor chain exactly as for
			// parts, and the result overwrites m's position.
			IList< CommModel.Point3d> pmm=TorlaVel.MathFunc.GetTransformPoint(m.width,m.depth,m.height,m.rotateX,m.rotateY,m.rotateZ);
			CommModel.Point3d ptMerge= new CommModel.Point3d(m.posX,m.posY,m.posZ);
			for(Entity ent=m.parent;ent!=null;ent=ent.parent){
				pmm=(TorlaVel.MathFunc.GetTransformPoints(pmm,ent.rotateX,ent.rotateY,ent.rotateZ));
				ptMerge=(TorlaVel.MathFunc.GetTransformPostion(ptMerge.X,ptMerge.Y,ptMerge.Z,ent.rotateX,ent.rotateY,ent.rotateZ));
			}
			m.posX=ptMerge.X;m.posY=ptMerge.Y;m.posZ=ptMerge.Z;
			

			bool bdwg=false;
			string strDwg="";
			strDwg=string.Format("{0}-v",m.name);
			strDwg=Comm.GenParam.GetDwgFromCode(strDwg);
			if(strDwg!=""&&File.Exists(strDwg)){//找到dwg图库
				bdwg=true;
			}
			// When a "-v" drawing exists, it is inserted sized to the box's X and Z spans.
			// Otherwise a block at the model position holds its bounding rectangle in the chosen
			// color.
			if(bdwg){
				pmm= Comm.Maths.GetMaxMin(pmm);
				CommOutput.AddFile(xe,strDwg,CommOutput.ToPoint3dStr(m.posX,m.posZ,0),string.Format("{0}-v",m.name),m.name,"模型",pmm[1].X-pmm[0].X,pmm[1].Z-pmm[0].Z,0,"LV-2D",1,0,0,0);
			}else{
				pmm= Comm.Maths.GetMaxMin(pmm);
				var plp=new List< CommModel.Point2d>(){
					new CommModel.Point2d(pmm[0].X,pmm[0].Z),
					new CommModel.Point2d(pmm[1].X,pmm[0].Z),
					new CommModel.Point2d(pmm[1].X,pmm[1].Z),
					new CommModel.Point2d(pmm[0].X,pmm[1].Z)
				};
				CommOutput.AddPolyline(CommOutput.AddBlock(xe,m.name,m.type,0,CommOutput.ToPoint3dStr(m.posX,m.posZ,0),"LV-2D"),CommOutput.ToPoint2dListStr(plp),true,false,"",0,CommOutput.ToPoint3dStr(0,0,0),m.name,m.type,strColor,"LV-2D",50);
			}
		}
	}
}
