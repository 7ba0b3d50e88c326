/*
 * Prints one attachment on the default printer. The setters only change the PrintDocument's
 * printer and page settings, and doPrint then decides by extension. Images go through
 * PrintDocument.Print, which raises PrintPage so that printImagePage draws the scaled picture and
 * the optional watermark. Files ending in .xml are skipped. Anything else is handed to the shell's
 * print verb, which uses none of those settings.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

namespace garvilia
{
    /// <summary>
    /// 在默认打印机上打印一个附件。图片通过System.Drawing.Printing打印，按页面大小缩放并加上水印；
    /// 其它文档（PDF、Office文件）交给Windows关联的程序打印；打印设置文件（.xml）不打印。
    /// 打印工作列的文档名为 jobId + "_" + 文件名，打印队列监视以此找到这个工作列。
    /// </summary>
    class DocumentPrint
    {
        private static readonly String[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };

        private String fullPath;
        private String markInfo;
        /// <summary>
        /// One PrintDocument per attachment; every setter writes into it, so the setters must run
        /// before doPrint.
        /// </summary>
        private PrintDocument document = new PrintDocument();

        public DocumentPrint(String fullPath, String fileName, String jobId)
        {
            this.fullPath = fullPath;
            document.DocumentName = jobId + "_" + fileName;
            document.DefaultPageSettings.Color = true;
            // The handler never sets HasMorePages, so each print run draws a single page, and the
            // number of copies comes from PrinterSettings.Copies.
            document.PrintPage += printImagePage;
        }

        public void setNumberOfCopys(UInt32 copies)
        {
            document.PrinterSettings.Copies = (short)copies;
        }

        public void setCollate(Boolean collate)
        {
            document.PrinterSettings.Collate = collate;
        }

        public void setLandscapePrint(Boolean landscape)
        {
            document.DefaultPageSettings.Landscape = landscape;
        }

        public void setPrintPage(UInt32 from, UInt32 to)
        {
            document.PrinterSettings.PrintRange = PrintRange.SomePages;
            document.PrinterSettings.FromPage = (int)from;
            document.PrinterSettings.ToPage = (int)to;
        }

        /// <summary>
        /// supported为默认打印机的PaperSize.ToString()；不在其中的纸张名保留打印机的默认纸张
        /// </summary>
        public void setPaperSize(String name, ArrayList supported)
        {
            // The first paper whose name matches and whose ToString appears in supported wins;
            // with no match the loop ends and the current paper stays.
            foreach (PaperSize size in document.PrinterSettings.PaperSizes)
            {
                if (size.PaperName == name && supported.Contains(size.ToString()))
                {
                    document.DefaultPageSettings.PaperSize = size;
                    return;
                }
            }
        }

        /// <summary>
        /// 分辨率种类名，如"Medium"；打印机没有的保留默认分辨率
        /// </summary>
        public void setPaperResolution(String kind)
        {
            foreach (PrinterResolution resolution in document.PrinterSettings.PrinterResolutions)
            {
                // Compared by enum name, so kind must be spelled exactly like a
                // PrinterResolutionKind value, for example "High".
                if (resolution.Kind.ToString() == kind)
                {
                    document.DefaultPageSettings.PrinterResolution = resolution;
                    return;
                }
            }
        }

        public void setMarkInfo(String markInfo)
        {
            this.markInfo = markInfo;
        }

        public void doPrint()
        {
            // Lowercased so that ".PNG" and ".png" both take the image path.
            String extension = Path.GetExtension(fullPath).ToLowerInvariant();
            if (extension == ".xml")
                return;
            if (imageExtensions.Contains(extension))
            {
                document.Print();
                return;
            }
            // Shell printing leaves copies, paper, page range, orientation and watermark to the
            // associated program; none of the settings above reach it.
            ProcessStartInfo printInfo = new ProcessStartInfo(fullPath);
            printInfo.Verb = "print";
            printInfo.UseShellExecute = true;
            printInfo.CreateNoWindow = true;
            printInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process.Start(printInfo);
        }

        private void printImagePage(object sender, PrintPageEventArgs e)
        {
            Rectangle area = e.MarginBounds;
            // The file is opened again on every page and released right after drawing.
            using (Image image = Image.FromFile(fullPath))
            {
                // The smaller ratio keeps the whole picture inside the margins without distortion:
                // a 200×100 image in a 650×900 area gives min(3.25, 9) = 3.25, so it is drawn
                // 650×325 at the top-left corner of the margins.
                float scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
                e.Graphics.DrawImage(image, area.X, area.Y, image.Width * scale, image.Height * scale);
            }
            // Drawn after the image so the text lies on top; alpha 96 of 255 leaves the picture
            // visible underneath, and the text is centred in the margin rectangle.
            if (markInfo != null)
            {
                using (Font font = new Font(FontFamily.GenericSansSerif, 36))
                using (Brush brush = new SolidBrush(Color.FromArgb(96, Color.Gray)))
                using (StringFormat center = new StringFormat())
                {
                    center.Alignment = StringAlignment.Center;
                    center.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(markInfo, font, brush, area, center);
                }
            }
        }
    }
}
