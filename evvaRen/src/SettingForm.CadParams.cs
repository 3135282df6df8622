/*
 * Runs the settings form's left-hand navigation list and saves and loads the CAD parameter page.
 * Each item's control carries its own index as its Name, and ItemIndex holds the selected one:
 * hover events tint only the items that are not selected, and a click switches which panel in
 * lbList is visible. ReadCADParamSet copies the ParamSet node of path.config into the page's
 * controls, and WriteCADParamSet collects them into a CWParam and writes it back.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using LayeredSkin;
using LayeredSkin.Controls;
using System.Drawing;
using System.Drawing.Text;
using LayeredSkin.Gdip;
using Newtonsoft.Json;
using LayeredSkin.Forms;
using LayeredSkin.DirectUI;

using Comm;
using TorlaVel;
using Newtonsoft.Json.Linq;
using PlaneComm;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace _evvaRen
{
    public partial class SettingForm : LayeredForm
    {
        private void Bc_MouseEnter(object sender, EventArgs e)
        {
            // Parsing Name means every item control must be named with its integer index, or
            // int.Parse throws.
            if (ItemIndex != int.Parse(((DuiBaseControl)sender).Name))
                ((DuiBaseControl)sender).BackColor = System.Drawing.Color.Silver;

            layeredListBox1.Refresh();

        }
        private void Bc_MouseLeave(object sender, EventArgs e)
        {

            // Only items that are not selected return to the idle grey, so the selected item stays
            // white.
            if (ItemIndex != int.Parse(((DuiBaseControl)sender).Name))
                ((DuiBaseControl)sender).BackColor = ColorTranslator.FromHtml("#ebebeb");
            layeredListBox1.Refresh();

        }
        private void Bc_MouseUp(object sender, DuiMouseEventArgs e)
        {
            // The previously selected entry is found at ItemIndex + 1 in the list box, one past
            // its own Name, and is reset to grey before the new selection is stored.
            if (ItemIndex != int.Parse(((DuiBaseControl)sender).Name))
                layeredListBox1.Items[ItemIndex + 1].BackColor = ColorTranslator.FromHtml("#ebebeb");
            layeredListBox1.Refresh();
            ((DuiBaseControl)sender).BackColor = System.Drawing.Color.White;
            ItemIndex = int.Parse(((DuiBaseControl)sender).Name);
            // Exactly one panel is shown, the one matching the new index, laid out at 560 by 440
            // (520 - 80) and scrolled back to its top.
            for (int i = 0; i < lbList.Count; i++)
            {
                if (i == ItemIndex)
                {
                    lbList[i].Location = new Point(167, 47);
                    lbList[i].Size = new Size(560, 520-80);
                    lbList[i].Visible = true;
                    lbList[i].ListTop = 0;
                    if (i == 1)
                    {
                        // Panel 1 also has its roll value reset to 0.
                        lbList[i].SetRollValue(0);
                    }
                }
                else
                {
                    lbList[i].Visible = false;
                }
                    
            }

            // Page 2 shows the download indicator only while MainForm.DownLoading is true. Any
            // other page clears the image and shrinks the box to 2 pixels wide.
            if (ItemIndex == 2)
            {
                if (MainForm.DownLoading)
                {
                    ShowDownLoadingImage();
                }
                
            }
            else
            {
                this.pictureDownLoading.Image = null;
                this.pictureDownLoading.Width = 2;
            }
            this.Refresh();
        }
         
        /// <summary>
        /// Builds one list item: a label inset 20 pixels, 42 high and 20 narrower than the list
        /// box, so the text ends at the list's right edge. The container's size is not set here.
        /// </summary>
        public DuiBaseControl CreateDuiBaseControl(string txtName)
        {
            DuiBaseControl dui = new DuiBaseControl();
            DuiLabel label = new DuiLabel();
            label.Text = txtName;
            label.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            label.Size = new System.Drawing.Size(layeredListBox1.Width - 20, 42); 
            label.Font = _font;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.Location = new System.Drawing.Point(20, 0);
            dui.Controls.Add(label);

            return dui;
        }
         
        private void WriteCADParamSet()
        {

            //>>>加载配置文件
            string path = genfunc.path + "path.config";
            // A missing file is not created, so nothing is saved until path.config exists.
            if (!File.Exists(path))
            {
                return;
            }

            XElement item = genfunc.LoadXmlFile(path);

            //>>>加载节点
            bool add = false;
            // The add flag is passed by reference, and its value is not read afterwards.
            XElement ele = genfunc.GetNodeFromStr(item, "ParamSet", ref add);

            //>>>参数对象
            TorlaVel.CWParam cw = new TorlaVel.CWParam();
            // These int.Parse calls throw a FormatException on empty or non-numeric text. Because
            // that happens before item.Save, the file is then left unchanged.
            cw.NoFontSize = int.Parse(NoFontSize.Text.ToString());
            cw.NoFontColor = NoFontColor;

            cw.GroupFontSize =int.Parse(GroupFontSize.Text);
            cw.UnitFontSize = int.Parse(UnitFontSize.Text);
            cw.TopStyle = TopStyle.Text;
            cw.LightStyle = LightStyle.Text;
            cw.FootStyle = FootStyle.Text;
            cw.WallStyle = WallStyle.Text;
            cw.TableStyle = TableStyle.Text;
            cw.DashedStyle = DashedStyle.Text;
            cw.DashedScale = int.Parse(DashedScale.Text.ToString());
            cw.RemarkPos = RemarkPos.SelectedIndex;
            cw.OnlyVisFrame = OnlyVisFrame.Checked;
            cw.Gas_Turbine = Gas_Turbine.Checked;
            cw.Wash_BasinName = Wash_BasinName.Checked;
            cw.MinDoorDepth = MinDoorDepth.Checked;
            cw.DoorDepth = int.Parse(DoorDepth.Text);
            //>>>写入XML
            CWParam.WriteXML(ele, cw);
            item.Save(path);
        }

        private void ReadCADParamSet()
        {
            //>>>加载配置文件
            string path = genfunc.path + "path.config";
            // With no config file, the controls keep whatever values they already have.
            if (!File.Exists(path))
            {
                return;
            }

            XElement item = genfunc.LoadXmlFile(path);
            //>>>加载节点
            bool add = false;
            XElement ele = genfunc.GetNodeFromStr(item,"ParamSet",ref add);

            CWParam cw = CWParam.ReadXML(ele);
             
            NoFontSize.Text = cw.NoFontSize.ToString();

            NoFontColor = cw.NoFontColor;
 
            // NoFontColor is held as an "R,G,B" string, so "255,0,0" gives a red button. Fewer
            // than three parts throws IndexOutOfRangeException, and a part above 255 makes
            // Convert.ToByte throw.
            string[] col = NoFontColor.Split(',');
            Color myBackColor = Color.FromArgb(Convert.ToByte(col[0]), Convert.ToByte(col[1]), Convert.ToByte(col[2]));

            btnNoFontColor.BackColor = myBackColor;

            GroupFontSize.Text = cw.GroupFontSize.ToString();
            UnitFontSize.Text = cw.UnitFontSize.ToString();
            TopStyle.Text = cw.TopStyle;
            LightStyle.Text = cw.LightStyle;
            FootStyle.Text = cw.FootStyle;
            WallStyle.Text = cw.WallStyle;
            TableStyle.Text = cw.TableStyle;
            DashedStyle.Text = cw.DashedStyle;
            DashedScale.Text = cw.DashedScale.ToString();
            // The stored RemarkPos must be a valid index into the combo's items.
            RemarkPos.SelectedIndex = cw.RemarkPos;
            OnlyVisFrame.Checked = cw.OnlyVisFrame;
            Gas_Turbine.Checked = cw.Gas_Turbine;
            Wash_BasinName.Checked = cw.Wash_BasinName;
            MinDoorDepth.Checked = cw.MinDoorDepth;
            DoorDepth.Text = cw.DoorDepth.ToString();

               
        }

    }
}
