using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utility.Controls
{
    /// <summary>
    /// 颜色选择窗口：色板或RGB数值选色。WinForms窗口，ShowDialog按确定返回true
    /// </summary>
    public class FrmColorSelector : Form
    {
        /// <summary>
        /// 色板（4行8列）
        /// </summary>
        private static readonly string[] Palette =
        {
            "#000000", "#404040", "#808080", "#c0c0c0", "#ffffff", "#800000", "#ff0000", "#ff8080",
            "#804000", "#ff8000", "#ffc080", "#808000", "#ffff00", "#ffff80", "#008000", "#00ff00",
            "#80ff80", "#008080", "#00ffff", "#80ffff", "#000080", "#0000ff", "#8080ff", "#400080",
            "#8000ff", "#c080ff", "#800080", "#ff00ff", "#ff80ff", "#804040", "#ff0080", "#408080"
        };

        private NumericUpDown NumR;
        private NumericUpDown NumG;
        private NumericUpDown NumB;
        private Panel Preview;

        public FrmColorSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 选中的颜色
        /// </summary>
        public Color SelectedColor
        {
            get { return Color.FromArgb((int)NumR.Value, (int)NumG.Value, (int)NumB.Value); }
            set
            {
                NumR.Value = value.R;
                NumG.Value = value.G;
                NumB.Value = value.B;
            }
        }

        /// <summary>
        /// 模态显示；确定为true，取消或关闭为false
        /// </summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog() == DialogResult.OK;
        }

        private void Swatch_Click(object sender, EventArgs e)
        {
            SelectedColor = ((Button)sender).BackColor;
        }

        private void Num_ValueChanged(object sender, EventArgs e)
        {
            Preview.BackColor = SelectedColor;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            for (int i = 0; i < Palette.Length; i++)
            {
                Button swatch = new Button();
                swatch.BackColor = ColorTranslator.FromHtml(Palette[i]);
                swatch.FlatStyle = FlatStyle.Flat;
                swatch.Location = new Point(12 + (i % 8) * 32, 12 + (i / 8) * 32);
                swatch.Size = new Size(28, 28);
                swatch.Click += new EventHandler(this.Swatch_Click);
                this.Controls.Add(swatch);
            }
            this.NumR = new NumericUpDown();
            this.NumG = new NumericUpDown();
            this.NumB = new NumericUpDown();
            NumericUpDown[] nums = { this.NumR, this.NumG, this.NumB };
            string[] names = { "R", "G", "B" };
            for (int i = 0; i < 3; i++)
            {
                Label lbl = new Label();
                lbl.Location = new Point(12 + i * 66, 147);
                lbl.Size = new Size(16, 20);
                lbl.Text = names[i];
                nums[i].Location = new Point(28 + i * 66, 144);
                nums[i].Maximum = 255;
                nums[i].Size = new Size(46, 21);
                nums[i].ValueChanged += new EventHandler(this.Num_ValueChanged);
                this.Controls.Add(lbl);
                this.Controls.Add(nums[i]);
            }
            this.Preview = new Panel();
            this.Preview.BackColor = Color.Black;
            this.Preview.BorderStyle = BorderStyle.FixedSingle;
            this.Preview.Location = new Point(214, 140);
            this.Preview.Size = new Size(54, 28);
            this.Controls.Add(this.Preview);
            Button btnOk = new Button();
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(112, 182);
            btnOk.Size = new Size(75, 26);
            btnOk.Text = "确定";
            Button btnCancel = new Button();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(193, 182);
            btnCancel.Size = new Size(75, 26);
            btnCancel.Text = "取消";
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);
            // 
            // FrmColorSelector
            // 
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(280, 220);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "选择颜色";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
