using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool.ModePlugins
{
    partial class UserControlReceiveMessage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SctRx = new SplitContainer();
            tableLayoutPanel3 = new TableLayoutPanel();
            DgvRxFrame = new DataGridView();
            BtnAddRx = new Button();
            DgvRxFrameData = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)SctRx).BeginInit();
            SctRx.Panel1.SuspendLayout();
            SctRx.Panel2.SuspendLayout();
            SctRx.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrame).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrameData).BeginInit();
            SuspendLayout();
            // 
            // SctRx
            // 
            SctRx.BackColor = SystemColors.Control;
            SctRx.Dock = DockStyle.Fill;
            SctRx.Location = new Point(0, 0);
            SctRx.Margin = new Padding(4, 5, 4, 5);
            SctRx.Name = "SctRx";
            SctRx.Orientation = Orientation.Horizontal;
            // 
            // SctRx.Panel1
            // 
            SctRx.Panel1.AutoScroll = true;
            SctRx.Panel1.BackColor = Color.Transparent;
            SctRx.Panel1.Controls.Add(tableLayoutPanel3);
            // 
            // SctRx.Panel2
            // 
            SctRx.Panel2.AutoScroll = true;
            SctRx.Panel2.BackColor = Color.Transparent;
            SctRx.Panel2.Controls.Add(DgvRxFrameData);
            SctRx.Size = new Size(662, 397);
            SctRx.SplitterDistance = 188;
            SctRx.SplitterWidth = 7;
            SctRx.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(DgvRxFrame, 0, 1);
            tableLayoutPanel3.Controls.Add(BtnAddRx, 0, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(0, 0);
            tableLayoutPanel3.Margin = new Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 2;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new Size(662, 188);
            tableLayoutPanel3.TabIndex = 2;
            // 
            // DgvRxFrame
            // 
            DgvRxFrame.AllowUserToAddRows = false;
            DgvRxFrame.AllowUserToDeleteRows = false;
            DgvRxFrame.AllowUserToResizeColumns = false;
            DgvRxFrame.AllowUserToResizeRows = false;
            DgvRxFrame.BackgroundColor = SystemColors.Window;
            DgvRxFrame.BorderStyle = BorderStyle.None;
            DgvRxFrame.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvRxFrame.Dock = DockStyle.Fill;
            DgvRxFrame.EditMode = DataGridViewEditMode.EditOnEnter;
            DgvRxFrame.Location = new Point(0, 30);
            DgvRxFrame.Margin = new Padding(0);
            DgvRxFrame.MultiSelect = false;
            DgvRxFrame.Name = "DgvRxFrame";
            DgvRxFrame.RowHeadersVisible = false;
            DgvRxFrame.RowTemplate.Height = 23;
            DgvRxFrame.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvRxFrame.Size = new Size(662, 158);
            DgvRxFrame.TabIndex = 0;
            // 
            // BtnAddRx
            // 
            BtnAddRx.Location = new Point(0, 0);
            BtnAddRx.Margin = new Padding(0);
            BtnAddRx.Name = "BtnAddRx";
            BtnAddRx.Size = new Size(109, 30);
            BtnAddRx.TabIndex = 1;
            BtnAddRx.Text = "添加";
            BtnAddRx.UseVisualStyleBackColor = true;
            // 
            // DgvRxFrameData
            // 
            DgvRxFrameData.AllowUserToAddRows = false;
            DgvRxFrameData.AllowUserToDeleteRows = false;
            DgvRxFrameData.AllowUserToResizeColumns = false;
            DgvRxFrameData.AllowUserToResizeRows = false;
            DgvRxFrameData.BackgroundColor = SystemColors.Window;
            DgvRxFrameData.BorderStyle = BorderStyle.None;
            DgvRxFrameData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvRxFrameData.Dock = DockStyle.Fill;
            DgvRxFrameData.Location = new Point(0, 0);
            DgvRxFrameData.Margin = new Padding(4, 5, 4, 5);
            DgvRxFrameData.MultiSelect = false;
            DgvRxFrameData.Name = "DgvRxFrameData";
            DgvRxFrameData.RowHeadersVisible = false;
            DgvRxFrameData.RowTemplate.Height = 23;
            DgvRxFrameData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvRxFrameData.Size = new Size(662, 202);
            DgvRxFrameData.TabIndex = 1;
            // 
            // UserControlReceiveMessage
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SctRx);
            Font = new Font("Segoe UI", 11F);
            Margin = new Padding(4, 5, 4, 5);
            Name = "UserControlReceiveMessage";
            Size = new Size(662, 397);
            SctRx.Panel1.ResumeLayout(false);
            SctRx.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SctRx).EndInit();
            SctRx.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DgvRxFrame).EndInit();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrameData).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private SplitContainer SctRx;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.DataGridView DgvRxFrame;
        private System.Windows.Forms.Button BtnAddRx;
        private DataGridView DgvRxFrameData;
    }
}
