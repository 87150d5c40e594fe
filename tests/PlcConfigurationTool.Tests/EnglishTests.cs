/*
 * Loads the shipped Chinese-to-English translation table before each test and empties it
 * afterwards. The tests check three things: enum texts used by grids and combo boxes translate and
 * translate back, a send-message row filled while English is loaded reads back into the same
 * message, and the channel status text holds no Chinese. xUnit builds a new instance for each
 * test, so the constructor and Dispose run around every test.
 */
using PlcConfigurationTool.DRADEDOR8121;
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    /// <summary>
    /// 测试配置文件的语言为English：这里加载随程序发布的translations.xml，结束后清空翻译
    /// </summary>
    public class EnglishTests : IDisposable
    {
        public EnglishTests()
        {
            // Fails at construction if the resource did not load, so no test runs against an empty
            // table.
            UIHelper.LoadTranslationFromResource();
            Assert.True(UIHelper.IsTranslationLoaded);
        }

        /// <summary>
        /// Reaches the private static dictionary and the non-public setter of IsTranslationLoaded
        /// by reflection. Without this reset the table would stay loaded for later tests in the
        /// same process.
        /// </summary>
        public void Dispose()
        {
            ((Dictionary<string, string>)typeof(UIHelper).GetField("_chineseToEnglishDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            typeof(UIHelper).GetProperty("IsTranslationLoaded").GetSetMethod(true).Invoke(null, new object[] { false });
        }

        [Fact]
        public void EveryEnumTextOfTheGridsAndCombosHasAnEnglishEntryThatReadsBack()
        {
            Type[] enums =
            {
                typeof(EnumModbus.EnumFrameFormat), typeof(EnumModbus.EnumFrameType), typeof(EnumModbus.EnumCanType), typeof(EnumModbus.EnumTriggerMode),
                typeof(EnumModbus.EnumUnitType), typeof(EnumModbus.EnumDataSource), typeof(EnumModbus.EnumRegisterType), typeof(EnumModbus.EnumByteOrder),
                typeof(EnumModbus.EnumModbusMode), typeof(EnumModbus.EnumSerialBaudRate), typeof(EnumModbus.EnumStopBit), typeof(EnumModbus.EnumParityBit),
                typeof(EnumModbus.EnumBool), typeof(EnumModbus.EnumBaudRate), typeof(EnumModbus.EnumDataBaudRate), typeof(EnumModbus.EnumCanFDStandard),
                typeof(EnumBaudRate), typeof(EnumDataBaudRate), typeof(EnumBusStatus), typeof(EnumACTStatus), typeof(EnumErrorCode),
            };
            foreach (string text in enums.SelectMany(t => Enum.GetValues(t).Cast<Enum>()).Select(Tools.GetEnumDescription))
            {
                string english = UIHelper.TranslateToEnglish(text);
                // Only texts holding a character from the CJK Unified Ideographs block, U+4E00 to
                // U+9FFF, must change. A text without one may translate to itself.
                if (text.Any(c => c >= 0x4E00 && c <= 0x9FFF)) Assert.NotEqual(text, english);
                // Every text must come back unchanged from English, so two Chinese texts sharing
                // one English entry would fail here.
                Assert.Equal(text, UIHelper.TranslateToChinese(english));
            }
        }

        [Fact]
        public void SendRowBuiltInEnglishReadsBackToTheSameMessage()
        {
            var frame = new CanSendMsgConfig { CanID = 0x1234567, IDE = 1, FD = 1, CanLen = 12, TrigerMode = 4, TrigerCanType = 1 };
            var dgv = new DataGridView();
            DRADEDOR8121.ToolHelper.InitializeDgvTxFrame(dgv);
            DRADEDOR8121.ToolHelper.AddTxFrameToDgv(dgv, frame);
            DataGridViewRow row = dgv.Rows[0];

            Assert.Equal("Extended Frame", row.Cells["colOriginalType"].Value);
            Assert.Equal("ID Trigger", row.Cells["colTriggerMode"].Value);
            foreach (DataGridViewComboBoxCell cell in row.Cells.OfType<DataGridViewComboBoxCell>())
            {
                // The grid raises DataError for a combo cell whose value is not among its items,
                // so every value the row holds must also be one of its items.
                Assert.Contains(cell.Value, cell.Items.Cast<object>());
            }
            // Compares the serialised original with the serialised read-back, so any field lost on
            // its way through the English cells fails the test.
            Assert.Equal(frame.ToBytes(), DRADEDOR8121.ToolHelper.GetTxFrameFromRow(row).ToBytes());
        }

        [Theory]
        [InlineData(0x00010000u)]
        [InlineData(0x00000000u)]
        public void ChannelStatusTextWithTheClockBitSetOrClearHasNoChinese(uint busStatus)
        {
            var page = new UserCanChannelStatus { Status = new CanStatusConfig { BusStatus = busStatus } };
            page.SyncSettingsToUI();
            string text = page.Controls.Find("LabDescription", true)[0].Text;

            Assert.Contains("(CCC)", text);
            // Checked with the bit both set and clear; neither description may keep a character
            // from U+4E00 to U+9FFF.
            Assert.DoesNotContain(text, c => c >= 0x4E00 && c <= 0x9FFF);
        }
    }
}
