/*
 * Draws a TabControl with its tabs stacked down the left edge, painting each tab itself: a
 * background picked by the tab's role, a border, an optional ImageList icon just left of the text,
 * the text, and a vertical bar on the right edge of the selected tab. One tab index,
 * HeaderPosition, serves as a title that cannot be selected: the Selecting handler cancels it, and
 * it shows HeaderText in bold, inset 10 pixels from the left. Mouse moves record the hovered tab
 * in a shared field and invalidate only the old and new tab rectangles. OnPaint then redraws the
 * tabs that meet the invalidated area and draws the indicator last so it lies on top. Most
 * appearance setters invalidate on change, but HoverColor, SelectedBackColor, HeaderText and
 * EnableHoverEffect are plain auto-properties, so their changes show only at the next repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

namespace PlcConfigurationTool.ModePlugins
{
    /// <summary>
    /// 左对齐带图标的选项卡控件（优化版）
    /// 支持自定义背景色、标题选项卡、选中指示器等功能
    /// </summary>
    public class LeftAlignedTabControl : TabControl
    {
        /// <summary>
        /// 选项卡背景颜色（包括未选中和选中颜色未设置时）
        /// </summary>
        [Category("自定义")]
        [Description("选项卡背景颜色")]
        [DefaultValue(typeof(Color), "29, 38, 69")]
        public Color TabBackColor
        {
            get => _tabBackColor;
            set
            {
                // Skipping equal values avoids a needless repaint; the other backed properties
                // below repeat this guard-then-Invalidate pattern.
                if (_tabBackColor != value)
                {
                    _tabBackColor = value;
                    Invalidate();
                }
            }
        }
        private Color _tabBackColor = Color.FromArgb(29, 38, 69);

        #region 自定义属性

        /// <summary>
        /// 是否使用自定义颜色（悬停和选中）
        /// </summary>
        [Category("自定义")]
        [Description("启用悬停效果")]
        [DefaultValue(true)]
        public bool EnableHoverEffect { get; set; } = true;

        /// <summary>
        /// 标题选项卡位置（索引）
        /// </summary>
        [Category("自定义")]
        [Description("标题选项卡位置（索引）")]
        [DefaultValue(0)]
        public int HeaderPosition
        {
            get => _headerPosition;
            set
            {
                // The value is not range-checked: if it matches no tab index, no tab is treated as
                // the header and every tab stays selectable.
                if (_headerPosition != value)
                {
                    _headerPosition = value;
                    Invalidate();
                }
            }
        }
        private int _headerPosition = 0;

        /// <summary>
        /// 标题选项卡显示的文本
        /// </summary>
        [Category("自定义")]
        [Description("标题选项卡显示的文本")]
        [DefaultValue("设备配置")]
        public string HeaderText { get; set; } = "设备配置";

        /// <summary>
        /// 标题选项卡背景色
        /// </summary>
        [Category("自定义")]
        [Description("标题选项卡背景色")]
        [DefaultValue(typeof(Color), "LightBlue")]
        public Color HeaderBackColor
        {
            get => _headerBackColor;
            set
            {
                if (_headerBackColor != value)
                {
                    _headerBackColor = value;
                    Invalidate();
                }
            }
        }
        private Color _headerBackColor = Color.LightBlue;

        /// <summary>
        /// 选中选项卡指示器颜色
        /// </summary>
        [Category("自定义")]
        [Description("选中选项卡指示器颜色")]
        [DefaultValue(typeof(Color), "DodgerBlue")]
        public Color SelectedIndicatorColor
        {
            get => _selectedIndicatorColor;
            set
            {
                if (_selectedIndicatorColor != value)
                {
                    _selectedIndicatorColor = value;
                    Invalidate();
                }
            }
        }
        private Color _selectedIndicatorColor = Color.DodgerBlue;

        /// <summary>
        /// 选项卡边框颜色
        /// </summary>
        [Category("自定义")]
        [Description("选项卡边框颜色")]
        [DefaultValue(typeof(Color), "220, 220, 220")]
        public Color TabBorderColor
        {
            get => _tabBorderColor;
            set
            {
                if (_tabBorderColor != value)
                {
                    _tabBorderColor = value;
                    Invalidate();
                }
            }
        }
        private Color _tabBorderColor = Color.FromArgb(220, 220, 220);

        /// <summary>
        /// 选项卡悬停颜色
        /// </summary>
        [Category("自定义")]
        [Description("选项卡悬停颜色")]
        public Color HoverColor { get; set; } = Color.FromArgb(240, 250, 255);

        /// <summary>
        /// 选中选项卡背景色
        /// </summary>
        [Category("自定义")]
        [Description("选中选项卡背景色")]
        public Color SelectedBackColor { get; set; } = Color.FromArgb(200, 240, 255);

        /// <summary>
        /// 标题选项卡文本颜色
        /// </summary>
        [Category("自定义")]
        [Description("标题选项卡文本颜色")]
        [DefaultValue(typeof(Color), "Black")]
        public Color HeaderTextColor
        {
            get => _headerTextColor;
            set
            {
                if (_headerTextColor != value)
                {
                    _headerTextColor = value;
                    Invalidate();
                }
            }
        }
        private Color _headerTextColor = Color.Black;

        /// <summary>
        /// 选中选项卡文本颜色
        /// </summary>
        [Category("自定义")]
        [Description("选中选项卡文本颜色（为空时使用ForeColor）")]
        [DefaultValue(typeof(Color), "")]
        public Color SelectedTextColor
        {
            get => _selectedTextColor;
            set
            {
                if (_selectedTextColor != value)
                {
                    _selectedTextColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Color.Empty is a sentinel here: DrawTabText then falls back to the control's ForeColor
        /// for the selected tab.
        /// </summary>
        private Color _selectedTextColor = Color.Empty;

        /// <summary>
        /// 普通选项卡文本颜色
        /// </summary>
        [Category("自定义")]
        [Description("普通选项卡文本颜色")]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        public Color NormalTextColor
        {
            get => _normalTextColor;
            set
            {
                if (_normalTextColor != value)
                {
                    _normalTextColor = value;
                    Invalidate();
                }
            }
        }
        private Color _normalTextColor = SystemColors.ControlDarkDark;

        /// <summary>
        /// 选中指示器宽度
        /// </summary>
        [Category("自定义")]
        [Description("选中指示器宽度")]
        [DefaultValue(3)]
        public int IndicatorWidth
        {
            get => _indicatorWidth;
            set
            {
                // Zero or negative widths are silently ignored and the previous width is kept, so
                // the indicator pen is always at least one pixel wide.
                if (_indicatorWidth != value && value > 0)
                {
                    _indicatorWidth = value;
                    Invalidate();
                }
            }
        }
        private int _indicatorWidth = 3;

        /// <summary>
        /// 控件背景颜色
        /// </summary>
        [Category("自定义")]
        [Description("控件背景颜色")]
        [DefaultValue(typeof(Color), "White")]
        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Read only by OnPaintBackground, where it replaces BackColor as the fill behind the tabs
        /// and pages.
        /// </summary>
        private Color _backgroundColor = Color.White;

        #endregion

        /// <summary>
        /// UserPaint together with AllPaintingInWmPaint routes all drawing through
        /// OnPaintBackground and OnPaint; OptimizedDoubleBuffer and ResizeRedraw reduce flicker and
        /// repaint the control on resize.
        /// </summary>
        public LeftAlignedTabControl()
        {
            // 关键设置：启用双缓冲并设置样式
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Fixed size mode gives every tab the same ItemSize, and OwnerDrawFixed keeps the tab
            // rectangles from GetTabRect consistent with what DrawTab paints.
            Alignment = TabAlignment.Left;
            SizeMode = TabSizeMode.Fixed;
            DrawMode = TabDrawMode.OwnerDrawFixed;
            // Padding also shapes the hover hit test in OnMouseMove, where it shrinks the client
            // area by Padding.X on each side and Padding.Y top and bottom.
            Padding = new Point(2, 3);

            // 防止用户点击标题选项卡
            this.Selecting += OnTabSelecting;
        }
        /// <summary>
        /// 开启双缓冲
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED asks Windows to paint the window and its children bottom-to-top
                // through an off-screen buffer, which further limits flicker from child pages.
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }
        /// <summary>
        /// Index of the tab under the pointer, or -1 for none; OnMouseMove and OnMouseLeave write
        /// it, and DrawTab reads it to pick the hover color.
        /// </summary>
        private int hoveredIndex = -1;

        private void OnTabSelecting(object sender, TabControlCancelEventArgs e)
        {
            // Any selection change that would land on the header is cancelled, whether it comes
            // from a click or the keyboard, so the current selection stays in place.
            if (e.TabPageIndex == HeaderPosition)
            {
                e.Cancel = true; // 阻止选择标题选项卡
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Fills the whole client area, not just the tab strip, so the space below the last tab
            // also takes BackgroundColor.
            using (Brush backBrush = new SolidBrush(BackgroundColor))
            {
                e.Graphics.FillRectangle(backBrush, ClientRectangle);
            }  
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Enabled)
                return;
            // The hit test keeps -1 when the pointer is over no tab, such as the empty strip below
            // the last tab.
            int newHoveredIndex = -1;

            // 获取正确的裁剪区域
            int paddingLeft = Padding.X;
            int paddingTop = Padding.Y;
            Rectangle clipRect = new Rectangle(
                ClientRectangle.X + paddingLeft,
                ClientRectangle.Y + paddingTop,
                ClientRectangle.Width - paddingLeft * 2,
                ClientRectangle.Height - paddingTop * 2);

            for (int i = 0; i < TabCount; i++)
            {
                Rectangle tabRect = GetTabRect(i);
                // Only tabs that overlap the padded area vertically are tested. With the default
                // padding and a 400-pixel-high client area, that area spans y = 3 to 397, so a tab
                // whose rectangle starts at y = 400 is skipped.
                if (tabRect.Bottom >= clipRect.Top && tabRect.Top <= clipRect.Bottom)
                {
                    if (tabRect.Contains(e.Location))
                    {
                        newHoveredIndex = i;
                        break;
                    }
                }
            }

            // With hover disabled the field is never updated, so DrawTab never sees a hovered tab
            // even when the setting is switched back on later.
            if (EnableHoverEffect && newHoveredIndex != hoveredIndex)
            {
                // Only the two affected rectangles are invalidated: moving from tab 2 to tab 3
                // repaints just those two tabs, and OnPaint skips the rest through its clip test.
                int oldHoveredIndex = hoveredIndex;
                hoveredIndex = newHoveredIndex;

                // 只重绘受影响的选项卡
                if (oldHoveredIndex > -1)
                    Invalidate(GetTabRect(oldHoveredIndex));
                if (hoveredIndex > -1)
                    Invalidate(GetTabRect(hoveredIndex));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover state when the pointer leaves the control, or the last hovered tab
            // would keep its highlight.
            if (EnableHoverEffect && hoveredIndex > -1)
            {
                int oldHoveredIndex = hoveredIndex;
                hoveredIndex = -1;
                Invalidate(GetTabRect(oldHoveredIndex));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call raises the Paint event for outside handlers before the tabs are drawn
            // over the background.
            base.OnPaint(e);

            // 启用平滑绘图
            Region old = e.Graphics.Clip;
            // Clipping is removed for the custom drawing so shapes extending past the invalidated
            // area are not cut off; the saved region is restored before returning.
            e.Graphics.ResetClip();
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // 绘制所有选项卡
            if (TabCount > 0)
            {
                for (int i = 0; i < TabCount; i++)
                {
                    Rectangle tabRect = GetTabRect(i);
                    // Tabs are still filtered by the invalidated rectangle, so a hover change
                    // redraws only one or two tabs.
                    if (e.ClipRectangle.IntersectsWith(tabRect))
                    {
                        DrawTab(e.Graphics, i);
                    }
                }

                // 最后绘制选中指示器（确保在最上层）
                if (SelectedIndex >= 0 && SelectedIndex != HeaderPosition)
                {
                    // Drawn on every paint, after all tabs, so a neighbouring tab's background
                    // cannot cover the bar; the header never gets it, even if selected by code.
                    DrawSelectedIndicator(e.Graphics, SelectedIndex);
                }
            }

            e.Graphics.Clip = old;
        }

        /// <summary>
        /// 绘制选中指示器
        /// </summary>
        private void DrawSelectedIndicator(Graphics g, int selectedIndex)
        {
            Rectangle tabRect = GetTabRect(selectedIndex);

            using (Pen indicatorPen = new Pen(SelectedIndicatorColor, IndicatorWidth))
            {
                // 右侧竖线指示器
                int x = tabRect.Right;
                int y = tabRect.Top;
                int bottom = tabRect.Bottom;
                // The pen is centred on the tab's right edge, so with the default width of 3 the
                // bar straddles that edge by about 1.5 pixels on each side.
                g.DrawLine(indicatorPen, x, y, x, bottom);
            }
        }

        private void DrawTab(Graphics g, int index)
        {
            Rectangle tabRect = GetTabRect(index);
            bool isSelected = SelectedIndex == index;
            bool isHovered = EnableHoverEffect && hoveredIndex == index;
            bool isHeaderTab = index == HeaderPosition;

            // 确定背景色
            Color backColor = TabBackColor;
            // Precedence is header, then selected, then hovered, then TabBackColor; the header
            // therefore never shows the hover or selected color.
            if (isHeaderTab)
            {
                backColor = HeaderBackColor;
            }
            else if (isSelected)
            {
                backColor = SelectedBackColor;
            }
            else if (isHovered)
            {
                backColor = HoverColor;
            }

            // 绘制背景
            using (Brush bgBrush = new SolidBrush(backColor))
            {
                g.FillRectangle(bgBrush, tabRect);
            }

            // 绘制边框
            using (Pen borderPen = new Pen(TabBorderColor))
            {
                // GDI+ outlines a rectangle through its right and bottom coordinates, so the
                // border's right and bottom lines fall one pixel past the filled area.
                g.DrawRectangle(borderPen, tabRect);
            }

            // 绘制文本和图标 - 确保标题选项卡显示
            TextFormatFlags format = TextFormatFlags.EndEllipsis |
                                   TextFormatFlags.SingleLine |
                                   TextFormatFlags.VerticalCenter;

            // 获取文本区域
            Rectangle textBounds = tabRect;

            // 标题选项卡左对齐，其他居中
            if (isHeaderTab)
            {
                // TextFormatFlags.Default is zero, so the header text is left-aligned simply
                // because HorizontalCenter is not added.
                format |= TextFormatFlags.Default;
                textBounds.X += 10;
                textBounds.Width -= 10;
            }
            else
            {
                // Centering here must match the centering arithmetic in GetTextStartPosition, or
                // the icon would not sit directly left of the text.
                format |= TextFormatFlags.HorizontalCenter;
            }

            // 避免与边缘重叠
            textBounds.Height -= 1;

            // 先绘制图标（左侧）
            DrawTabIcon(g, index, textBounds, isSelected, isHeaderTab, format);

            // 然后绘制文本
            DrawTabText(g, TabPages[index], isHeaderTab, isSelected, textBounds, format);
        }

        private void DrawTabIcon(Graphics g, int index, Rectangle textBounds, bool isSelected, bool isHeaderTab, TextFormatFlags flags)
        {
            if (ImageList == null || ImageList.Images.Count == 0)
                return;

            TabPage tabPage = TabPages[index];
            if (tabPage == null)
                return;

            // 确定图标索引
            int iconIndex = -1;
            // ImageKey takes precedence over ImageIndex; a key missing from the list falls back to
            // the index, and an out-of-range index means no icon.
            if (!string.IsNullOrEmpty(tabPage.ImageKey) && ImageList.Images.ContainsKey(tabPage.ImageKey))
            {
                iconIndex = ImageList.Images.IndexOfKey(tabPage.ImageKey);
            }
            else if (tabPage.ImageIndex >= 0 && tabPage.ImageIndex < ImageList.Images.Count)
            {
                iconIndex = tabPage.ImageIndex;
            }

            if (iconIndex < 0)
                return;

            // 计算图标位置：文本开始位置左侧
            int textStart = GetTextStartPosition(g, tabPage, textBounds, isHeaderTab, flags);
            // The icon ends where the text begins. For a 120-pixel-wide bound at Left 0 with
            // 60-pixel text, the text starts at 30, so a 16-pixel icon starts at 14.
            int iconLeft = textStart - ImageList.ImageSize.Width;
            // Centers the icon vertically with integer division: a 29-pixel bound and a 16-pixel
            // image give an offset of 13 / 2 = 6.
            int iconTop = textBounds.Top + (textBounds.Height - ImageList.ImageSize.Height) / 2;

            Image icon = ImageList.Images[iconIndex];

            if (icon != null)
            {
                if (!Enabled)
                {
                    using (var ia = new ImageAttributes())
                    {
                        // The matrix starts from identity and scales red, green and blue each to
                        // 30% while leaving alpha unchanged, so a disabled control shows its icons
                        // darkened.
                        var grayMatrix = new ColorMatrix
                        {
                            Matrix33 = 1f,
                            Matrix00 = 0.3f,
                            Matrix11 = 0.3f,
                            Matrix22 = 0.3f
                        };
                        ia.SetColorMatrix(grayMatrix);

                        g.DrawImage(icon,
                            new Rectangle(iconLeft, iconTop, ImageList.ImageSize.Width, ImageList.ImageSize.Height),
                            0, 0, ImageList.ImageSize.Width, ImageList.ImageSize.Height,
                            GraphicsUnit.Pixel, ia);
                    }
                }
                else
                {
                    // The image is scaled into ImageList.ImageSize, matching the size used to
                    // position it.
                    g.DrawImage(icon, iconLeft, iconTop, ImageList.ImageSize.Width, ImageList.ImageSize.Height);
                }
            }
        }

        /// <summary>
        /// 获取文本在水平方向的开始位置
        /// </summary>
        private int GetTextStartPosition(Graphics g, TabPage tabPage, Rectangle textBounds, bool isHeaderTab, TextFormatFlags flags)
        {
            // Uses the same text that DrawTabText will draw, so the header's position follows
            // HeaderText rather than the page's own Text.
            string text = isHeaderTab ? HeaderText : tabPage.Text;
            if (string.IsNullOrEmpty(text))
                return textBounds.Left;

            // Measured with the regular Font and the same flags as the drawn text; for the header
            // the result is unused, since it always starts at the left bound.
            Size textSize = TextRenderer.MeasureText(g, text, Font, textBounds.Size, flags);

            if (isHeaderTab)
            {
                // 标题选项卡文本左对齐
                return textBounds.Left;
            }
            else
            {
                // 其他选项卡文本居中
                return textBounds.Left + (textBounds.Width - textSize.Width) / 2;
            }
        }

        private void DrawTabText(Graphics g, TabPage tabPage, bool isHeaderTab, bool isSelected, Rectangle bounds, TextFormatFlags flags)
        {
            if (tabPage == null)
                return;

            // 如果文本为空且不是标题选项卡，跳过
            if (string.IsNullOrEmpty(tabPage.Text) && !isHeaderTab)
                return;

            string text = isHeaderTab ? HeaderText : tabPage.Text;
            Color textColor;

            // 确定文本颜色
            if (isHeaderTab)
            {
                textColor = HeaderTextColor;
            }
            else if (isSelected)
            {
                // An unset SelectedTextColor falls back to ForeColor, while unselected tabs always
                // use NormalTextColor.
                textColor = SelectedTextColor.IsEmpty ? ForeColor : SelectedTextColor;
            }
            else
            {
                textColor = NormalTextColor;
            }

            Font drawFont;

            if (isHeaderTab)
            {
                // A bold copy of the control font is built on each paint for the header only; it
                // is disposed after drawing, while the control's own Font is left alone.
                drawFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold);
            }
            else
            {
                drawFont = Font;
            }

            // TextRenderer (GDI) draws the text with the same bounds and flags used for measuring,
            // so the text lines up with the icon placed before it.
            TextRenderer.DrawText(g, text, drawFont, bounds, textColor, flags);

            if (isHeaderTab)
            {
                // Only the font created above is disposed.
                drawFont.Dispose();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Repaints the whole control after a size change so the tab backgrounds and the
            // indicator are redrawn at their new positions.
            Invalidate();
        }
    }
}
