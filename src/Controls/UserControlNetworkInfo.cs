/*
 * Shows a device's IP address, subnet mask and default gateway in three text boxes, and hands the
 * read and set actions to subscribers of its events. Addresses are converted between dotted text
 * and uint in little-endian order in both directions. Set IP sends nothing unless all three boxes
 * hold valid IPv4 text.
 */
using PlcConfigurationTool.Helpers;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PlcConfigurationTool.Controls
{
    /// <summary>
    /// 网络信息面板：显示设备的IP地址、子网掩码和默认网关；读取IP/设置IP按钮交给窗体执行
    /// </summary>
    public class UserControlNetworkInfo : UserControl
    {
        private TextBox[] TbxAddress;
        private Button BtnReadIP;
        private Button BtnSetIP;

        /// <summary>
        /// 点击读取IP
        /// </summary>
        public event Action ReadIPClicked;

        /// <summary>
        /// 点击设置IP（地址均为有效的IPv4）
        /// </summary>
        public event Action<NetworkInfo> SetIPClicked;

        public UserControlNetworkInfo()
        {
            InitializeComponent();
            BtnReadIP.Click += (s, e) => ReadIPClicked?.Invoke();
            BtnSetIP.Click += BtnSetIP_Click;
        }

        /// <summary>
        /// 显示网络信息（小端序地址）
        /// </summary>
        public void RefreshNetworkInfo(NetworkInfo info)
        {
            // The array order matches the text boxes and captions: address, mask, gateway.
            uint[] values = { info.IPAddress, info.SubnetMask, info.DefaultGateway };
            for (int i = 0; i < values.Length; i++)
            {
                TbxAddress[i].Text = Tools.UintToIPAddress(values[i], EnumByteOrder.LitEndian);
            }
        }

        private void BtnSetIP_Click(object sender, EventArgs e)
        {
            // 无效地址在发送前拒绝
            if (!TbxAddress.All(t => Tools.IsValidIPv4(t.Text)))
            {
                MessageBox.Show(this, UIHelper.TranslateToEnglish("IP地址无效"), UIHelper.TranslateToEnglish("提示"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // With no subscriber, the null-conditional invoke does nothing, so the click has no
            // effect.
            SetIPClicked?.Invoke(new NetworkInfo
            {
                IPAddress = Tools.IPAddressToUint(TbxAddress[0].Text, EnumByteOrder.LitEndian),
                SubnetMask = Tools.IPAddressToUint(TbxAddress[1].Text, EnumByteOrder.LitEndian),
                DefaultGateway = Tools.IPAddressToUint(TbxAddress[2].Text, EnumByteOrder.LitEndian)
            });
        }

        #region 界面设计
        private void InitializeComponent()
        {
            string[] captions = { "IP地址", "子网掩码", "默认网关" };
            TbxAddress = captions.Select((c, i) => new TextBox { Name = "TbxAddress" + i, Width = 200, Margin = new Padding(5) }).ToArray();
            BtnReadIP = new Button { Name = "BtnReadIP", Text = "读取IP", Width = 100, Height = 30 };
            BtnSetIP = new Button { Name = "BtnSetIP", Text = "设置IP", Width = 100, Height = 30 };
            SuspendLayout();
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(20, 10, 0, 0) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int row = 0; row < captions.Length; row++)
            {
                table.Controls.Add(new Label { Text = captions[row], AutoSize = true, Margin = new Padding(0, 10, 0, 0) }, 0, row);
                table.Controls.Add(TbxAddress[row], 1, row);
            }
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { BtnReadIP, BtnSetIP });
            table.Controls.Add(buttons, 1, captions.Length);
            // 
            // UserControlNetworkInfo
            // 
            Controls.Add(table);
            Font = new Font("宋体", 11F);
            Name = "UserControlNetworkInfo";
            Size = new Size(740, 300);
            ResumeLayout(false);
        }
        #endregion
    }
}
