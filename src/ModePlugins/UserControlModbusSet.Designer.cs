namespace PlcConfigurationTool.ModePlugins
{
    partial class UserControlModbusSet
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.TabModbus = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.CbxModbusMode = new System.Windows.Forms.ComboBox();
            this.CbxSerialBaudRate = new System.Windows.Forms.ComboBox();
            this.CbxDataBit = new System.Windows.Forms.ComboBox();
            this.CbxStopBit = new System.Windows.Forms.ComboBox();
            this.CbxCheckBit = new System.Windows.Forms.ComboBox();
            this.NudSlaveID = new System.Windows.Forms.NumericUpDown();
            this.CbxModbusTer = new System.Windows.Forms.ComboBox();
            this.TbxSlaveIP = new System.Windows.Forms.TextBox();
            this.NudSlavePort = new System.Windows.Forms.NumericUpDown();
            this.NudSlaveNo = new System.Windows.Forms.NumericUpDown();
            this.NudPort = new System.Windows.Forms.NumericUpDown();
            this.NudNo = new System.Windows.Forms.NumericUpDown();
            this.TabModbus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlaveID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlavePort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlaveNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudNo)).BeginInit();
            this.SuspendLayout();
            // TabModbus
            this.TabModbus.BackColor = System.Drawing.Color.Transparent;
            this.TabModbus.ColumnCount = 3;
            this.TabModbus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.TabModbus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.TabModbus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TabModbus.Controls.Add(this.label1, 1, 1);
            this.TabModbus.Controls.Add(this.label2, 1, 2);
            this.TabModbus.Controls.Add(this.label3, 1, 3);
            this.TabModbus.Controls.Add(this.label4, 1, 4);
            this.TabModbus.Controls.Add(this.label5, 1, 5);
            this.TabModbus.Controls.Add(this.label6, 1, 6);
            this.TabModbus.Controls.Add(this.label7, 1, 7);
            this.TabModbus.Controls.Add(this.label8, 1, 8);
            this.TabModbus.Controls.Add(this.label9, 1, 9);
            this.TabModbus.Controls.Add(this.label10, 1, 10);
            this.TabModbus.Controls.Add(this.label11, 1, 11);
            this.TabModbus.Controls.Add(this.label12, 1, 12);
            this.TabModbus.Controls.Add(this.CbxModbusMode, 2, 1);
            this.TabModbus.Controls.Add(this.CbxSerialBaudRate, 2, 2);
            this.TabModbus.Controls.Add(this.CbxDataBit, 2, 3);
            this.TabModbus.Controls.Add(this.CbxStopBit, 2, 4);
            this.TabModbus.Controls.Add(this.CbxCheckBit, 2, 5);
            this.TabModbus.Controls.Add(this.NudSlaveID, 2, 6);
            this.TabModbus.Controls.Add(this.CbxModbusTer, 2, 7);
            this.TabModbus.Controls.Add(this.TbxSlaveIP, 2, 8);
            this.TabModbus.Controls.Add(this.NudSlavePort, 2, 9);
            this.TabModbus.Controls.Add(this.NudSlaveNo, 2, 10);
            this.TabModbus.Controls.Add(this.NudPort, 2, 11);
            this.TabModbus.Controls.Add(this.NudNo, 2, 12);
            this.TabModbus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabModbus.Location = new System.Drawing.Point(0, 0);
            this.TabModbus.Margin = new System.Windows.Forms.Padding(5);
            this.TabModbus.Name = "TabModbus";
            this.TabModbus.RowCount = 14;
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TabModbus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TabModbus.Size = new System.Drawing.Size(775, 522);
            this.TabModbus.TabIndex = 1;
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(70, 22);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "工作模式";
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(70, 62);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "波特率(bps)";
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(70, 102);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "数据位";
            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(70, 142);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(57, 20);
            this.label4.TabIndex = 4;
            this.label4.Text = "停止位";
            // label5
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(70, 182);
            this.label5.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 20);
            this.label5.TabIndex = 5;
            this.label5.Text = "校验位";
            // label6
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(70, 222);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 20);
            this.label6.TabIndex = 6;
            this.label6.Text = "从机ID";
            // label7
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(70, 262);
            this.label7.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(105, 20);
            this.label7.TabIndex = 13;
            this.label7.Text = "终端电阻使能";
            // label8
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(70, 302);
            this.label8.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 20);
            this.label8.TabIndex = 14;
            this.label8.Text = "从机IP地址";
            // label9
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(70, 342);
            this.label9.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(89, 20);
            this.label9.TabIndex = 15;
            this.label9.Text = "从机端口号";
            // label10
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(70, 382);
            this.label10.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(57, 20);
            this.label10.TabIndex = 16;
            this.label10.Text = "从机号";
            // label11
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(70, 422);
            this.label11.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(57, 20);
            this.label11.TabIndex = 17;
            this.label11.Text = "端口号";
            // label12
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(70, 462);
            this.label12.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 20);
            this.label12.TabIndex = 18;
            this.label12.Text = "从机号";
            // CbxModbusMode
            this.CbxModbusMode.BackColor = System.Drawing.SystemColors.Window;
            this.CbxModbusMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxModbusMode.FormattingEnabled = true;
            this.CbxModbusMode.Location = new System.Drawing.Point(275, 15);
            this.CbxModbusMode.Margin = new System.Windows.Forms.Padding(5);
            this.CbxModbusMode.Name = "CbxModbusMode";
            this.CbxModbusMode.Size = new System.Drawing.Size(345, 28);
            this.CbxModbusMode.TabIndex = 7;
            // CbxSerialBaudRate
            this.CbxSerialBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxSerialBaudRate.FormattingEnabled = true;
            this.CbxSerialBaudRate.Location = new System.Drawing.Point(275, 55);
            this.CbxSerialBaudRate.Margin = new System.Windows.Forms.Padding(5);
            this.CbxSerialBaudRate.Name = "CbxSerialBaudRate";
            this.CbxSerialBaudRate.Size = new System.Drawing.Size(345, 28);
            this.CbxSerialBaudRate.TabIndex = 8;
            // CbxDataBit
            this.CbxDataBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxDataBit.FormattingEnabled = true;
            this.CbxDataBit.Items.AddRange(new object[] {
            "8"});
            this.CbxDataBit.Location = new System.Drawing.Point(275, 95);
            this.CbxDataBit.Margin = new System.Windows.Forms.Padding(5);
            this.CbxDataBit.Name = "CbxDataBit";
            this.CbxDataBit.Size = new System.Drawing.Size(345, 28);
            this.CbxDataBit.TabIndex = 9;
            // CbxStopBit
            this.CbxStopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxStopBit.FormattingEnabled = true;
            this.CbxStopBit.Location = new System.Drawing.Point(275, 135);
            this.CbxStopBit.Margin = new System.Windows.Forms.Padding(5);
            this.CbxStopBit.Name = "CbxStopBit";
            this.CbxStopBit.Size = new System.Drawing.Size(345, 28);
            this.CbxStopBit.TabIndex = 10;
            // CbxCheckBit
            this.CbxCheckBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxCheckBit.FormattingEnabled = true;
            this.CbxCheckBit.Location = new System.Drawing.Point(275, 175);
            this.CbxCheckBit.Margin = new System.Windows.Forms.Padding(5);
            this.CbxCheckBit.Name = "CbxCheckBit";
            this.CbxCheckBit.Size = new System.Drawing.Size(345, 28);
            this.CbxCheckBit.TabIndex = 11;
            // NudSlaveID
            this.NudSlaveID.Location = new System.Drawing.Point(275, 215);
            this.NudSlaveID.Margin = new System.Windows.Forms.Padding(5);
            this.NudSlaveID.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.NudSlaveID.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NudSlaveID.Name = "NudSlaveID";
            this.NudSlaveID.Size = new System.Drawing.Size(347, 27);
            this.NudSlaveID.TabIndex = 19;
            this.NudSlaveID.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // CbxModbusTer
            this.CbxModbusTer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxModbusTer.FormattingEnabled = true;
            this.CbxModbusTer.Location = new System.Drawing.Point(275, 255);
            this.CbxModbusTer.Margin = new System.Windows.Forms.Padding(5);
            this.CbxModbusTer.Name = "CbxModbusTer";
            this.CbxModbusTer.Size = new System.Drawing.Size(345, 28);
            this.CbxModbusTer.TabIndex = 12;
            // TbxSlaveIP
            this.TbxSlaveIP.Location = new System.Drawing.Point(275, 295);
            this.TbxSlaveIP.Margin = new System.Windows.Forms.Padding(5);
            this.TbxSlaveIP.Name = "TbxSlaveIP";
            this.TbxSlaveIP.Size = new System.Drawing.Size(345, 27);
            this.TbxSlaveIP.TabIndex = 24;
            this.TbxSlaveIP.Text = "192.168.1.24";
            // NudSlavePort
            this.NudSlavePort.Location = new System.Drawing.Point(275, 335);
            this.NudSlavePort.Margin = new System.Windows.Forms.Padding(5);
            this.NudSlavePort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.NudSlavePort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NudSlavePort.Name = "NudSlavePort";
            this.NudSlavePort.Size = new System.Drawing.Size(347, 27);
            this.NudSlavePort.TabIndex = 20;
            this.NudSlavePort.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            // NudSlaveNo
            this.NudSlaveNo.Location = new System.Drawing.Point(275, 375);
            this.NudSlaveNo.Margin = new System.Windows.Forms.Padding(5);
            this.NudSlaveNo.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.NudSlaveNo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NudSlaveNo.Name = "NudSlaveNo";
            this.NudSlaveNo.Size = new System.Drawing.Size(347, 27);
            this.NudSlaveNo.TabIndex = 21;
            this.NudSlaveNo.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // NudPort
            this.NudPort.Location = new System.Drawing.Point(275, 415);
            this.NudPort.Margin = new System.Windows.Forms.Padding(5);
            this.NudPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.NudPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NudPort.Name = "NudPort";
            this.NudPort.Size = new System.Drawing.Size(347, 27);
            this.NudPort.TabIndex = 22;
            this.NudPort.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            // NudNo
            this.NudNo.Location = new System.Drawing.Point(275, 455);
            this.NudNo.Margin = new System.Windows.Forms.Padding(5);
            this.NudNo.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.NudNo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NudNo.Name = "NudNo";
            this.NudNo.Size = new System.Drawing.Size(347, 27);
            this.NudNo.TabIndex = 23;
            this.NudNo.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // UserControlModbusSet
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Controls.Add(this.TabModbus);
            this.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "UserControlModbusSet";
            this.Size = new System.Drawing.Size(775, 522);
            this.TabModbus.ResumeLayout(false);
            this.TabModbus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlaveID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlavePort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudSlaveNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudNo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel TabModbus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox CbxModbusMode;
        private System.Windows.Forms.ComboBox CbxSerialBaudRate;
        private System.Windows.Forms.ComboBox CbxDataBit;
        private System.Windows.Forms.ComboBox CbxStopBit;
        private System.Windows.Forms.ComboBox CbxCheckBit;
        private System.Windows.Forms.NumericUpDown NudSlaveID;
        private System.Windows.Forms.ComboBox CbxModbusTer;
        private System.Windows.Forms.TextBox TbxSlaveIP;
        private System.Windows.Forms.NumericUpDown NudSlavePort;
        private System.Windows.Forms.NumericUpDown NudSlaveNo;
        private System.Windows.Forms.NumericUpDown NudPort;
        private System.Windows.Forms.NumericUpDown NudNo;
    }
}
