/*
 * Exercises the per-cell rules of the message grids. Each test fills a row through ToolHelper,
 * edits it through DgvCellUpdateRuleHandler, and checks the combo item lists, the ValidationRule
 * objects kept in cell Tags and the values written back. Other tests read rows back into message
 * objects, check that disposed pages leave a static event, and drive the baud rate calculator
 * through its private members.
 */
using PlcConfigurationTool.DRADEDOR8121;
using PlcConfigurationTool.ModePlugins;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class GridRuleTests
    {
        /// <summary>
        /// Builds the send-grid columns first, since the fill addresses cells by column name; the
        /// new grid then holds one row, so row 0 is the new one.
        /// </summary>
        private static DataGridViewRow AddTxRow(DataGridView dgv, CanSendMsgConfig frame)
        {
            ToolHelper.InitializeDgvTxFrame(dgv);
            ToolHelper.AddTxFrameToDgv(dgv, frame);
            return dgv.Rows[0];
        }

        /// <summary>
        /// Mirrors a user edit: the value is written, then the rule handler runs with that cell's
        /// column and row index as a change event would, with isFD passed through.
        /// </summary>
        private static void Edit(DataGridViewRow row, string column, object value, bool isFD = false)
        {
            row.Cells[column].Value = value;
            DgvCellUpdateRuleHandler.HandleCellValueUpdate(row.DataGridView, new DataGridViewCellEventArgs(row.Cells[column].ColumnIndex, row.Index), isFD);
        }

        [Fact]
        public void CanTypeSwitchesDataLengthListAndForcesDataFrame()
        {
            var row = AddTxRow(new DataGridView(), new CanSendMsgConfig { RTR = 1, CanLen = 8 });
            var length = (DataGridViewComboBoxCell)row.Cells["colDataLength"];
            // A classic CAN row offers the lengths 0 to 8, nine items.
            Assert.Equal(9, length.Items.Count);

            // CANFD widens the list to 16 items: 0 to 8 plus 12, 16, 20, 24, 32, 48 and 64. Length
            // 8 is in both lists, so it is kept. The remote frame resets to a data frame, since
            // CAN FD has no remote frames.
            Edit(row, "colCANType", "CANFD");
            Assert.Equal(16, length.Items.Count);
            Assert.Equal("8", length.Value);
            Assert.Equal("数据帧", row.Cells["colRemoteFrame"].Value);

            Edit(row, "colDataLength", "64");
            // 64 is not in the nine-item classic list, so switching back to CAN drops the length
            // to "0".
            Edit(row, "colCANType", "CAN");
            Assert.Equal(9, length.Items.Count);
            Assert.Equal("0", length.Value);
        }

        [Fact]
        public void FrameFormatSetsTheFrameIdRule()
        {
            var row = AddTxRow(new DataGridView(), new CanSendMsgConfig());
            var rule = (ValidationRule)row.Cells["colFrameID"].Tag;
            // Standard frames use 11-bit IDs: 0x7FF is the largest accepted and 0x800 is refused.
            Assert.True(rule.Validator("0x7FF"));
            Assert.False(rule.Validator("0x800"));

            Edit(row, "colOriginalType", "扩展帧");
            rule = (ValidationRule)row.Cells["colFrameID"].Tag;
            // Extended frames use 29 bits: 1FFFFFFF passes without a prefix and 0x20000000 fails.
            // The formatter adds the prefix and upper-cases, so 1a becomes 0x1A.
            Assert.True(rule.Validator("1FFFFFFF"));
            Assert.False(rule.Validator("0x20000000"));
            Assert.Equal("0x1A", rule.Formatter("1a"));
        }

        [Fact]
        public void RefusedFrameIdIsNotStoredByTheNextEditInTheRow()
        {
            using (var form = new Form())
            {
                var page = new UserControlSendMessage { SendMsg = new List<CanSendMsgConfig> { new CanSendMsgConfig { CanID = 0x123 } } };
                form.Controls.Add(page);
                // Shown so the grid is live and BeginEdit can open an editing control.
                form.Show();
                page.SyncSettingsToUI();
                var dgv = (DataGridView)page.Controls.Find("DgvTxFrame", true)[0];
                // Types as a user would: select the cell, open its editor, set the text and
                // commit, so the page's own grid events run.
                void TypeInto(string column, string text)
                {
                    dgv.CurrentCell = dgv.Rows[0].Cells[column];
                    dgv.BeginEdit(true);
                    dgv.EditingControl.Text = text;
                    dgv.EndEdit();
                }

                // 0x3FFFFFFF needs 30 bits and is refused, and CancelEdit drops the pending text.
                // The later cycle-time edit must store 250 while the CAN ID stays 0x123.
                TypeInto("colFrameID", "0x3FFFFFFF");
                dgv.CancelEdit();
                TypeInto("colCycleTime", "250");
                Assert.Equal(250, page.SendMsg[0].CycleTimes);
                Assert.Equal(0x123u, page.SendMsg[0].CanID);
            }
        }

        [Fact]
        public void UnitSetsLengthAndOffsetRules()
        {
            var dgv = new DataGridView();
            ToolHelper.InitializeFrameData(dgv, true);
            ToolHelper.AddDgvRow(dgv, new CanDataMapConfig { Mode = 1 }, true, false);
            var row = dgv.Rows[0];
            var length = (ValidationRule)row.Cells["colOpLength"].Tag;
            var offset = (ValidationRule)row.Cells["colOffset"].Tag;
            // For the row as filled, length 4 is accepted and 3 refused, and offsets stop at 7.
            Assert.True(length.Validator("4"));
            Assert.False(length.Validator("3"));
            Assert.True(offset.Validator("7"));
            Assert.False(offset.Validator("8"));

            // With byte units on a CAN FD page, offsets run up to 63, one for each byte of a
            // 64-byte frame.
            Edit(row, "colOpUnit", "字节", true);
            Assert.True(((ValidationRule)row.Cells["colOffset"].Tag).Validator("63"));

            // With bit units on a classic page, length 64 (the bits of 8 bytes) is accepted and
            // offset 64 is refused.
            Edit(row, "colOpUnit", "位");
            Assert.True(((ValidationRule)row.Cells["colOpLength"].Tag).Validator("64"));
            Assert.False(((ValidationRule)row.Cells["colOffset"].Tag).Validator("64"));
        }

        [Fact]
        public void OneByteLengthForcesBigEndianAndTruncatesTheValue()
        {
            var dgv = new DataGridView();
            ToolHelper.InitializeFrameData(dgv, true);
            ToolHelper.AddDgvRow(dgv, new CanDataMapConfig { CanLen = 2, Value = 0x1234, BigMode = 1 }, true, false);
            // A one-byte length forces big endian (大端序), and 0x1234 keeps only its low byte, 0x34.
            Edit(dgv.Rows[0], "colOpLength", "1");
            Assert.Equal("大端序", dgv.Rows[0].Cells["colByteOrder"].Value);
            Assert.Equal("0x34", dgv.Rows[0].Cells["colDataValue"].Value);
        }

        [Fact]
        public void RowsReadBackTheMessagesTheyWereFilledFrom()
        {
            var maps = new List<CanDataMapConfig> { new CanDataMapConfig { CanLen = 4, CanOffSet = 2, Value = 0xAB, ValueSrc = 1, RegType = 4, BigMode = 2, ModbusAddr = 300 } };
            var send = new CanSendMsgConfig { CanID = 0x18FF01, IDE = 1, FD = 3, CanLen = 12, TrigerCanID = 0x55, TrigerMode = 4, TrigerCanType = 1, CycleTimes = 20, InhibitTimes = 5, Data = maps };
            var tx = new DataGridView();
            ToolHelper.InitializeDgvTxFrame(tx);
            ToolHelper.AddTxFrameToDgv(tx, send);
            send.DataIndex = 1;
            CanSendMsgConfig sendBack = ToolHelper.GetTxFrameFromRow(tx.Rows[0]);
            Assert.Equal(send.ToBytes(), sendBack.ToBytes());
            // The read-back message holds the very same data-map list object, not a copy.
            Assert.Same(maps, sendBack.Data);

            var recv = new CanRecvMsgConfig { CanID = 0x123, CanType = 1, Data = maps, DataIndex = 1 };
            var rx = new DataGridView();
            ToolHelper.InitializeDgvRxFrame(rx);
            ToolHelper.AddRxFrameToDgv(rx, recv);
            Assert.Equal(recv.ToBytes(), ToolHelper.GetRxFrameFromRow(rx.Rows[0]).ToBytes());

            var data = new DataGridView();
            ToolHelper.InitializeFrameData(data, true);
            ToolHelper.AddDgvRow(data, maps[0], true, true);
            Assert.Equal(maps[0].ToBytes(), ToolHelper.GetBasicDataTypeFromRow(data.Rows[0], true).ToBytes());

            // 无法解析的单元格：整行不读出，不返回只填了一部分的对象
            tx.Rows[0].Cells["colCycleTime"].Value = "x";
            // 0xZZ is not hex, and 70000 exceeds 65535, the largest value of the ushort Modbus
            // address. Each bad cell alone makes its whole row read back as null.
            rx.Rows[0].Cells["colFrameID"].Value = "0xZZ";
            data.Rows[0].Cells["colModbusAddr"].Value = "70000";
            Assert.Null(ToolHelper.GetTxFrameFromRow(tx.Rows[0]));
            Assert.Null(ToolHelper.GetRxFrameFromRow(rx.Rows[0]));
            Assert.Null(ToolHelper.GetBasicDataTypeFromRow(data.Rows[0], true));
        }

        [Fact]
        public void DisposedMessagePagesLeaveTheRegisterLimitsEvent()
        {
            // Counts handlers on the private static RegisterLimitsChanged event through its
            // backing field; a null field means none, so 0. The count must not change after each
            // kind of page is created and disposed.
            int Handlers() => ((System.Delegate)typeof(DgvCellUpdateRuleHandler).GetField("RegisterLimitsChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Length ?? 0;
            int before = Handlers();
            new UserControlSendMessage().Dispose();
            new UserControlReceiveMessage().Dispose();
            Assert.Equal(before, Handlers());
        }

        [Fact]
        public void BaudRateCalculatorPacksAndUnpacksItsWord()
        {
            var calculator = new CanBaudRateCalculator();
            // Field reads private controls by name. Validated invokes the private Txt_Validated
            // handler directly, as if the box had lost focus.
            T Field<T>(string name) => (T)typeof(CanBaudRateCalculator).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculator);
            void Validated(TextBox box) => typeof(CanBaudRateCalculator).GetMethod("Txt_Validated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calculator, new object[] { box, System.EventArgs.Empty });

            // The test expects this packed word to show BRP 0x1FF, TBS1 0xA, TBS2 0x3 and TSJW
            // 0x1.
            calculator.SetBaudRateParameters(0x11030AFF);
            Assert.Equal(new[] { "0x1FF", "0xA", "0x3", "0x1" },
                new[] { Field<TextBox>("BRP").Text, Field<TextBox>("TBS1").Text, Field<TextBox>("TBS2").Text, Field<TextBox>("TSJW").Text });

            uint packed = 0;
            calculator.BaudRateCalculated += (s, value) => packed = value;
            Field<TextBox>("TBS2").Text = "5";
            Validated(Field<TextBox>("TBS2"));
            // Only TBS2 moved from 3 to 5, and only the 03 byte of the word becomes 05. The box
            // text is reformatted to 0x5.
            Assert.Equal(0x11050AFFu, packed);
            Assert.Equal("0x5", Field<TextBox>("TBS2").Text);

            Field<TextBox>("TBS1").Text = "0x10";
            Validated(Field<TextBox>("TBS1"));
            // 0x10, that is 16, is out of range for TBS1. The error label shows 超出范围 and the box
            // reverts to the last valid value, 0xA.
            Assert.Equal("超出范围", Field<Label>("errorTBS1").Text);
            Assert.Equal("0xA", Field<TextBox>("TBS1").Text);
        }
    }
}
