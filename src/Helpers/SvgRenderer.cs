/*
 * Turns SVG markup into System.Drawing bitmaps through Svg.Skia and SkiaSharp, scaling the picture
 * to fit the requested size without changing its aspect ratio, centring it, and optionally
 * recolouring it. Both public render methods share one static dictionary cache keyed by a string
 * built from the markup's hash code, the size and the colour, and a cache hit returns the same
 * Bitmap instance that earlier callers received. Each render draws into an SKBitmap, encodes it as
 * PNG and decodes that into a GDI+ Bitmap that is then copied. Exceptions thrown inside a render's
 * try block produce a grey error image, which is not cached. ClearCache disposes every cached
 * bitmap, including ones that callers may still hold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;

namespace PlcConfigurationTool.Helpers
{
    public static class SvgRenderer
    {
        /// <summary>
        /// Shared by RenderSvg, RenderSvgAsIcon and ConvertToBitmap; entries are removed only by
        /// ClearCache or by the size check in ConvertToBitmap.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _cache = new Dictionary<string, Bitmap>();

        /// <summary>
        /// 渲染SVG为默认大小的图像
        /// </summary>
        public static Bitmap RenderSvg(string svgContent, int width, int height, Color? color = null)
        {
            // A null colour adds nothing after the last dash, so 32×32 with no colour gives
            // "<hash>-32-32-"; the key holds only the markup's hash code, not the markup itself.
            string cacheKey = $"{svgContent.GetHashCode()}-{width}-{height}-{color?.GetHashCode()}";

            // 检查缓存
            if (_cache.TryGetValue(cacheKey, out Bitmap cachedBitmap))
            {
                // The cached instance itself is returned, so every caller with the same key shares
                // one Bitmap.
                return cachedBitmap;
            }

            try
            {
                using (var svg = new Svg.Skia.SKSvg())
                {
                    // 从字符串加载SVG
                    byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(svgContent);
                    using (var stream = new MemoryStream(byteArray))
                    {
                        // Load fills svg.Picture; the size and drawing below all come from its
                        // CullRect.
                        svg.Load(stream);

                        // 创建SkiaSharp位图
                        using var skBitmap = new SkiaSharp.SKBitmap(width, height, false);
                        using (var canvas = new SkiaSharp.SKCanvas(skBitmap))
                        {
                            // Cleared to transparent so any area the scaled picture does not cover
                            // stays transparent rather than holding whatever the new buffer
                            // contained.
                            canvas.Clear(SkiaSharp.SKColors.Transparent);

                            // 计算缩放比例，保持宽高比
                            float scaleX = width / (float)svg.Picture.CullRect.Width;
                            float scaleY = height / (float)svg.Picture.CullRect.Height;
                            // The smaller factor makes the whole picture fit: a 24×24 CullRect
                            // into 48×32 gives scaleX 2 and scaleY 1.333, so 1.333 is used and the
                            // drawing is 32×32.
                            float scale = Math.Min(scaleX, scaleY);

                            // 居中绘制
                            canvas.Translate(
                                (width - svg.Picture.CullRect.Width * scale) / 2,
                                (height - svg.Picture.CullRect.Height * scale) / 2);
                            // Translate runs before Scale, so the centring offsets are in output
                            // pixels; for the 48×32 example the picture is shifted 8 pixels right
                            // and 0 down.
                            canvas.Scale(scale);

                            // 应用颜色（如果需要）
                            if (color.HasValue)
                            {
                                // Using SrcIn with the given colour keeps the SVG's alpha and
                                // replaces every visible pixel with that single colour.
                                using var paint = new SkiaSharp.SKPaint
                                {
                                    ColorFilter = SkiaSharp.SKColorFilter.CreateBlendMode(
                                        new SkiaSharp.SKColor(color.Value.R, color.Value.G, color.Value.B, color.Value.A),
                                        SkiaSharp.SKBlendMode.SrcIn)
                                };
                                canvas.DrawPicture(svg.Picture, paint);
                            }
                            else
                            {
                                canvas.DrawPicture(svg.Picture);
                            }
                        }

                        // 转换为System.Drawing.Bitmap
                        using (var image = SkiaSharp.SKImage.FromBitmap(skBitmap))
                        using (var encoded = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                        using (var pngStream = encoded.AsStream())
                        using (var decoded = new Bitmap(pngStream))
                        {
                            // The image is passed through PNG encoding and copied, so that the Bitmap
                            // owns its pixels and depends on neither the Skia buffer nor the stream.
                            var result = new Bitmap(decoded);

                            // 缓存结果
                            _cache[cacheKey] = result;

                            // This result is also the cached object, so disposing it through one
                            // caller affects later cache hits for the same key.
                            return result;
                        }
                    }
                }
            }
            catch
            {
                // 渲染失败时返回占位符
                Bitmap placeholder = new Bitmap(width, height);
                // Placeholder is not cached, so each later call with the same input tries the
                // render again.
                using (Graphics g = Graphics.FromImage(placeholder))
                {
                    g.Clear(Color.LightGray);
                    // Outline uses width-1 and height-1 so the right and bottom edges fall inside
                    // the image.
                    g.DrawRectangle(Pens.Red, 0, 0, width - 1, height - 1);
                    g.DrawString("SVG Error", SystemFonts.DefaultFont, Brushes.Red, 2, 2);
                }
                return placeholder;
            }
        }

        /// <summary>
        /// 专门渲染图标的方法（确保图标居中且清晰）
        /// </summary>
        public static Bitmap RenderSvgAsIcon(string svgContent, int size, Color? color = null, float padding = 0.1f)
        {
            // The "icon_" prefix and padding term keep icon entries apart from RenderSvg entries
            // that share the same markup, size and colour; the hash is written as eight hex
            // digits.
            string cacheKey = $"icon_{svgContent.GetHashCode():X8}-{size}-{color?.GetHashCode()}-{padding}";

            // 检查缓存
            if (_cache.TryGetValue(cacheKey, out Bitmap cachedBitmap))
            {
                return cachedBitmap;
            }

            try
            {
                using (var svg = new Svg.Skia.SKSvg())
                {
                    // 加载SVG
                    byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(svgContent);
                    using (var stream = new MemoryStream(byteArray))
                    {
                        svg.Load(stream);

                        // 创建SkiaSharp位图
                        using var skBitmap = new SkiaSharp.SKBitmap(size, size, false);
                        using (var canvas = new SkiaSharp.SKCanvas(skBitmap))
                        {
                            canvas.Clear(SkiaSharp.SKColors.Transparent);

                            // CullRect gives the bounds of the SVG's drawn content; scale and
                            // centring are worked out from it.
                            var drawingBounds = svg.Picture.CullRect;

                            // 计算缩放比例（保持宽高比）
                            float availableSize = size * (1 - 2 * padding); // 可用区域
                            // Padding is a fraction of size taken off each side: size 32 with
                            // padding 0.1 leaves 25.6, so a 24×24 picture is scaled by about
                            // 1.067. A padding of 0.5 or more leaves zero or negative space.
                            float scaleX = availableSize / drawingBounds.Width;
                            float scaleY = availableSize / drawingBounds.Height;
                            float scale = Math.Min(scaleX, scaleY);

                            // 计算居中位置
                            float scaledWidth = drawingBounds.Width * scale;
                            float scaledHeight = drawingBounds.Height * scale;
                            // Offsets centre the scaled picture: in the 32-pixel example (32 -
                            // 25.6) / 2 = 3.2 on each axis.
                            float offsetX = (size - scaledWidth) / 2;
                            float offsetY = (size - scaledHeight) / 2;

                            // 应用变换
                            canvas.Translate(offsetX, offsetY);
                            canvas.Scale(scale);

                            // 应用颜色
                            if (color.HasValue)
                            {
                                var skColor = new SkiaSharp.SKColor(color.Value.R, color.Value.G, color.Value.B, color.Value.A);
                                using (var paint = new SkiaSharp.SKPaint())
                                {
                                    paint.ColorFilter = SkiaSharp.SKColorFilter.CreateBlendMode(skColor, SkiaSharp.SKBlendMode.SrcIn);
                                    // Antialiasing and high filter quality smooth edges at small
                                    // icon sizes, in both the tinted and the untinted branch.
                                    paint.IsAntialias = true;
                                    paint.FilterQuality = SkiaSharp.SKFilterQuality.High;
                                    canvas.DrawPicture(svg.Picture, paint);
                                }
                            }
                            else
                            {
                                using (var paint = new SkiaSharp.SKPaint())
                                {
                                    paint.IsAntialias = true;
                                    paint.FilterQuality = SkiaSharp.SKFilterQuality.High;
                                    canvas.DrawPicture(svg.Picture, paint);
                                }
                            }
                        }

                        // Conversion and caching are done in ConvertToBitmap, which also applies
                        // the cache size limit.
                        return ConvertToBitmap(skBitmap, cacheKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error icon is not cached, so the next call with the same input tries to
                // render again.
                return CreateErrorIcon(size, ex.Message);
            }
        }

        /// <summary>
        /// 转换SKBitmap到Bitmap
        /// </summary>
        private static Bitmap ConvertToBitmap(SkiaSharp.SKBitmap skBitmap, string cacheKey)
        {
            // Same PNG round trip as RenderSvg: the SKBitmap is encoded and decoded, then copied
            // so the result owns its pixels.
            using (var image = SkiaSharp.SKImage.FromBitmap(skBitmap))
            using (var encoded = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
            using (var pngStream = encoded.AsStream())
            using (var decoded = new Bitmap(pngStream))
            {
                // 复制一份，位图不依赖已释放的流
                var result = new Bitmap(decoded);

                //限制缓存大小
                if (_cache.Count > 100)
                {
                    // Once the cache holds more than 100 entries it is emptied before the new one
                    // is added, leaving one entry. Cleared bitmaps are not disposed, so ones
                    // already handed out remain usable.
                    _cache.Clear();
                }

                _cache[cacheKey] = result;
                return result;
            }
        }

        /// <summary>
        /// 创建错误图标
        /// </summary>
        private static Bitmap CreateErrorIcon(int size, string errorMessage)
        {
            // Error image of the requested size: grey background, red outline and a centred red
            // cross character.
            Bitmap icon = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(icon))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.LightGray);
                // Line width grows with size but never drops below 1, e.g. size 64 gives 2 and
                // size 16 gives 1.
                using (Pen pen = new Pen(Color.Red, Math.Max(1, size / 32)))
                {
                    g.DrawRectangle(pen, 2, 2, size - 5, size - 5);
                }

                // 绘制错误标记
                float fontSize = Math.Max(8, size / 8);
                using (Font font = new Font("Arial", fontSize))
                using (Brush brush = new SolidBrush(Color.Red))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString("❌", font, brush, new RectangleF(0, 0, size, size), format);
                }
            }
            return icon;
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void ClearCache()
        {
            // 显式释放所有缓存中的 Bitmap
            foreach (var bitmap in _cache.Values)
            {
                // Bitmaps are disposed as well as removed, so any caller still holding one from
                // the cache gets a disposed image after this.
                bitmap.Dispose();
            }
            _cache.Clear();
        }
    }
}
