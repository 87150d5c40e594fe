/*
 * Holds the application's static UI helpers: Chinese-to-English text translation and colour themes
 * for WinForms controls. LoadTranslationFromResource fills a shared dictionary from an XML file,
 * and every Translate method reads from that dictionary. TranslateControlToEnglish walks a control
 * tree and rewrites display text in place. The theme colour properties are recomputed from
 * CurrentTheme on every read. The Set*Color methods copy those values onto controls, so changing
 * the theme only shows on controls that are styled again afterwards.
 */
using PlcConfigurationTool.ModePlugins;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// All members are static, so the translation dictionary, the loaded flag and CurrentTheme are
    /// one shared state for the whole process.
    /// </summary>
    internal class UIHelper
    {
        #region 翻译相关方法

        /// <summary>
        /// True only after a load that added at least one entry; GetTranslation and both
        /// control-translation entry points do nothing while it is false.
        /// </summary>
        public static bool IsTranslationLoaded { get; private set; } = false;

        /// <summary>
        /// Does a single trimmed exact lookup with no prefix or substring fallback, unlike
        /// TranslateToEnglish. A key that is missing, null or empty comes back unchanged.
        /// </summary>
        public static string GetTranslation(string chineseKey)
        {
            if (string.IsNullOrEmpty(chineseKey) || !IsTranslationLoaded)
                return chineseKey;

            string result;
            // The key is trimmed before lookup, so "  设置 " finds an entry stored as "设置" because
            // the loader also stores trimmed keys; the returned value is the stored English text,
            // not padded.
            if (_chineseToEnglishDictionary.TryGetValue(chineseKey.Trim(), out result))
            {
                return result;
            }

            return chineseKey;
        }

        /// <summary>
        /// Rebuilds the dictionary from translations.xml in the application base directory. Every
        /// failure is reported with a message box and the console instead of being thrown to the
        /// caller, so callers must check IsTranslationLoaded to know whether it worked.
        /// </summary>
        public static void LoadTranslationFromResource()
        {
            try
            {
                // The dictionary is emptied first, so a reload replaces every entry rather than
                // merging with the earlier ones.
                _chineseToEnglishDictionary.Clear();

                // In Chinese mode the method returns with an empty dictionary and never touches
                // the file.
                if (AppSettings.Instance().IsChineseLanguage) return;

                // 从应用程序目录加载文件
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                string translationFilePath = Path.Combine(appPath, "translations.xml");

                // A missing file shows an error and returns before any parsing, leaving the
                // dictionary empty.
                if (!File.Exists(translationFilePath))
                {
                    MessageBox.Show($"翻译文件不存在: {translationFilePath}", "错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // These console lines are diagnostics only; nothing reads them back.
                Console.WriteLine($"尝试加载翻译文件: {translationFilePath}");

                // 直接读取并解析整个文件
                string xmlContent = File.ReadAllText(translationFilePath, System.Text.Encoding.UTF8);
                Console.WriteLine($"文件大小: {xmlContent.Length} 字符");
                Console.WriteLine($"前50个字符: {xmlContent.Substring(0, Math.Min(50, xmlContent.Length))}");

                // 清除可能的BOM和不可见字符
                xmlContent = xmlContent.TrimStart('\uFEFF', '\uFFFE').TrimStart(); // 移除BOM和开头的空白

                // Text that is empty after the BOM and leading whitespace are removed is turned
                // into an exception, so it reaches the same catch block and message box as a parse
                // error.
                if (string.IsNullOrWhiteSpace(xmlContent))
                {
                    throw new Exception("翻译文件内容为空");
                }

                // 确保有XML声明
                if (!xmlContent.TrimStart().StartsWith("<?xml"))
                {
                    // Only prepended when missing.
                    xmlContent = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + xmlContent.TrimStart();
                }

                // The XML is parsed from the in-memory string, so the declaration added above only
                // has to make the text well-formed; the characters are already decoded as UTF-8 by
                // ReadAllText.
                using (StringReader reader = new StringReader(xmlContent))
                {
                    XDocument doc = XDocument.Load(reader);

                    // 查找所有 Translation 元素
                    var translations = doc.Descendants("Translation");
                    int loadedCount = 0;

                    // Descendants matches Translation elements at any depth. Each one needs direct
                    // Chinese and English children; an entry missing either child is skipped
                    // without comment.
                    foreach (var translation in translations)
                    {
                        var chineseElement = translation.Element("Chinese");
                        var englishElement = translation.Element("English");

                        if (chineseElement != null && englishElement != null)
                        {
                            // Both sides are trimmed before storing. This is why GetTranslation
                            // and TranslateToEnglish can find keys written with surrounding
                            // whitespace in the file.
                            string chinese = chineseElement.Value?.Trim();
                            string english = englishElement.Value?.Trim();

                            if (!string.IsNullOrEmpty(chinese) && !string.IsNullOrEmpty(english))
                            {
                                // When the same Chinese text appears twice, the first entry in
                                // document order wins and later ones are not counted in
                                // loadedCount.
                                if (!_chineseToEnglishDictionary.ContainsKey(chinese))
                                {
                                    _chineseToEnglishDictionary.Add(chinese, english);
                                    loadedCount++;
                                }
                            }
                        }
                    }

                    // A file that parses but yields no usable pair leaves the flag false, which
                    // disables the control-translation methods.
                    IsTranslationLoaded = _chineseToEnglishDictionary.Count > 0;
                    Console.WriteLine($"已加载 {loadedCount} 条翻译记录");
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or parsing ends here. Entries added before the
                // failure stay in the dictionary, but IsTranslationLoaded keeps its earlier value
                // because the assignment above was never reached.
                string errorMsg = $"解析翻译文件失败: {ex.Message}\n\n" +
                                $"错误类型: {ex.GetType().Name}\n\n" +
                                "确保翻译文件格式正确，包含有效的XML内容。";

                MessageBox.Show(errorMsg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine($"详细错误: {ex}");
            }
        }

        /// <summary>
        /// Tries three lookups in order and returns the first hit: the exact text, then the trimmed
        /// text, then prefix-aware matching. Unlike GetTranslation it does not check
        /// IsTranslationLoaded; with an empty dictionary every step misses and the input comes
        /// back.
        /// </summary>
        public static string TranslateToEnglish(string chineseText)
        {
            if (string.IsNullOrEmpty(chineseText))
                return chineseText;

            // 1. 首先尝试直接查找（保留原始格式）
            string result;
            // The untrimmed lookup comes first so that a key stored with exact spacing still
            // matches before any rewriting.
            if (_chineseToEnglishDictionary.TryGetValue(chineseText, out result))
            {
                return result;
            }

            // 2. 尝试使用Trim()后的版本
            string trimmedText = chineseText.Trim();
            if (_chineseToEnglishDictionary.TryGetValue(trimmedText, out result))
            {
                return result;
            }

            // 3. 使用智能翻译（考虑前缀如"上传"）
            string smartTranslated = SmartTranslateWithPrefix(chineseText);
            // SmartTranslateWithPrefix returns its input when nothing matched, so a
            // reference-inequality check is enough to tell that some part was translated.
            if (smartTranslated != chineseText)
            {
                return smartTranslated;
            }

            return chineseText;
        }

        /// <summary>
        /// Does a reverse lookup by scanning every entry for an exact, untrimmed English match, so
        /// its cost grows with dictionary size. When several Chinese keys share one English value,
        /// the key returned is whichever the dictionary enumerates first.
        /// </summary>
        public static string TranslateToChinese(string englishText)
        {
            if (string.IsNullOrEmpty(englishText))
                return englishText;

            foreach (var kvp in _chineseToEnglishDictionary)
            {
                if (kvp.Value == englishText)
                {
                    return kvp.Key;
                }
            }

            return englishText;
        }

        /// <summary>
        /// Splits the text at the first CJK character, keeps everything before it verbatim and
        /// translates the rest. For example, if the dictionary holds 设置 → Settings, then "X1 设置"
        /// becomes "X1 " + "Settings" = "X1 Settings".
        /// </summary>
        private static string SmartTranslateWithPrefix(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // 1. 首先找到第一个中文字符的位置
            int firstChineseIndex = -1;
            // Scans from the left and stops at the first CJK character; text with none returns
            // unchanged before any dictionary work.
            for (int i = 0; i < text.Length; i++)
            {
                if (IsChineseChar(text[i]))
                {
                    firstChineseIndex = i;
                    break;
                }
            }

            // 如果没有中文字符，返回原文本
            if (firstChineseIndex == -1)
                return text;

            // 2. 分离文本为前缀和中文部分
            string prefix = text.Substring(0, firstChineseIndex);
            // The Chinese part runs to the end of the string, so any non-Chinese text after it is
            // passed on to TranslateChinesePart as well.
            string chinesePart = text.Substring(firstChineseIndex);

            // 3. 翻译中文部分
            string translatedChinesePart = TranslateChinesePart(chinesePart);

            // 4. 拼接结果
            return prefix + translatedChinesePart;
        }

        /// <summary>
        /// Tries a whole-string match first, then falls back to FindLongestTranslation;
        /// untranslatable text is returned as is. FindLongestTranslation calls back into this
        /// method for the remainder to the right of a match, so the two methods recurse together.
        /// </summary>
        private static string TranslateChinesePart(string chinesePart)
        {
            // 直接查找整个中文部分
            string result;
            if (_chineseToEnglishDictionary.TryGetValue(chinesePart, out result))
            {
                return result;
            }

            // 尝试匹配最长词
            string longestMatchTranslation = FindLongestTranslation(chinesePart);
            if (longestMatchTranslation != chinesePart)
            {
                return longestMatchTranslation;
            }

            return chinesePart; // 无法翻译则返回原中文
        }

        /// <summary>
        /// Decides where SmartTranslateWithPrefix splits a string; digits, Latin letters, spaces
        /// and punctuation all count as prefix.
        /// </summary>
        private static bool IsChineseChar(char c)
        {
            return (c >= 0x4E00 && c <= 0x9FFF) ||    // CJK统一汉字
                   (c >= 0x3400 && c <= 0x4DBF) ||    // CJK扩展A
                   (c >= 0x20000 && c <= 0x2A6DF) ||  // CJK扩展B
                   (c >= 0x2A700 && c <= 0x2B73F) ||  // CJK扩展C
                   (c >= 0x2B740 && c <= 0x2B81F) ||  // CJK扩展D
                   (c >= 0x2B820 && c <= 0x2CEAF) ||  // CJK扩展E
                   (c >= 0xF900 && c <= 0xFAFF) ||    // CJK兼容汉字
                   (c >= 0x2F800 && c <= 0x2FA1F);    // CJK兼容扩展
        }

        /// <summary>
        /// Searches substrings from longest to shortest, and at each length from left to right, and
        /// uses the first one that passes IsCompleteChineseWord and is a dictionary key. Text to
        /// the left of the match is copied unchanged. Text to the right goes back through
        /// TranslateChinesePart. Example with keys BC → x and D → y: "ABCD" first finds "BC" at
        /// length 2, giving "A" + "x" + TranslateChinesePart("D") = "Axy".
        /// </summary>
        private static string FindLongestTranslation(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            string result = text;
            bool translated = false;

            // 从最大可能长度开始查找
            for (int len = text.Length; len > 0; len--)
            {
                // 尝试所有可能的子字符串
                for (int i = 0; i <= text.Length - len; i++)
                {
                    // Because the outer loop starts at the full length and counts down, the first
                    // hit is always a longest matching substring. Each text of length n costs up
                    // to n(n+1)/2 lookups before a miss is certain.
                    string subWord = text.Substring(i, len);

                    // 检查是否在字典中且长度合理
                    string translation;
                    // The word filter runs before the dictionary lookup, so an entry whose key
                    // starts or ends with one of the connector characters is never used for
                    // substring matching. Whole-string lookups in TranslateChinesePart can still
                    // find it.
                    if (IsCompleteChineseWord(subWord) &&
                        _chineseToEnglishDictionary.TryGetValue(subWord, out translation))
                    {
                        result = translation;
                        translated = true;

                        // 如果是部分匹配，保留剩余部分
                        if (i > 0 || (i + len) < text.Length)
                        {
                            // This branch runs only when the match does not cover the whole text,
                            // so the translation has to be spliced back between the untouched left
                            // part and the recursively translated right part.
                            var sb = new StringBuilder();

                            // 添加前面部分（可能已经是英文）
                            if (i > 0)
                            {
                                sb.Append(text.Substring(0, i));
                            }

                            // 添加翻译内容
                            sb.Append(translation);

                            // 添加后面部分
                            if (i + len < text.Length)
                            {
                                // The recursion shrinks the text on every call because the
                                // remainder is strictly shorter than the text that was searched,
                                // so it always ends.
                                string remaining = text.Substring(i + len);
                                // 递归翻译剩余部分
                                sb.Append(TranslateChinesePart(remaining));
                            }

                            return sb.ToString();
                        }

                        // Reached only when the match covers the whole text, where the bare
                        // translation is the answer.
                        return result;
                    }
                }
            }

            return translated ? result : text;
        }

        /// <summary>
        /// Rejects substrings of two or more characters that begin or end with one of the listed
        /// connector characters, so "的设置" and "设置的" are refused. A single character, even "的"
        /// itself, is always accepted because both checks require a length above one.
        /// </summary>
        private static bool IsCompleteChineseWord(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            // 检查是否包含不合理的前缀/后缀组合
            char[] badStarts = new char[] { '的', '和', '与', '及', '或', '在', '对', '为', '到', '从' };
            if (text.Length > 1 && Array.IndexOf(badStarts, text[0]) >= 0)
                return false;

            // 或者检查是否是有效词
            if (text.Length > 1 && Array.IndexOf(badStarts, text[text.Length - 1]) >= 0)
                return false;

            return true;
        }
        #endregion

        /// <summary>
        /// The Description texts are display names only; the colour properties below select their
        /// values with GetThemeColor, not from these attributes.
        /// </summary>
        public enum ColorTheme
        {
            [Description("深蓝主题")]
            DarkBlue,
            [Description("深色主题")]
            Dark,
            [Description("绿色主题")]
            Green,
            [Description("橙色主题")]
            Orange,
            [Description("白色主题")]
            Light,
            [Description("灰色主题")]
            Gray
        }

        /// <summary>
        /// Shared by every colour property. Changing it affects later reads only and does not
        /// repaint controls that were already styled.
        /// </summary>
        public static ColorTheme CurrentTheme { get; set; } = ColorTheme.Light;

        /// <summary>
        /// Each colour property is an expression-bodied getter, so it calls GetThemeColor with the
        /// current theme on every access rather than caching a value.
        /// </summary>
        public static Color 正常按钮 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(75, 94, 144),
            Dark: Color.FromArgb(70, 70, 80),
            Green: Color.FromArgb(76, 175, 80),
            Orange: Color.FromArgb(255, 152, 0),
            Light: ColorTranslator.FromHtml("#FDFDFD"),
            Gray: Color.FromArgb(128, 128, 128)
        );

        public static Color 选中背景 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(82, 107, 165),
            Dark: Color.FromArgb(60, 60, 70),
            Green: Color.FromArgb(67, 160, 71),
            Orange: Color.FromArgb(245, 124, 0),
            Light: ColorTranslator.FromHtml("#FFFFFF"),
            Gray: Color.FromArgb(96, 96, 96)
        );

        public static Color 深色背景 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(21, 25, 47),
            Dark: Color.FromArgb(30, 30, 30),
            Green: Color.FromArgb(27, 94, 32),
            Orange: Color.FromArgb(121, 85, 72),
            Light: ColorTranslator.FromHtml("#F9F9F9"),
            Gray: Color.FromArgb(64, 64, 64)
        );

        public static Color 浅色背景 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(53, 62, 93),
            Dark: Color.FromArgb(50, 50, 50),
            Green: Color.FromArgb(56, 142, 60),
            Orange: Color.FromArgb(255, 171, 145),
            Light: ColorTranslator.FromHtml("#FCFCFC"), // 更浅的白
            Gray: Color.FromArgb(192, 192, 192)         // 更浅灰背景
        );
        public static Color 正常背景 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(29, 38, 69),
            Dark: Color.FromArgb(40, 40, 40),
            Green: Color.FromArgb(46, 125, 50),
            Orange: Color.FromArgb(255, 138, 101),
            Light: ColorTranslator.FromHtml("#EEEEEE"),
            Gray: Color.FromArgb(160, 160, 160)
        );

        public static Color 高亮字 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(169, 217, 255),
            Dark: Color.FromArgb(220, 220, 220),
            Green: Color.FromArgb(200, 230, 201),
            Orange: Color.FromArgb(255, 224, 178),
            Light: Color.Black,
            Gray: Color.FromArgb(224, 224, 224)
        );

        public static Color 正常字 => GetThemeColor(
            CurrentTheme,
            DarkBlue: Color.FromArgb(221, 228, 254),
            Dark: Color.FromArgb(180, 180, 180),
            Green: Color.FromArgb(232, 245, 233),
            Orange: Color.FromArgb(255, 243, 224),
            Light: Color.Black,
            Gray: Color.FromArgb(200, 200, 200)
        );


        /// <summary>
        /// Maps the theme to one of six colours passed by name. The callers above use named
        /// arguments, so each colour stays paired with its theme even if the argument order
        /// changes.
        /// </summary>
        private static Color GetThemeColor(ColorTheme theme,
            Color DarkBlue, Color Dark, Color Green, Color Orange, Color Light, Color Gray)
        {
            switch (theme)
            {
                case ColorTheme.DarkBlue: return DarkBlue;
                case ColorTheme.Dark: return Dark;
                case ColorTheme.Green: return Green;
                case ColorTheme.Orange: return Orange;
                case ColorTheme.Light: return Light;
                case ColorTheme.Gray: return Gray;
                // Only reached by a value cast into ColorTheme outside the six named members; such
                // a value gets the Gray colour.
                default: return Gray; // 默认灰色
            }
        }



        /// <summary>
        /// Only stores the theme. Forms must be passed through SetFormColor or the other Set*
        /// methods again to take on the new colours.
        /// </summary>
        public static void SetTheme(ColorTheme theme)
        {
            CurrentTheme = theme;
        }

        /// <summary>
        /// Keyed by trimmed Chinese text and filled only by LoadTranslationFromResource; every
        /// lookup method in this class reads it.
        /// </summary>
        private static Dictionary<string, string> _chineseToEnglishDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Translates a control and then, depth-first, all of its children by writing English text
        /// into their display properties. The pass is one-way: nothing records the Chinese
        /// originals, so switching back needs TranslateToChinese or a rebuilt form.
        /// includeToolItems is only passed down through the recursion.
        /// </summary>
        public static void TranslateControlToEnglish(Control control, bool updateOnlyVisible = false,
            bool includeToolItems = true)
        {
            // Returns at once when no translation is loaded, so calling this in Chinese mode
            // leaves the form untouched.
            if (control == null || !IsTranslationLoaded)
                return;

            // With updateOnlyVisible set, a hidden control and its whole subtree are skipped,
            // because the recursion below is never reached.
            if (updateOnlyVisible && !control.Visible)
                return;

            // One try block wraps both the control's own translation and the recursion, so an
            // exception at any control is logged and stops translation of its remaining subtree;
            // sibling subtrees handled by the caller still run.
            try
            {
                // 特殊控件处理
                switch (control)
                {
                    // Switch cases are tested in order. MenuStrip and StatusStrip derive from
                    // ToolStrip, so their cases have to come before the ToolStrip case to be
                    // reached.
                    case Form form:
                        if (!string.IsNullOrEmpty(form.Text))
                        {
                            form.Text = TranslateToEnglish(form.Text);
                        }
                        break;

                    case Button button:
                        if (!string.IsNullOrEmpty(button.Text))
                        {
                            button.Text = TranslateToEnglish(button.Text);
                        }
                        break;

                    case Label label:
                        if (!string.IsNullOrEmpty(label.Text))
                        {
                            label.Text = TranslateToEnglish(label.Text);
                        }
                        break;

                    // The five field labels are set from fixed Chinese keys rather than from the
                    // labels' current text, so the result is the same however many times this
                    // runs.
                    case ComponentDevInfo componentDevInfo:
                        // 处理ComponentDevInfo设备信息选项卡控件

                        // 翻译标签文本
                        string translateModel = TranslateToEnglish("设备型号");
                        string translateHardwareVersion = TranslateToEnglish("硬件版本");
                        string translateDeviceSn = TranslateToEnglish("设备SN");
                        string translateFirmwareName = TranslateToEnglish("固件名称");
                        string translateFirmwareVersion = TranslateToEnglish("固件版本");

                        componentDevInfo.SetLabelTexts(translateModel, translateHardwareVersion,
                            translateDeviceSn, translateFirmwareName, translateFirmwareVersion);
                        componentDevInfo.Text = TranslateToEnglish(componentDevInfo.Text);

                        break;

                    case GroupBox groupBox:
                        if (!string.IsNullOrEmpty(groupBox.Text))
                        {
                            groupBox.Text = TranslateToEnglish(groupBox.Text);
                        }
                        break;

                    case CheckBox checkBox:
                        if (!string.IsNullOrEmpty(checkBox.Text))
                        {
                            checkBox.Text = TranslateToEnglish(checkBox.Text);
                        }
                        break;

                    case RadioButton radioButton:
                        if (!string.IsNullOrEmpty(radioButton.Text))
                        {
                            radioButton.Text = TranslateToEnglish(radioButton.Text);
                        }
                        break;

                    // TextBox and RichTextBox get empty cases so that their Text, which holds user
                    // or device content, is never passed through the dictionary.
                    case TextBox textBox:
                        break;

                    case RichTextBox richTextBox:
                        break;

                    // Item-based controls translate their entries instead of Text; for a ComboBox
                    // the displayed text comes from its items.
                    case ComboBox comboBox:
                        TranslateComboBoxItems(comboBox);
                        break;

                    case ListBox listBox:
                        TranslateListBoxItems(listBox);
                        break;

                    case ListView listView:
                        TranslateListViewItems(listView);
                        break;

                    case DataGridView dataGridView:
                        // DataGridView的列头文本
                        TranslateDataGridViewColumns(dataGridView);
                        break;

                    case TabControl tabControl:
                        TranslateTabControlTabs(tabControl);
                        break;

                    case TabPage tabPage:
                        if (!string.IsNullOrEmpty(tabPage.Text))
                        {
                            tabPage.Text = TranslateToEnglish(tabPage.Text);
                        }
                        break;

                    case MenuStrip menuStrip:
                        TranslateMenuStripItems(menuStrip.Items);
                        break;

                    case StatusStrip statusStrip:
                        TranslateStatusStripItems(statusStrip.Items);
                        break;

                    case ToolStrip toolStrip:
                        TranslateToolStripItems(toolStrip.Items);
                        break;
                }

                // 递归翻译子控件
                foreach (Control child in control.Controls)
                {
                    // Recursion goes through Controls, so every nested container is reached,
                    // whatever its type and whether or not it had a case above.
                    TranslateControlToEnglish(child, updateOnlyVisible, includeToolItems);
                }

                // 特殊处理TabControl的选项卡页
                if (control is TabControl tabs)
                {
                    // TabControl pages are walked again through TabPages after the Controls pass.
                    foreach (TabPage page in tabs.TabPages)
                    {
                        TranslateControlToEnglish(page, updateOnlyVisible, includeToolItems);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go only to the console; the caller gets no signal that part of the tree
                // was skipped.
                Console.WriteLine($"翻译控件时出错: {ex.Message}");
            }
        }



        // 翻译ComboBox项目
        private static void TranslateComboBoxItems(ComboBox comboBox)
        {
            // Assigning a string to Items[i] replaces the item object with a plain string, so any
            // object stored in that slot is lost. The selected index is saved first and restored
            // only if it is still in range.
            if (comboBox.Items == null || comboBox.Items.Count == 0)
                return;

            // 保存当前选择，翻译后恢复
            int selectedIndex = comboBox.SelectedIndex;

            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                string stringItem = comboBox.Items[i]?.ToString();
                if (!string.IsNullOrEmpty(stringItem))
                {
                    // 替换为翻译后的值
                    comboBox.Items[i] = TranslateToEnglish(stringItem);
                }
            }

            // 恢复选择
            if (selectedIndex >= 0 && selectedIndex < comboBox.Items.Count)
            {
                comboBox.SelectedIndex = selectedIndex;
            }
        }

        // 翻译ListBox项目
        private static void TranslateListBoxItems(ListBox listBox)
        {
            // Same in-place string replacement as the ComboBox version. Here the saved selection
            // is restored whenever it was non-negative.
            if (listBox.Items == null || listBox.Items.Count == 0)
                return;

            // 保存当前选择，翻译后恢复
            int selectedIndex = listBox.SelectedIndex;

            for (int i = 0; i < listBox.Items.Count; i++)
            {
                string stringItem = listBox.Items[i]?.ToString();
                if (!string.IsNullOrEmpty(stringItem))
                {
                    // 替换为翻译后的值
                    listBox.Items[i] = TranslateToEnglish(stringItem);
                }
            }

            // 恢复选择
            if (selectedIndex >= 0)
            {
                listBox.SelectedIndex = selectedIndex;
            }
        }

        // 翻译ListView项目
        private static void TranslateListViewItems(ListView listView)
        {
            // 翻译列标题
            foreach (ColumnHeader column in listView.Columns)
            {
                // Column headers are translated first, then each item's text and every subitem's
                // text.
                if (!string.IsNullOrEmpty(column.Text))
                {
                    column.Text = TranslateToEnglish(column.Text);
                }
            }

            // 翻译项目文本
            foreach (ListViewItem item in listView.Items)
            {
                if (!string.IsNullOrEmpty(item.Text))
                {
                    item.Text = TranslateToEnglish(item.Text);
                }

                // 翻译子项文本
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    if (!string.IsNullOrEmpty(item.SubItems[i].Text))
                    {
                        item.SubItems[i].Text = TranslateToEnglish(item.SubItems[i].Text);
                    }
                }
            }
        }

        // 翻译DataGridView列头
        private static void TranslateDataGridViewColumns(DataGridView dataGridView)
        {
            // 翻译列头文本
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Only the column header text is translated; cell values are left unchanged.
                if (!string.IsNullOrEmpty(column.HeaderText))
                {
                    column.HeaderText = TranslateToEnglish(column.HeaderText);
                }
            }

        }

        // 翻译TabControl选项卡
        private static void TranslateTabControlTabs(TabControl tabControl)
        {

            // The custom tab control's extra header caption is translated even when it is empty,
            // since TranslateToEnglish passes null and empty values through unchanged.
            if (tabControl is LeftAlignedTabControl leftTabControl)
            {
                // 翻译头文本
                leftTabControl.HeaderText = TranslateToEnglish(leftTabControl.HeaderText);
            }

            // 翻译选项卡标题
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                if (!string.IsNullOrEmpty(tabPage.Text))
                {
                    tabPage.Text = TranslateToEnglish(tabPage.Text);
                }
            }
        }

        // 翻译ToolStrip项目
        private static void TranslateToolStripItems(ToolStripItemCollection items)
        {
            // Translates Text and ToolTipText of each item, and recurses into drop-down children
            // so that nested menus at any depth are covered.
            foreach (ToolStripItem item in items)
            {
                if (!string.IsNullOrEmpty(item.Text))
                {
                    item.Text = TranslateToEnglish(item.Text);
                }

                if (!string.IsNullOrEmpty(item.ToolTipText))
                {
                    item.ToolTipText = TranslateToEnglish(item.ToolTipText);
                }

                // 如果是菜单项，递归处理下级菜单
                if (item is ToolStripDropDownItem dropDownItem && dropDownItem.HasDropDownItems)
                {
                    // HasDropDownItems is checked first, so items with no children do not cause a
                    // recursive call.
                    TranslateToolStripItems(dropDownItem.DropDownItems);
                }
            }
        }

        // 翻译MenuStrip项目
        private static void TranslateMenuStripItems(ToolStripItemCollection items)
        {
            // A MenuStrip's items are handled exactly like ToolStrip items, nested menus included.
            TranslateToolStripItems(items);
        }

        // 翻译StatusStrip项目
        private static void TranslateStatusStripItems(ToolStripItemCollection items)
        {
            // Unlike TranslateToolStripItems, this loop does not descend into drop-down items, so
            // only the strip's top-level items are translated.
            foreach (ToolStripItem item in items)
            {
                if (!string.IsNullOrEmpty(item.Text))
                {
                    item.Text = TranslateToEnglish(item.Text);
                }

                if (!string.IsNullOrEmpty(item.ToolTipText))
                {
                    item.ToolTipText = TranslateToEnglish(item.ToolTipText);
                }
            }
        }

        // 专门针对特定控件的翻译方法（按需翻译）
        public static void TranslateSingleControl(Control control)
        {
            // Handles one control without recursion or type-specific handling, reading and writing
            // the public Text property through reflection.
            if (control == null || !IsTranslationLoaded)
                return;

            try
            {
                // 根据控件类型尝试翻译
                PropertyInfo textProperty = control.GetType().GetProperty("Text");
                // A property without a setter is skipped rather than treated as an error.
                if (textProperty != null && textProperty.CanWrite)
                {
                    string currentText = textProperty.GetValue(control) as string;
                    if (!string.IsNullOrEmpty(currentText))
                    {
                        // The translated text is written back even when TranslateToEnglish found
                        // no match; in that case it is the same string.
                        textProperty.SetValue(control, TranslateToEnglish(currentText));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"翻译单个控件时出错: {ex.Message}");
            }
        }

        /// <summary>
        /// Replaces the renderer of the strip that owns the item, so every item on that strip is
        /// affected, not just this one. The item must already be on a strip because Owner is
        /// dereferenced without a check.
        /// </summary>
        public static void SetToolStripButtonColors(ToolStripItem button)
        {
            button.Owner.Renderer = new CustomToolStripRenderer();
        }

        /// <summary>
        /// Styles only the items in the given collection; drop-down children are not walked. The
        /// hover handlers read the theme colour properties when the event fires, so they follow
        /// CurrentTheme at that moment rather than at the time of this call.
        /// </summary>
        public static void SetMenuItemsColors(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                item.BackColor = 正常背景;
                item.ForeColor = 正常字;

                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null)
                {
                    // The lambdas capture menuItem, so each handler changes only the item it was
                    // attached to.
                    menuItem.MouseEnter += (s, e) =>
                    {
                        menuItem.BackColor = 高亮字;
                        menuItem.ForeColor = Color.White;
                    };
                    menuItem.MouseLeave += (s, e) =>
                    {
                        menuItem.BackColor = 正常背景;
                        menuItem.ForeColor = 正常字;
                    };
                }
            }
        }

        /// <summary>
        /// Only changes layout: centres the image and hides the arrow, with no colour changes.
        /// </summary>
        public static void BeautifyToolStripDropDownButton(ToolStripDropDownButton button)
        {
            button.ImageAlign = ContentAlignment.MiddleCenter;
            button.ShowDropDownArrow = false;
        }

        /// <summary>
        /// Colours the form itself and then every descendant through SetControlColorRecursive,
        /// using CurrentTheme.
        /// </summary>
        public static void SetFormColor(Form form)
        {
            form.BackColor = 正常背景;
            form.ForeColor = 正常字;
            SetControlColorRecursive(form);
        }

        /// <summary>
        /// Applies a specific theme to one form by setting the shared CurrentTheme for the duration
        /// of the call and then putting the previous value back. Every colour property read while
        /// styling the form therefore returns the given theme's colours.
        /// </summary>
        public static void SetFormColor(Form form, ColorTheme theme)
        {
            // 临时切换主题
            var previousTheme = CurrentTheme;
            CurrentTheme = theme;

            form.BackColor = 正常背景;
            form.ForeColor = 正常字;
            SetControlColorRecursive(form);

            // 恢复主题
            CurrentTheme = previousTheme;



        }

        /// <summary>
        /// The strip background uses the lighter shade while its renderer draws menus, items and
        /// borders in the dark shade, with the selection colour for highlights. All values are
        /// captured at this moment, so a later theme change needs another call.
        /// </summary>
        public static void SetToolStripColor(ToolStrip toolStrip)
        {
            toolStrip.BackColor = 浅色背景;
            toolStrip.ForeColor = 正常字;
            toolStrip.Renderer = new DarkToolStripRenderer(
                menuBg:深色背景, 
                itemBg:深色背景, 
                highlight: 选中背景,
                border:深色背景,
                textColor:正常字);

        }

        /// <summary>
        /// Only sets the strip's own colours; no renderer is installed, unlike SetToolStripColor.
        /// </summary>
        public static void SetStatusStripColor(StatusStrip status)
        {
            status.BackColor = 深色背景;
            status.ForeColor = 正常字;
        }
        public static void SetToolStripProgressBarColor(ToolStripProgressBar toolStrip)
        {
           
        }





        #region 通用控件
        /// <summary>
        /// Colours are applied parent first, then children depth-first through Controls, so every
        /// nested container is styled.
        /// </summary>
        public static void SetControlColorRecursive(Control control)
        {
            SetSingleControlColor(control);

            foreach (Control child in control.Controls)
            {
                SetControlColorRecursive(child);
            }
        }

        private static void SetSingleControlColor(Control control)
        {
            // Control types without a case, such as Label or CheckBox, are left unchanged by this
            // method.
            switch (control)
            {
                // TableLayoutPanel derives from Panel, so its case must come before the Panel
                // case; C# rejects a case that an earlier one already covers. TabPage is also a
                // Panel and is coloured by the Panel case.
                case TableLayoutPanel table:
                    SetTableLayoutPanelColor(table);
                    break;
                case Panel panel:
                    SetPanelColor(panel);
                    break;
                case RichTextBox rbx:
                    SetRichTextBoxColor(rbx);
                    break;
                case Button button:
                    SetButtonColor(button);
                    break;
                case TextBox tbx:
                    SetTextBoxColor(tbx);
                    break;
                case GroupBox groupBox:
                    SetGroupBoxColor(groupBox);
                    break;
                case ListBox lbx:
                    SetListBoxColor(lbx);
                    break;
                case ComboBox cbx:
                    SetComboBoxColor(cbx);
                    break;
                case DataGridView dgv:
                    SetDataGridViewColor(dgv);
                    break;
                case LeftAlignedTabControl tabControl:
                    SetLeftAlignedTabControlTheme(tabControl);
                    break;
                case TopAlignedTabControl tabControl:
                    SetTopAlignedTabControlTheme(tabControl);
                    break;
            }
        }


        #endregion



        public static void SetTableLayoutPanelColor(TableLayoutPanel Tpl)
        {
            Tpl.BackColor = 正常背景;
            Tpl.ForeColor = 正常字;
        }

        public static void SetPanelColor(Panel panel)
        {
            panel.BackColor = 正常背景;
            panel.ForeColor = 正常字;
        }

        public static void SetRichTextBoxColor(RichTextBox rbx)
        {
            rbx.BackColor = 浅色背景;
            rbx.ForeColor = 正常字;
        }

        public static void SetButtonColor(Button btn)
        {
            btn.FlatStyle = FlatStyle.Flat;  // ✅ 很重要
            btn.BackColor = 正常按钮;
            btn.ForeColor = 正常字;
        }

        public static void SetTextBoxColor(TextBox tbx)
        {
            tbx.BorderStyle = BorderStyle.FixedSingle;
            tbx.BackColor = 浅色背景;
            tbx.ForeColor = 正常字;
        }

        public static void SetGroupBoxColor(GroupBox groupBox)
        {
            groupBox.BackColor = 深色背景;
            groupBox.ForeColor = 正常字;
        }
        /// <summary>
        /// Sets the grid's own colours and the default, alternating-row, column-header and
        /// row-header cell styles. Selected cells use a fixed blue in every theme, with the
        /// highlight text colour on top.
        /// </summary>
        public static void SetDataGridViewColor(DataGridView dgv)
        {
            if (dgv == null) return;

            // 自身样式
            Color 蓝色 = ColorTranslator.FromHtml("#00B0F0");
            dgv.BackgroundColor = 正常背景;
            dgv.GridColor = 浅色背景;

            // 默认单元格样式
            dgv.DefaultCellStyle.BackColor = 浅色背景;
            dgv.DefaultCellStyle.ForeColor = 正常字;
            dgv.DefaultCellStyle.SelectionBackColor = 蓝色;
            dgv.DefaultCellStyle.SelectionForeColor = 高亮字;

            // 交替行样式（可选）
            dgv.AlternatingRowsDefaultCellStyle.BackColor = 正常背景;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = 正常字;
            dgv.AlternatingRowsDefaultCellStyle.SelectionBackColor = 蓝色;
            dgv.AlternatingRowsDefaultCellStyle.SelectionForeColor = 高亮字;

            // 列头样式
            dgv.ColumnHeadersDefaultCellStyle.BackColor = 正常背景;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = 正常字;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = 正常背景;
            dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = 正常字;
            // Without this, WinForms draws column headers with the system visual style and ignores
            // the header colours set above.
            dgv.EnableHeadersVisualStyles = false;

            // 行头样式（左边灰色条）
            dgv.RowHeadersDefaultCellStyle.BackColor = 深色背景;
            dgv.RowHeadersDefaultCellStyle.ForeColor = 正常字;

            dgv.BorderStyle = BorderStyle.FixedSingle;

            // Forces a repaint so that the new styles show at once on a grid that is already
            // visible.
            dgv.Invalidate();
        }


        /// <summary>
        /// Uses the highlight text colour for its text, unlike the text box and combo box, which
        /// use the normal text colour.
        /// </summary>
        public static void SetListBoxColor(ListBox lbx)
        {
            lbx.BackColor = 浅色背景;
            lbx.ForeColor = 高亮字;
        }

        /// <summary>
        /// The flat style is applied only to drop-down styles; a Simple combo box keeps its current
        /// FlatStyle.
        /// </summary>
        public static void SetComboBoxColor(ComboBox cbx)
        {
            cbx.BackColor = 浅色背景;
            cbx.ForeColor = 正常字;

            // 可选：自绘风格
            if (cbx.DropDownStyle != ComboBoxStyle.Simple)
            {
                cbx.FlatStyle = FlatStyle.Flat;
            }
        }

        /// <summary>
        /// Sets the colours of the custom left-aligned tab control: dark background for the header
        /// and tabs, normal background for the selected tab, and highlight text for the header and
        /// the selected tab. It then invalidates the control so it repaints.
        /// </summary>
        public static void SetLeftAlignedTabControlTheme(LeftAlignedTabControl tabControl)
        {
            if (tabControl == null)
                return;

            // 设置颜色属性
            tabControl.HoverColor = 浅色背景;
            tabControl.TabBackColor = 深色背景;
            tabControl.SelectedBackColor = 正常背景;
            tabControl.HeaderBackColor = 深色背景;
            tabControl.SelectedIndicatorColor = 正常背景;
            tabControl.TabBorderColor = 正常背景;

            tabControl.HeaderTextColor = 高亮字;
            tabControl.SelectedTextColor = 高亮字;
            tabControl.NormalTextColor = 正常字;
            tabControl.BackgroundColor = 深色背景;

            // 刷新控件
            tabControl.Invalidate();
        }
        /// <summary>
        /// Sets the colours of the top-aligned tab control: normal background for tabs, selection
        /// background for the active tab, and dark shade for the indicator and borders. It then
        /// invalidates the control to repaint it; a null control is ignored.
        /// </summary>
        public static void SetTopAlignedTabControlTheme(TopAlignedTabControl tabControl)
        {
            if (tabControl == null)
                return;

            // 设置颜色属性
            tabControl.HoverColor = 浅色背景;
            tabControl.TabBackColor = 正常背景;
            tabControl.SelectedBackColor = 选中背景;
            tabControl.SelectedIndicatorColor = 深色背景;
            tabControl.TabBorderColor = 深色背景;
            tabControl.SelectedTextColor = 高亮字;
            tabControl.NormalTextColor = 正常字;
            tabControl.BackgroundColor = 正常背景;

            // 刷新控件
            tabControl.Invalidate();
        }
    }
}
