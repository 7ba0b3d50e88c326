/*
 * Prints through the default queue, which writes its result to the PDF file named by an
 * environment variable, and then inspects that file. The tests cover copies of an image, skipping
 * a setup file, and choosing paper by name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using garvilia;
using Xunit;

namespace PrintAssistant.Tests
{
    /// <summary>
    /// Against the private CUPS scheduler that tests/run.sh starts; its default queue writes a PDF file.
    /// </summary>
    public class PrintTests
    {
        private static readonly string outputPdf = Environment.GetEnvironmentVariable("PA_OUTPUT_PDF");

        private static string image(string name)
        {
            // A plain 200×100 PNG in the temp folder is enough to exercise the image path.
            string path = Path.Combine(Path.GetTempPath(), name);
            using (Bitmap bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.SteelBlue);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static string printed()
        {
            // Polls for up to 300 × 100 ms = 30 seconds until the file exists and holds the end
            // marker.
            for (int i = 0; i < 300; i++)
            {
                if (File.Exists(outputPdf))
                {
                    // the queue wraps the PDF in printer job language, so the file goes on after %%EOF
                    string pdf = File.ReadAllText(outputPdf);
                    if (pdf.Contains("%%EOF"))
                        return pdf;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no PDF from the print queue");
        }

        [Fact]
        public void ImageIsPrintedWithItsCopies()
        {
            File.Delete(outputPdf);
            DocumentPrint printDoc = new DocumentPrint(image("photo.png"), "photo.png", "42");
            printDoc.setNumberOfCopys(2);
            printDoc.doPrint();

            // The lookahead counts page objects but not the /Pages tree, so two copies must give
            // exactly two pages.
            Assert.Equal(2, Regex.Matches(printed(), @"/Type\s*/Page\b(?!s)").Count);
        }

        [Fact]
        public void PrintSetupFileIsNotPrinted()
        {
            File.Delete(outputPdf);
            // Named the way downloaded attachments are named: the jobId, an underscore, then the
            // file name.
            string setup = Path.Combine(Path.GetTempPath(), "42_" + Global.printSetupFile);
            File.WriteAllText(setup, "<PrintSetup><NumberOfCopys>2</NumberOfCopys></PrintSetup>");

            new DocumentPrint(setup, Global.printSetupFile, "42").doPrint();

            // The skip returns at once, so the test can only wait a while and then check that no
            // output appeared.
            Thread.Sleep(2000);
            Assert.False(File.Exists(outputPdf));
        }

        [Fact]
        public void PaperIsTakenFromThePrinterByName()
        {
            string printerName = new PrinterSettings().PrinterName;
            ArrayList supported = new PrinterInfo(printerName).getPaperSize();
            // Reflection reads the private PrintDocument, so the chosen paper can be checked
            // without printing.
            FieldInfo document = typeof(DocumentPrint).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance);

            // the queue's default paper is A4, so the paper is first moved away from it
            DocumentPrint printDoc = new DocumentPrint(image("paper.png"), "paper.png", "43");
            // page is the same PageSettings object that setPaperSize changes, so it reflects every
            // change.
            PageSettings page = ((PrintDocument)document.GetValue(printDoc)).DefaultPageSettings;
            printDoc.setPaperSize("A5", supported);
            Assert.Equal("A5", page.PaperSize.PaperName);

            // An unknown name leaves the previous choice in place.
            printDoc.setPaperSize("No such paper", supported);
            Assert.Equal("A5", page.PaperSize.PaperName);

            printDoc.setPaperSize("A4", supported);
            Assert.Equal("A4", page.PaperSize.PaperName);
            Assert.Contains(page.PaperSize.ToString(), supported.Cast<string>());
        }
    }
}
