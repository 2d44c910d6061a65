/*
 * Merges PDF files with PDFsharp and stamps images and text onto every page of a PDF. PdfImage and
 * PdfText carry positions in drawing units, which PdfSign scales to points using the paper size
 * given to the constructor, or treats as millimetres when none was given. PdfSign registers
 * PlugInFontResolver first so text fonts can be found by file name; the resolver searches font
 * folders and falls back to fonts bundled with PDFsharp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace MelleRia.Cad.Common
{
    /// <summary>盖到 PDF 上的一张图片：文件、宽高、左下角位置（图纸单位）、转角（度，逆时针）</summary>
    public class PdfImage
    {
        public string FilePath;
        public float Width, Height, X, Y, Angle;

        public PdfImage(string filePath, float width, float height, float x, float y, float angle)
        {
            FilePath = filePath;
            Width = width;
            Height = height;
            X = x;
            Y = y;
            Angle = angle;
        }
    }

    /// <summary>写到 PDF 上的一段文字：内容、字体文件、字高（图纸单位）、字形、基线左端位置、转角（度）</summary>
    public class PdfText
    {
        public string Text, FontFile;
        public float Size, X, Y, Angle;
        public int Style;

        public PdfText(string text, string fontFile, float size, int style, float x, float y, float angle)
        {
            Text = text;
            FontFile = fontFile;
            Size = size;
            Style = style;
            X = x;
            Y = y;
            Angle = angle;
        }
    }

    /// <summary>
    /// PDF 的合并与签章（PDFsharp）
    /// </summary>
    public class PdfOperate
    {
        /// <summary>
        /// Zero when the parameterless constructor is used, which PdfSign treats as units in
        /// millimetres.
        /// </summary>
        readonly float m_PaperWidth, m_PaperHeight;

        public PdfOperate()
        {
        }

        /// <summary>paperWidth、paperHeight：图纸的纸张尺寸，签章位置以它为准换算到页面上</summary>
        public PdfOperate(float paperWidth, float paperHeight)
        {
            m_PaperWidth = paperWidth;
            m_PaperHeight = paperHeight;
        }

        /// <summary>把各 PDF 的全部页面依次合成一个多页 PDF</summary>
        public void MergePDFFilesToMultiple(List<string> files, string outPath)
        {
            // An empty list returns without creating outPath.
            if (files.Count == 0) return;
            using (var output = new PdfDocument())
            {
                foreach (string file in files)
                {
                    // Import mode is what lets pages of another document be added to output; pages
                    // keep the order of the files and of the pages within each file.
                    using (PdfDocument input = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                        foreach (PdfPage page in input.Pages) output.AddPage(page);
                }
                output.Save(outPath);
            }
        }

        /// <summary>在 srcPath 的各页上放上图片和文字，存为 destPath</summary>
        public void PdfSign(string srcPath, string destPath, List<PdfImage> images, List<PdfText> texts)
        {
            PlugInFontResolver.Register();
            using (PdfDocument doc = PdfReader.Open(srcPath, PdfDocumentOpenMode.Modify))
            {
                foreach (PdfPage page in doc.Pages)
                {
                    double pageW = page.Width.Point, pageH = page.Height.Point;
                    // Scaled per axis and per page: a 210 × 297 paper size on a 595 × 842 point
                    // page gives sx ≈ 2.83. Without a paper size, 72/25.4 ≈ 2.83 points per
                    // millimetre is used.
                    double sx = m_PaperWidth > 0 ? pageW / m_PaperWidth : 72 / 25.4;
                    double sy = m_PaperHeight > 0 ? pageH / m_PaperHeight : 72 / 25.4;
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        foreach (PdfImage img in images)
                        {
                            // A missing image file is skipped without error.
                            if (!File.Exists(img.FilePath)) continue;
                            // XGraphics has y growing downward, so Y is measured up from the page
                            // bottom; the point is the image's lower-left corner.
                            var pt = new XPoint(img.X * sx, pageH - img.Y * sy);
                            XGraphicsState state = gfx.Save();
                            // The angle is negated because of the flipped y axis, so a positive
                            // Angle still turns counterclockwise; Save and Restore keep one
                            // stamp's rotation out of the next.
                            gfx.RotateAtTransform(-img.Angle, pt);
                            using (XImage image = XImage.FromFile(img.FilePath))
                                gfx.DrawImage(image, pt.X, pt.Y - img.Height * sy, img.Width * sx, img.Height * sy);
                            gfx.Restore(state);
                        }
                        foreach (PdfText txt in texts)
                        {
                            var pt = new XPoint(txt.X * sx, pageH - txt.Y * sy);
                            // The family name is the font file's name without extension, which the
                            // resolver turns back into a file. The size is scaled by sy and held
                            // to at least 1 point, and Style is cast straight to XFontStyleEx.
                            var font = new XFont(Path.GetFileNameWithoutExtension(txt.FontFile), Math.Max(txt.Size * sy, 1), (XFontStyleEx)txt.Style);
                            XGraphicsState state = gfx.Save();
                            gfx.RotateAtTransform(-txt.Angle, pt);
                            // BaseLineLeft puts the left end of the baseline on the point; null
                            // text is drawn as an empty string.
                            gfx.DrawString(txt.Text ?? string.Empty, font, XBrushes.Black, pt, XStringFormats.BaseLineLeft);
                            gfx.Restore(state);
                        }
                    }
                }
                doc.Save(destPath);
            }
        }
    }

    /// <summary>
    /// 字体：按字体名在插件目录的 Fonts、系统字体目录中找同名 .ttf/.otf 文件，找不到时用 PDFsharp 自带的字体
    /// </summary>
    class PlugInFontResolver : IFontResolver
    {
        public static void Register()
        {
            try
            {
                // Set only once; an InvalidOperationException is caught and ignored, leaving the
                // resolver already in effect.
                if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new PlugInFontResolver();
            }
            catch (InvalidOperationException)
            {
            }
        }

        static IEnumerable<string> Folders()
        {
            // The plugin's Fonts folder is searched first, so a font there wins over one with the
            // same name in the system folders.
            yield return Path.Combine(GlobalData.RunEnviRootPath, "Fonts");
            yield return Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            yield return "/usr/share/fonts";
            yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts");
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            foreach (string dir in Folders())
            {
                // Folders that are empty or absent on the current platform are skipped.
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) continue;
                foreach (string ext in new[] { ".ttf", ".otf" })
                {
                    // Searches subfolders too. In each folder .ttf is tried before .otf, and the
                    // full path of the first hit becomes the face name that GetFont later reads.
                    string[] found = Directory.GetFiles(dir, familyName + ext, SearchOption.AllDirectories);
                    if (found.Length > 0) return new FontResolverInfo(found[0]);
                }
            }
            // Italic doesn't affect the fallback; only bold picks the bold face.
            return new FontResolverInfo(isBold ? "SegoeWP-Bold" : "SegoeWP");
        }

        public byte[] GetFont(string faceName)
        {
            if (faceName == "SegoeWP-Bold") return PdfSharp.WPFonts.FontDataHelper.SegoeWPBold;
            if (faceName == "SegoeWP") return PdfSharp.WPFonts.FontDataHelper.SegoeWP;
            // Any other face name is a file path returned by ResolveTypeface.
            return File.ReadAllBytes(faceName);
        }
    }
}
