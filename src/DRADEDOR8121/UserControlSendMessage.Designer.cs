namespace PlcConfigurationTool.DRADEDOR8121
{
    partial class UserControlSendMessage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            DgvCellUpdateRuleHandler.RegisterLimitsChanged -= DgvCellUpdateRuleHandler_RegisterLimitsChanged;
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.DgvTxFrameData = new System.Windows.Forms.DataGridView();
            this.SctTx = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.DgvTxFrame = new System.Windows.Forms.DataGridView();
            this.BtnAddTx = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DgvTxFrameData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SctTx)).BeginInit();
            this.SctTx.Panel1.SuspendLayout();
            this.SctTx.Panel2.SuspendLayout();
            this.SctTx.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvTxFrame)).BeginInit();
            this.SuspendLayout();
            // 
            // DgvTxFrameData
            // 
            this.DgvTxFrameData.AllowUserToAddRows = false;
            this.DgvTxFrameData.AllowUserToDeleteRows = false;
            this.DgvTxFrameData.AllowUserToResizeColumns = false;
            this.DgvTxFrameData.AllowUserToResizeRows = false;
            this.DgvTxFrameData.BackgroundColor = System.Drawing.SystemColors.Window;
            this.DgvTxFrameData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DgvTxFrameData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvTxFrameData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DgvTxFrameData.Location = new System.Drawing.Point(0, 0);
            this.DgvTxFrameData.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DgvTxFrameData.MultiSelect = false;
            this.DgvTxFrameData.Name = "DgvTxFrameData";
            this.DgvTxFrameData.RowHeadersVisible = false;
            this.DgvTxFrameData.RowTemplate.Height = 23;
            this.DgvTxFrameData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvTxFrameData.Size = new System.Drawing.Size(629, 193);
            this.DgvTxFrameData.TabIndex = 1;
            // 
            // SctTx
            // 
            this.SctTx.BackColor = System.Drawing.SystemColors.Control;
            this.SctTx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SctTx.Location = new System.Drawing.Point(0, 0);
            this.SctTx.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SctTx.Name = "SctTx";
            this.SctTx.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SctTx.Panel1
            // 
            this.SctTx.Panel1.AutoScroll = true;
            this.SctTx.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.SctTx.Panel1.Controls.Add(this.tableLayoutPanel3);
            this.SctTx.Panel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            // 
            // SctTx.Panel2
            // 
            this.SctTx.Panel2.AutoScroll = true;
            this.SctTx.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.SctTx.Panel2.Controls.Add(this.DgvTxFrameData);
            this.SctTx.Size = new System.Drawing.Size(629, 378);
            this.SctTx.SplitterDistance = 178;
            this.SctTx.SplitterWidth = 7;
            this.SctTx.TabIndex = 3;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.DgvTxFrame, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.BtnAddTx, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(629, 173);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // DgvTxFrame
            // 
            this.DgvTxFrame.AllowUserToAddRows = false;
            this.DgvTxFrame.AllowUserToDeleteRows = false;
            this.DgvTxFrame.AllowUserToResizeColumns = false;
            this.DgvTxFrame.AllowUserToResizeRows = false;
            this.DgvTxFrame.BackgroundColor = System.Drawing.SystemColors.Window;
            this.DgvTxFrame.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DgvTxFrame.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvTxFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DgvTxFrame.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DgvTxFrame.Location = new System.Drawing.Point(0, 30);
            this.DgvTxFrame.Margin = new System.Windows.Forms.Padding(0);
            this.DgvTxFrame.MultiSelect = false;
            this.DgvTxFrame.Name = "DgvTxFrame";
            this.DgvTxFrame.RowHeadersVisible = false;
            this.DgvTxFrame.RowTemplate.Height = 23;
            this.DgvTxFrame.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvTxFrame.Size = new System.Drawing.Size(629, 143);
            this.DgvTxFrame.TabIndex = 0;
            // 
            // BtnAddTx
            // 
            this.BtnAddTx.Location = new System.Drawing.Point(0, 0);
            this.BtnAddTx.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAddTx.Name = "BtnAddTx";
            this.BtnAddTx.Size = new System.Drawing.Size(109, 30);
            this.BtnAddTx.TabIndex = 1;
            this.BtnAddTx.Text = "添加";
            this.BtnAddTx.UseVisualStyleBackColor = true;
            // 
            // UserControlSendMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SctTx);
            this.Font = new System.Drawing.Font("宋体", 11F);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "UserControlSendMessage";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.Size = new System.Drawing.Size(629, 388);
            ((System.ComponentModel.ISupportInitialize)(this.DgvTxFrameData)).EndInit();
            this.SctTx.Panel1.ResumeLayout(false);
            this.SctTx.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SctTx)).EndInit();
            this.SctTx.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DgvTxFrame)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView DgvTxFrameData;
        private System.Windows.Forms.SplitContainer SctTx;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.DataGridView DgvTxFrame;
        private System.Windows.Forms.Button BtnAddTx;
    }
}
