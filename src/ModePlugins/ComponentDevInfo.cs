/*
 * Shows five device details (model, hardware version, serial number, firmware name, firmware
 * version) in a fixed-size group box, each as a caption label beside a text box. The constructor
 * builds the layout once through InitializeComponent. The string properties read and write the
 * text boxes directly. SetLabelTexts can replace captions, the ReadOnly properties switch editing
 * per box, and the events hand subscribers straight to each box's TextChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool.ModePlugins
{
    public class ComponentDevInfo : GroupBox
    {
        private TextBox TxtFirVersion;
        private TextBox TxtFirName;
        private TextBox TxtDevSN;
        private TextBox TxtHarVersion;
        private TextBox TxtDevModel;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label label1;
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;


        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceModel
        {
            get { return TxtDevModel.Text; }
            // A null or empty value is stored as "--", so the getter then returns "--" and not
            // what was set: setting "" and reading back gives "--". The other four string
            // properties behave the same way.
            set { TxtDevModel.Text = string.IsNullOrEmpty(value) ? "--" : value; }

            
        }

        /// <summary>
        /// 硬件版本
        /// </summary>
        public string HardwareVersion
        {
            get { return TxtHarVersion.Text; }
            set { TxtHarVersion.Text = string.IsNullOrEmpty(value) ? "--" : value; }

            
        }

        /// <summary>
        /// 设备SN
        /// </summary>
        public string DeviceSN
        {
            get { return TxtDevSN.Text; }
            set { TxtDevSN.Text = string.IsNullOrEmpty(value) ? "--" : value; }

            
        }

        /// <summary>
        /// 固件名称
        /// </summary>
        public string FirmwareName
        {
            get { return TxtFirName.Text; }
            set { TxtFirName.Text = string.IsNullOrEmpty(value) ? "--" : value; }

            
        }

        /// <summary>
        /// 固件版本
        /// </summary>
        public string FirmwareVersion
        {
            get { return TxtFirVersion.Text; }
            set { TxtFirVersion.Text = string.IsNullOrEmpty(value) ? "--" : value; }

            
        }

        #region 设计器
        /// <summary>
        /// Rows are 37 px apart, with labels at y = 23, 60, 97, 134, 171. Each text box sits at x =
        /// 105 and 3 px above its label (20 vs 23) so the two line up. Every box starts read-only,
        /// grey and showing "--". SuspendLayout and ResumeLayout wrap the setup so layout runs once
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.TxtDevModel = new System.Windows.Forms.TextBox();
            this.TxtHarVersion = new System.Windows.Forms.TextBox();
            this.TxtDevSN = new System.Windows.Forms.TextBox();
            this.TxtFirName = new System.Windows.Forms.TextBox();
            this.TxtFirVersion = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // this
            //
            this.Font = new System.Drawing.Font("宋体", 11F);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(301, 206);
            this.Text = "设备信息";
            
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 23);
            this.label1.Text = "设备型号：";
            this.label1.Font = new System.Drawing.Font("宋体", 11F);

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 60);
            this.label2.Text = "硬件版本：";
            this.label2.Font = new System.Drawing.Font("宋体", 11F);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 97);
            this.label3.Text = "设 备 SN ：";
            this.label3.Font = new System.Drawing.Font("宋体", 11F);

            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 134);
            this.label4.Text = "固件名称：";
            this.label4.Font = new System.Drawing.Font("宋体", 11F);
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 171);
            this.label5.Text = "固件版本：";
            this.label5.Font = new System.Drawing.Font("宋体", 11F);
            this.TxtDevModel.Location = new System.Drawing.Point(105, 20);
            this.TxtDevModel.Size = new System.Drawing.Size(180, 25);
            this.TxtDevModel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtDevModel.Font = new System.Drawing.Font("宋体", 10F);
            this.TxtDevModel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.TxtDevModel.ReadOnly = true;
            this.TxtDevModel.Text = "--";

            this.TxtHarVersion.Location = new System.Drawing.Point(105, 57);
            this.TxtHarVersion.Size = new System.Drawing.Size(180, 25);
            this.TxtHarVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtHarVersion.Font = new System.Drawing.Font("宋体", 10F);
            this.TxtHarVersion.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.TxtHarVersion.ReadOnly = true;
            this.TxtHarVersion.Text = "--";
            this.TxtDevSN.Location = new System.Drawing.Point(105, 94);
            this.TxtDevSN.Size = new System.Drawing.Size(180, 25);
            this.TxtDevSN.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtDevSN.Font = new System.Drawing.Font("宋体", 10F);
            this.TxtDevSN.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.TxtDevSN.ReadOnly = true;
            this.TxtDevSN.Text = "--";

            this.TxtFirName.Location = new System.Drawing.Point(105, 131);
            this.TxtFirName.Size = new System.Drawing.Size(180, 25);
            this.TxtFirName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtFirName.Font = new System.Drawing.Font("宋体", 10F);
            this.TxtFirName.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.TxtFirName.ReadOnly = true;
            this.TxtFirName.Text = "--";
            this.TxtFirVersion.Location = new System.Drawing.Point(105, 168);
            this.TxtFirVersion.Size = new System.Drawing.Size(180, 25);
            this.TxtFirVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtFirVersion.Font = new System.Drawing.Font("宋体", 10F);
            this.TxtFirVersion.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.TxtFirVersion.ReadOnly = true;
            this.TxtFirVersion.Text = "--";
            //
            // ComponentDevInfo
            //
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label1,
                this.label2,
                this.label3,
                this.label4,
                this.label5,
                this.TxtDevModel,
                this.TxtHarVersion,
                this.TxtDevSN,
                this.TxtFirName,
                this.TxtFirVersion });

            this.ResumeLayout(true);
            this.PerformLayout();

        }
        #endregion
        #region 构造函数

        public ComponentDevInfo()
        {
            // All child controls exist only after this call, so the properties, events and
            // SetLabelTexts must not be used on a partly built instance.
            InitializeComponent(); // 初始化组件
        }

        /// <summary>
        /// 设置标签文本
        /// </summary>
        public void SetLabelTexts(string label1Text, string label2Text, string label3Text, string label4Text, string label5Text)
        {
            // A null or empty argument leaves that caption as it is, so a caller can pass null for
            // any label it does not want to change.
            try
            {
                // 设置标签文本
                if (!string.IsNullOrEmpty(label1Text))
                {
                    label1.Text = label1Text;
                }
                
                if (!string.IsNullOrEmpty(label2Text))
                {
                    label2.Text = label2Text;
                }
                
                if (!string.IsNullOrEmpty(label3Text))
                {
                    label3.Text = label3Text;
                }
                
                if (!string.IsNullOrEmpty(label4Text))
                {
                    label4.Text = label4Text;
                }
                
                if (!string.IsNullOrEmpty(label5Text))
                {
                    label5.Text = label5Text;
                }
                
                Console.WriteLine("标签文本已成功设置");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"设置标签文本时出错: {ex.Message}");
                // After logging, the exception is rethrown, so callers still see the failure;
                // labels set before the failing one keep their new text.
                throw;
            }
        }

        #endregion



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base dispose also releases the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }
        
        #region 只读属性控制
        
        /// <summary>
        /// 设备型号文本框是否只读
        /// </summary>
        public bool DeviceModelReadOnly
        {
            get { return TxtDevModel.ReadOnly; }
            // Making a box editable does not change its grey BackColor from InitializeComponent.
            set { TxtDevModel.ReadOnly = value; }
        }
        
        /// <summary>
        /// 硬件版本文本框是否只读
        /// </summary>
        public bool HardwareVersionReadOnly
        {
            get { return TxtHarVersion.ReadOnly; }
            set { TxtHarVersion.ReadOnly = value; }
        }
        
        /// <summary>
        /// 设备SN文本框是否只读
        /// </summary>
        public bool DeviceSNReadOnly
        {
            get { return TxtDevSN.ReadOnly; }
            set { TxtDevSN.ReadOnly = value; }
        }
        
        /// <summary>
        /// 固件名称文本框是否只读
        /// </summary>
        public bool FirmwareNameReadOnly
        {
            get { return TxtFirName.ReadOnly; }
            set { TxtFirName.ReadOnly = value; }
        }
        
        /// <summary>
        /// 固件版本文本框是否只读
        /// </summary>
        public bool FirmwareVersionReadOnly
        {
            get { return TxtFirVersion.ReadOnly; }
            set { TxtFirVersion.ReadOnly = value; }
        }
        
        // 事件定义 - 实时检测文本框变化
        
        /// <summary>
        /// 设备型号变化时触发
        /// </summary>
        public event EventHandler DeviceModelTextChanged
        {
            // The handler is attached to the inner text box, so its sender is that TextBox and not
            // this group box. It also fires when the DeviceModel setter writes, including when it
            // writes "--".
            add { TxtDevModel.TextChanged += value; }
            remove { TxtDevModel.TextChanged -= value; }
        }
        
        /// <summary>
        /// 硬件版本变化时触发
        /// </summary>
        public event EventHandler HardwareVersionTextChanged
        {
            add { TxtHarVersion.TextChanged += value; }
            remove { TxtHarVersion.TextChanged -= value; }
        }
        
        /// <summary>
        /// 设备SN变化时触发
        /// </summary>
        public event EventHandler DeviceSNTextChanged
        {
            add { TxtDevSN.TextChanged += value; }
            remove { TxtDevSN.TextChanged -= value; }
        }
        
        /// <summary>
        /// 固件名称变化时触发
        /// </summary>
        public event EventHandler FirmwareNameTextChanged
        {
            add { TxtFirName.TextChanged += value; }
            remove { TxtFirName.TextChanged -= value; }
        }
        
        /// <summary>
        /// 固件版本变化时触发
        /// </summary>
        public event EventHandler FirmwareVersionTextChanged
        {
            add { TxtFirVersion.TextChanged += value; }
            remove { TxtFirVersion.TextChanged -= value; }
        }
        
        #endregion
    }
}
