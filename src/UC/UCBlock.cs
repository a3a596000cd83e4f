/*
 * Shows one device as a tile. RefreshData stores the device and writes its SN and then its values,
 * one per line, into a label that fills the control, tinting the background by the device's Online
 * flag. Given null, as in the constructor, it clears the text and uses Colors[1].
 */
namespace TORDALIN.UC
{
    using TORDALIN.Models;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public class UCBlock : UserControl
    {
        #region 属性...
        public UCPanel Panel { get; set; }
        public SNData Data { get; set; }
        #endregion

        #region 字段...
        private IContainer components = null;
        #endregion

        #region 控件...
        private Label mTextLabel;
        #endregion

        #region 构造...
        public UCBlock()
        {
            InitializeComponent();
            RefreshData(null);
        }
        #endregion

        #region 方法...
        public void RefreshData(SNData data)
        {
            this.Data = data;
            if (data == null)
            {
                this.mTextLabel.Text = "";
                this.BackColor = CommonHelper.Colors[1];
                return;
            }

            // A missing value prints as "--", so SN A1 with values 2 and null gives "A1\n2\n--".
            var values = data.Data.Select(o => o.HasValue ? o.Value.ToString() : "--");
            this.mTextLabel.Text = string.Join("\n", new[] { data.SN }.Concat(values));
            // Online true picks Colors[2], false picks Colors[0].
            this.BackColor = data.Online ? CommonHelper.Colors[2] : CommonHelper.Colors[0];
        }
        #endregion

        #region 设计器...
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mTextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mTextLabel
            // 
            this.mTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTextLabel.Name = "mTextLabel";
            this.mTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UCBlock
            // 
            this.Controls.Add(this.mTextLabel);
            this.Name = "UCBlock";
            this.Size = new System.Drawing.Size(240, 190);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
