/*
 * Two WinForms ToolStrip renderers and a colour table that paint menus and toolbars with flat
 * solid fills instead of the professional renderer's gradients. CustomToolStripRenderer reads its
 * colours from UIHelper static members on every paint and hands some cases, such as disabled
 * buttons and non-drop-down borders, back to the base renderer. DarkToolStripRenderer takes five
 * colours in its constructor and passes four of them to a DarkColorTable, which the base renderer
 * uses for any part not overridden here. Item backgrounds are filled from Point.Empty with the
 * item's size, because item painting uses coordinates relative to the item.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// Renderer whose colours come from UIHelper when each paint event runs, so changing those
    /// members changes the next repaint without building a new renderer.
    /// </summary>
    public class CustomToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Drop-down menus and the bar itself are both filled with UIHelper.浅色背景 over
        /// AffectedBounds, so neither shows the base renderer's gradient.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
            {
                // 下拉菜单背景使用浅色主题
                using (var brush = new SolidBrush(UIHelper.浅色背景))
                {
                    // AffectedBounds is the area the ToolStrip asked to repaint, which may be only
                    // part of the strip.
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
            else
            {
                // 工具栏背景使用浅色主题
                using (var brush = new SolidBrush(UIHelper.浅色背景))
                {
                    // Same fill as the drop-down branch; the two branches differ only in which
                    // kind of strip reached them.
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Only enabled ToolStripButtons are filled here; disabled buttons and every other item
            // type go to the base renderer, which draws them with its professional colour table.
            if (e.Item is ToolStripButton button && button.Enabled)
            {
                // Rectangle starts at Point.Empty because item painting uses item-relative
                // coordinates, so the fill covers exactly the button.
                var bounds = new Rectangle(Point.Empty, button.Size);

                // 根据按钮状态设置背景色
                if (button.Pressed)
                {
                    // Pressed is tested before Selected because a pressed button is normally
                    // hovered as well; the order decides which colour wins if the two are ever
                    // given different colours.
                    using (var brush = new SolidBrush(UIHelper.选中背景)) e.Graphics.FillRectangle(brush, bounds);
                }
                else if (button.Selected)
                {
                    using (var brush = new SolidBrush(UIHelper.选中背景)) e.Graphics.FillRectangle(brush, bounds);
                }
                else
                {
                    // Resting state: enabled, neither hovered nor pressed.
                    using (var brush = new SolidBrush(UIHelper.正常按钮)) e.Graphics.FillRectangle(brush, bounds);
                }
            }
            else
            {
                // Base drawing applies to disabled buttons as well as non-button items, so those
                // keep the stock look.
                base.OnRenderButtonBackground(e);
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // 确保所有子菜单按钮都使用统一样式
            if (e.Item is ToolStripDropDownButton button && button.Enabled)
            {
                // Same item-relative rectangle as for plain buttons, sized to the drop-down
                // button.
                var bounds = new Rectangle(Point.Empty, button.Size);

                // 根据状态设置背景色
                if (button.Pressed || button.DropDown.Visible)
                {
                    // DropDown.Visible keeps the button highlighted while its menu is open, even
                    // after the mouse has left the button and Selected is no longer true.
                    using (var brush = new SolidBrush(UIHelper.选中背景)) e.Graphics.FillRectangle(brush, bounds);
                }
                else if (button.Selected)
                {
                    using (var brush = new SolidBrush(UIHelper.选中背景)) e.Graphics.FillRectangle(brush, bounds);
                }
                else
                {
                    using (var brush = new SolidBrush(UIHelper.正常按钮)) e.Graphics.FillRectangle(brush, bounds);
                }
            }
            else
            {
                // Disabled drop-down buttons and any other items fall back to the base renderer's
                // drawing.
                base.OnRenderDropDownButtonBackground(e);
            }
        }

        /// <summary>
        /// Leaving this empty stops the base renderer from painting the hover or selection
        /// highlight on menu items, so the drop-down's own background shows through behind them in
        /// every state.
        /// </summary>
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // 菜单项背景不绘制，使用下拉菜单的背景
        }

        /// <summary>
        /// Text is drawn here with TextRenderer and base is not called; only VerticalCenter is
        /// passed, so text sits at the left of TextRectangle.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // 文字颜色
            if (e.Item.Enabled)
            {
                // Enabled items use UIHelper.高亮字; disabled items get plain Gray so they stay
                // visibly inactive against the light background.
                e.TextColor = UIHelper.高亮字;
            }
            else
            {
                e.TextColor = Color.Gray;
            }

            TextRenderer.DrawText(
                e.Graphics,
                e.Text,
                e.TextFont,
                e.TextRectangle,
                e.TextColor,
                TextFormatFlags.VerticalCenter
            );
        }

        /// <summary>
        /// Vertical separators get a centred line from y=2 to Height-4; horizontal ones get a
        /// centred line inset 10 pixels at each end, e.g. a 100×6 item draws from (10,3) to (90,3).
        /// </summary>
        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            if (e.Vertical)
            {
                using (var pen = new Pen(UIHelper.高亮字))
                {
                    // Integer division puts odd widths one pixel left of true centre, e.g. width 7
                    // gives x=3.
                    int x = e.Item.Width / 2;
                    e.Graphics.DrawLine(pen, x, 2, x, e.Item.Height - 4);
                }
            }
            else
            {
                using (var pen = new Pen(UIHelper.高亮字))
                {
                    int y = e.Item.Height / 2;
                    e.Graphics.DrawLine(pen, 10, y, e.Item.Width - 10, y);
                }
            }
        }

        /// <summary>
        /// Only drop-down menus get a custom border; toolbars and menu strips keep the base
        /// renderer's border.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // 为下拉菜单绘制边框
            if (e.ToolStrip is ToolStripDropDown)
            {
                using (var pen = new Pen(UIHelper.深色背景))
                {
                    // Width-1 and Height-1 are needed because DrawRectangle covers one pixel more
                    // than its size; a 200×100 menu gets a rectangle ending on pixel column 199
                    // and row 99, inside the menu.
                    e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1));
                }
            }
            else
            {
                base.OnRenderToolStripBorder(e);
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Only the colour is set; base still decides the arrow's shape and position from
            // ArrowRectangle and Direction.
            e.ArrowColor = e.Item.Enabled ? UIHelper.正常字 : Color.Gray;
            base.OnRenderArrow(e);
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // Fills the icon column at the left of drop-down menus with one solid colour,
            // replacing the base gradient.
            using (var brush = new SolidBrush(UIHelper.正常背景))
            {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
        {
            // Solid fill over GripBounds with the toolbar colour, so no grip dots are drawn and
            // the grip blends into the bar.
            using (var brush = new SolidBrush(UIHelper.浅色背景))
            {
                e.Graphics.FillRectangle(brush, e.GripBounds);
            }
        }
    }

    /// <summary>
    /// Renderer with fixed colours given at construction; the base class gets a DarkColorTable
    /// built from the same values, so parts drawn by base code match the overridden parts.
    /// </summary>
    public class DarkToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Fields copy the constructor arguments; textColor is kept only here because the colour
        /// table has no text entry.
        /// </summary>
        private readonly Color _menuBackground;
        private readonly Color _menuItemBackground;
        private readonly Color _highlightColor;
        private readonly Color _borderColor;
        private readonly Color _textColor;

        public DarkToolStripRenderer(Color menuBg, Color itemBg, Color highlight, Color border, Color textColor)
            : base(new DarkColorTable(menuBg, itemBg, highlight, border))
        {
            _menuBackground = menuBg;
            _menuItemBackground = itemBg;
            _highlightColor = highlight;
            _borderColor = border;
            _textColor = textColor;
        }

        /// <summary>
        /// Fills the whole strip, drop-downs included, with the menu background, replacing the base
        /// gradient.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // 工具栏背景 - 浅色主题
            using (var brush = new SolidBrush(_menuBackground))
            {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item is ToolStripButton button)
            {
                // Item-relative rectangle, so the fill covers exactly this button.
                Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);

                // 选中状态使用高亮色
                if (button.Selected || button.Pressed || button.Checked)
                {
                    // Checked is treated like hover and press, so toggle buttons stay highlighted
                    // while checked.
                    using (var brush = new SolidBrush(_highlightColor))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }

                    // 绘制高亮边框
                    using (var pen = new Pen(_borderColor))
                    {
                        // Border rectangle is one pixel smaller than the bounds so its right and
                        // bottom edges land inside the button.
                        e.Graphics.DrawRectangle(pen, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
                    }
                }
                else
                {
                    // 普通状态使用菜单项背景色
                    using (var brush = new SolidBrush(_menuItemBackground))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }
                }
            }
            else
            {
                base.OnRenderButtonBackground(e);
            }
        }

        protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Runs for items that have no more specific background hook, such as labels; it fills
            // the whole item with the highlight while Selected and with the item background
            // otherwise.
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);

            if (e.Item.Selected)
            {
                using (var brush = new SolidBrush(_highlightColor))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }
            else
            {
                using (var brush = new SolidBrush(_menuItemBackground))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Buttons and all other items use the same colour and both are centred horizontally
            // and vertically, unlike CustomToolStripRenderer, which left-aligns.
            if (e.Item is ToolStripButton button)
            {
                if (button.Selected || button.Pressed || button.Checked)
                {
                    e.TextColor = _textColor; // 选中状态文字颜色
                }
                else
                {
                    e.TextColor = _textColor; // 正常状态文字颜色
                }

                TextRenderer.DrawText(
                    e.Graphics,
                    e.Text,
                    e.TextFont,
                    e.TextRectangle,
                    e.TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                );
            }
            else
            {
                e.TextColor = _textColor;
                TextRenderer.DrawText(
                    e.Graphics,
                    e.Text,
                    e.TextFont,
                    e.TextRectangle,
                    e.TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                );
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // A selected item's arrow is drawn in White whatever colours were passed in; otherwise
            // it uses the text colour.
            e.ArrowColor = e.Item.Selected ? Color.White : _textColor;

            // 自定义箭头绘制
            Rectangle arrowRect = e.ArrowRectangle;
            using (var brush = new SolidBrush(e.ArrowColor))
            {
                // Triangle vertices in the item's coordinates, filled in below as a solid polygon.
                PointF[] points = new PointF[3];
                if (e.Direction == ArrowDirection.Down)
                {
                    // Down arrow: top edge spans the rectangle and the tip is at bottom centre,
                    // e.g. ArrowRectangle (0,0,8,4) gives (0,0), (8,0), (4,4).
                    points[0] = new PointF(arrowRect.Left, arrowRect.Top);
                    points[1] = new PointF(arrowRect.Right, arrowRect.Top);
                    points[2] = new PointF(arrowRect.Left + arrowRect.Width / 2, arrowRect.Bottom);
                }
                else if (e.Direction == ArrowDirection.Right)
                {
                    // Right arrow: left edge spans the rectangle and the tip is at right middle,
                    // e.g. (0,0,4,8) gives (0,0), (0,8), (4,4).
                    points[0] = new PointF(arrowRect.Left, arrowRect.Top);
                    points[1] = new PointF(arrowRect.Left, arrowRect.Bottom);
                    points[2] = new PointF(arrowRect.Right, arrowRect.Top + arrowRect.Height / 2);
                }
                else
                {
                    // 默认绘制
                    base.OnRenderArrow(e);
                    // Up and Left arrows are drawn by the base renderer using the ArrowColor set
                    // above; returning here skips FillPolygon on the unfilled points, and the
                    // using block still disposes the brush.
                    return;
                }

                e.Graphics.FillPolygon(brush, points);
            }
        }

        protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
        {
            using (var brush = new SolidBrush(_borderColor))
            {
                // Draws 2×2 dots every 4 pixels down the left edge of the grip; a grip 20 pixels
                // high gets dots at offsets 0, 4, 8, 12 and 16, five in all.
                for (int i = 0; i < e.GripBounds.Height; i += 4)
                {
                    e.Graphics.FillRectangle(brush, e.GripBounds.X, e.GripBounds.Y + i, 2, 2);
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            // Both orientations use the border colour with a 2-pixel inset at each end of the
            // line.
            using (var pen = new Pen(_borderColor))
            {
                if (e.Vertical)
                {
                    e.Graphics.DrawLine(pen, e.Item.Width / 2, 2, e.Item.Width / 2, e.Item.Height - 2);
                }
                else
                {
                    e.Graphics.DrawLine(pen, 2, e.Item.Height / 2, e.Item.Width - 2, e.Item.Height / 2);
                }
            }
        }
    }

    // 自定义浅色主题颜色表
    public class DarkColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Colours handed in by DarkToolStripRenderer; every overridden property below returns one
        /// of these four, so the base renderer draws no gradients.
        /// </summary>
        private readonly Color _menuBackground;
        private readonly Color _menuItemBackground;
        private readonly Color _highlightColor;
        private readonly Color _borderColor;

        /// <summary>
        /// Only stores the colours; the base ProfessionalColorTable supplies every property not
        /// overridden below.
        /// </summary>
        public DarkColorTable(Color menuBg, Color itemBg, Color highlight, Color border)
        {
            _menuBackground = menuBg;
            _menuItemBackground = itemBg;
            _highlightColor = highlight;
            _borderColor = border;
        }

        /// <summary>
        /// Each gradient's Begin, Middle and End return the same colour, so gradient fills come out
        /// solid.
        /// </summary>
        public override Color MenuBorder => _borderColor;
        public override Color MenuItemBorder => _borderColor;
        public override Color ToolStripBorder => _borderColor;
        public override Color MenuItemSelected => _highlightColor;
        public override Color MenuItemSelectedGradientBegin => _highlightColor;
        public override Color MenuItemSelectedGradientEnd => _highlightColor;
        public override Color MenuStripGradientBegin => _menuBackground;
        public override Color MenuStripGradientEnd => _menuBackground;
        public override Color ToolStripDropDownBackground => _menuItemBackground;
        public override Color ImageMarginGradientBegin => _menuItemBackground;
        public override Color ImageMarginGradientEnd => _menuItemBackground;
        public override Color ImageMarginGradientMiddle => _menuItemBackground;
        public override Color ToolStripContentPanelGradientBegin => _menuBackground;
        public override Color ToolStripContentPanelGradientEnd => _menuBackground;
        public override Color ToolStripPanelGradientBegin => _menuBackground;
        public override Color ToolStripPanelGradientEnd => _menuBackground;
        public override Color ButtonSelectedBorder => _borderColor;
        public override Color ButtonSelectedGradientBegin => _highlightColor;
        public override Color ButtonSelectedGradientEnd => _highlightColor;
        public override Color ButtonPressedBorder => _borderColor;
        public override Color ButtonPressedGradientBegin => _highlightColor;
        public override Color ButtonPressedGradientEnd => _highlightColor;
        public override Color ButtonCheckedGradientBegin => _highlightColor;
        public override Color ButtonCheckedGradientEnd => _highlightColor;
    }
}
