/*
 * A WinForms control that shows a grid of twelve UCBlock tiles, one per device SN, above online,
 * offline and total counters. On Load it builds the tiles and sets the legend, then subscribes to
 * the shared DataContainer's update and finish events. Each handler marshals onto the UI thread
 * with Invoke, finds the SN's tile, refreshes it and recounts. RefreshData(true) reassigns devices
 * to tiles in SNList order, and a ten-second timer pushes each SN's current record to its tile
 * again.
 */
namespace TORDALIN.UC
{
    using TORDALIN.Models;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Web;
    using System.Windows.Forms;

    public class UCPanel : UserControl
    {
        #region 属性...
        /// <summary>
        /// Shared DataContainer instance; Dispose detaches this control's handlers from it.
        /// </summary>
        public DataContainer DC = DataContainer.DC;
        #endregion

        #region 字段...
        /// <summary>
        /// Tiles in creation order, so list index, name suffix and grid position all match.
        /// </summary>
        List<UCBlock> Blocks = new List<UCBlock>();
        DateTime LastRefreshTime= DateTime.Now.AddYears(-1);
        private IContainer components = null;
        #endregion

        #region 控件...
        private System.Windows.Forms.Panel mMainPanel;
        private System.Windows.Forms.Label mTotalCountLabel;
        private Label mcLabel2;
        private Label ColorLabel4;
        private Label ColorLabel3;
        private Label ColorLabel2;
        private Label mcLabel3;
        private Label mcLabel4;
        private Timer mRefreshErrorTimer;
        #endregion

        #region 构造...
        public UCPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region 事件...
        private void UCPanel_Load(object sender, EventArgs e)
        {
            LoadBlocks();
            LoadColor();

            //刷新数据
            DC.OnSNUpdateMessage += DC_OnSNUpdateMessage;
            DC.OnSNFinishMessage += DC_OnSNFinishMessage;
        }

        private void DC_OnSNFinishMessage(DataContainer dc, SNData snData)
        {
            UCBlock block = GetTheBlock(snData.SN);
            if (block != null)
            {
                // Invoke blocks the raising thread until the lambda has run on the UI thread,
                // where tile and label changes must happen.
                this.Invoke(new EventHandler((object sender2, EventArgs e2) =>
                {
                    block.RefreshData(null);
                    RefreshData(false);
                }));
            }
        }

        private void DC_OnSNUpdateMessage(DataContainer dc, SNData snData)
        {
            UCBlock block = GetTheBlock(snData.SN);
            if (block != null)
            {
                this.Invoke(new EventHandler((object sender2, EventArgs e2) =>
                {
                    block.RefreshData(snData);
                    RefreshData(false);
                }));
            }
        }

        /// <summary>
        /// Prefers the tile already holding this SN, then falls back to the first tile with no
        /// Data; returns null when every tile holds another SN, and callers then drop the message.
        /// </summary>
        private UCBlock GetTheBlock(string sn)
        {
            var result= Blocks.FirstOrDefault(o =>o.Data!=null&& o.Data.SN == sn);
            if (result != null) return result;

            return Blocks.FirstOrDefault(o => o.Data == null);
        }
        #endregion

        #region 方法...

        /// <summary>
        /// The legend takes CommonHelper.Colors entries 2, 3 and 0, and all counters start at "0".
        /// </summary>
        private void LoadColor()
        {
            this.mcLabel2.BackColor = CommonHelper.Colors[2];
            this.mcLabel3.BackColor = CommonHelper.Colors[3];
            this.mcLabel4.BackColor = CommonHelper.Colors[0];
            this.ColorLabel2.Text = "0";
            this.ColorLabel3.Text = "0";
            this.ColorLabel4.Text = "0";
        }

        /// <summary>
        /// Tiles are 250 wide and 200 tall; columns = (Width - 20) / 250, rows = 12 / columns
        /// rounded up. At the designer width of 900 this gives 3 columns and 4 rows.
        /// </summary>
        private void LoadBlocks()
        {
            int count = 12;

            //数量
            int height = 200;
            int width = 250;

            int w = (this.Width - 20) / width;
            int h = count / w;
            if (count % w != 0) h++;
            bool isStop = false;
            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    int index = i * w + j;
                    // A partial last row ends at index 12; at width 1400 there are 5 columns and 3
                    // rows, so row 2 holds only 2 tiles, and isStop ends the outer loop as well.
                    if (index >= count)
                    {
                        isStop = true;
                        break;
                    }

                    UCBlock con = new UCBlock();
                    con.Panel = this;
                    this.mMainPanel.Controls.Add(con);
                    con.Top = height * i;
                    con.Left = width * j;
                    con.Name = "uc" + index.ToString();

                    Blocks.Add(con);
                }

                if (isStop) break;
            }
        }

        /// <summary>
        /// Empties every tile but leaves the counters as they are.
        /// </summary>
        public void ClearData()
        {
            foreach (var uc in Blocks)
            {
                uc.RefreshData(null);
            }
        }

        /// <summary>
        /// Without reload only the counters are recalculated; tile contents stay as the handlers
        /// left them.
        /// </summary>
        public void RefreshData(bool reload=false)
        {
            if(reload)
            {
                int i = 0;

                // Assigns devices to tiles by position; devices past the last tile get none.
                for (i = 0; i < DC.SNList.Count && i < Blocks.Count; i++)
                {
                    var sn = DC.SNList[i];
                    Blocks[i].RefreshData(sn);
                }

                //刷新没有数据的位置
                for (int j = i; j < this.Blocks.Count; j++)
                {
                    // i is where assignment stopped, so with 5 SNs tiles 5 to 11 are cleared, but
                    // only those still holding data.
                    if(this.Blocks[j].Data!=null)
                        Blocks[j].RefreshData(null);
                }
            }

            //更新信息
            this.ColorLabel2.Text = this.DC.SNList.Count(o => o.Online).ToString();
            // ColorLabel3 is never updated here and keeps the "0" set by LoadColor.
            this.ColorLabel4.Text = this.DC.SNList.Count(o => !o.Online).ToString();

            this.mTotalCountLabel.Text = string.Format("Total: {0}", DC.SNList.Count);
        }
        #endregion

        #region mRefreshErrorTimer...
        /// <summary>
        /// Runs on the UI thread every 10 seconds; ToList takes a snapshot, and tiles get their
        /// current record again even when no message arrives.
        /// </summary>
        private void mRefreshErrorTimer_Tick(object sender, EventArgs e)
        {
            var list = DataContainer.DC.SNList.ToList();
            foreach (var sn in list)
            {
                var block=GetTheBlock(sn.SN);
                if (block != null)
                    block.RefreshData(sn);
            }
        }
        #endregion

        #region 设计器...
        /// <summary>
        /// Unsubscribing stops the shared DataContainer from keeping this control alive and from
        /// calling Invoke on it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                DC.OnSNUpdateMessage -= DC_OnSNUpdateMessage;
                DC.OnSNFinishMessage -= DC_OnSNFinishMessage;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and wiring: the timer is enabled at 10000 ms and Load is hooked to UCPanel_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mMainPanel = new System.Windows.Forms.Panel();
            this.mTotalCountLabel = new System.Windows.Forms.Label();
            this.mcLabel2 = new System.Windows.Forms.Label();
            this.ColorLabel4 = new System.Windows.Forms.Label();
            this.ColorLabel3 = new System.Windows.Forms.Label();
            this.ColorLabel2 = new System.Windows.Forms.Label();
            this.mcLabel3 = new System.Windows.Forms.Label();
            this.mcLabel4 = new System.Windows.Forms.Label();
            this.mRefreshErrorTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // mMainPanel
            // 
            this.mMainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mMainPanel.AutoScroll = true;
            this.mMainPanel.Location = new System.Drawing.Point(0, 50);
            this.mMainPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.mMainPanel.Name = "mMainPanel";
            this.mMainPanel.Size = new System.Drawing.Size(900, 600);
            this.mMainPanel.TabIndex = 0;
            // 
            // mTotalCountLabel
            // 
            this.mTotalCountLabel.AutoSize = true;
            this.mTotalCountLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mTotalCountLabel.Location = new System.Drawing.Point(183, 18);
            this.mTotalCountLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mTotalCountLabel.Name = "mTotalCountLabel";
            this.mTotalCountLabel.Size = new System.Drawing.Size(35, 12);
            this.mTotalCountLabel.TabIndex = 22;
            this.mTotalCountLabel.Text = "共0个";
            // 
            // mcLabel2
            // 
            this.mcLabel2.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.mcLabel2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mcLabel2.ForeColor = System.Drawing.Color.Black;
            this.mcLabel2.Location = new System.Drawing.Point(12, 13);
            this.mcLabel2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mcLabel2.Name = "mcLabel2";
            this.mcLabel2.Size = new System.Drawing.Size(46, 20);
            this.mcLabel2.TabIndex = 21;
            this.mcLabel2.Text = "Normal";
            this.mcLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ColorLabel4
            // 
            this.ColorLabel4.AutoSize = true;
            this.ColorLabel4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorLabel4.Location = new System.Drawing.Point(152, 18);
            this.ColorLabel4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ColorLabel4.Name = "ColorLabel4";
            this.ColorLabel4.Size = new System.Drawing.Size(11, 12);
            this.ColorLabel4.TabIndex = 20;
            this.ColorLabel4.Text = "1";
            // 
            // ColorLabel3
            // 
            this.ColorLabel3.AutoSize = true;
            this.ColorLabel3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorLabel3.Location = new System.Drawing.Point(591, 22);
            this.ColorLabel3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ColorLabel3.Name = "ColorLabel3";
            this.ColorLabel3.Size = new System.Drawing.Size(11, 12);
            this.ColorLabel3.TabIndex = 18;
            this.ColorLabel3.Text = "1";
            this.ColorLabel3.Visible = false;
            // 
            // ColorLabel2
            // 
            this.ColorLabel2.AutoSize = true;
            this.ColorLabel2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorLabel2.Location = new System.Drawing.Point(69, 17);
            this.ColorLabel2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ColorLabel2.Name = "ColorLabel2";
            this.ColorLabel2.Size = new System.Drawing.Size(11, 12);
            this.ColorLabel2.TabIndex = 16;
            this.ColorLabel2.Text = "1";
            // 
            // mcLabel3
            // 
            this.mcLabel3.BackColor = System.Drawing.Color.Gold;
            this.mcLabel3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mcLabel3.ForeColor = System.Drawing.Color.Black;
            this.mcLabel3.Location = new System.Drawing.Point(558, 18);
            this.mcLabel3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mcLabel3.Name = "mcLabel3";
            this.mcLabel3.Size = new System.Drawing.Size(30, 20);
            this.mcLabel3.TabIndex = 24;
            this.mcLabel3.Text = "报警";
            this.mcLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mcLabel3.Visible = false;
            // 
            // mcLabel4
            // 
            this.mcLabel4.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.mcLabel4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mcLabel4.ForeColor = System.Drawing.Color.Black;
            this.mcLabel4.Location = new System.Drawing.Point(94, 14);
            this.mcLabel4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mcLabel4.Name = "mcLabel4";
            this.mcLabel4.Size = new System.Drawing.Size(53, 20);
            this.mcLabel4.TabIndex = 25;
            this.mcLabel4.Text = "Offline";
            this.mcLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mRefreshErrorTimer
            // 
            this.mRefreshErrorTimer.Enabled = true;
            this.mRefreshErrorTimer.Interval = 10000;
            this.mRefreshErrorTimer.Tick += new System.EventHandler(this.mRefreshErrorTimer_Tick);
            // 
            // UCPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.mcLabel4);
            this.Controls.Add(this.mcLabel3);
            this.Controls.Add(this.mTotalCountLabel);
            this.Controls.Add(this.mcLabel2);
            this.Controls.Add(this.ColorLabel4);
            this.Controls.Add(this.ColorLabel3);
            this.Controls.Add(this.ColorLabel2);
            this.Controls.Add(this.mMainPanel);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "UCPanel";
            this.Size = new System.Drawing.Size(900, 650);
            this.Load += new System.EventHandler(this.UCPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
