/*
 * Sends a block of text to the default printer, page by page. PrintText splits the text into a
 * queue of lines kept in a field and then starts the print job. Each page event takes as many
 * lines as fit between the margins and asks for another page while lines remain, so the queue
 * carries progress from one page to the next.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace IXNODEX.BalanceConnection
{
    public class TextPrinter
    {
        private Queue<string> _lines;

        public Font Font { get; set; }

        public TextPrinter()
        {
            Font = new System.Drawing.Font("Verdana", 8);
        }

        public void PrintText(string text)
        {
            PrepareLines(text);

            var document = new PrintDocument();
            document.PrintPage += PrintTextFileHandler;
            document.Print();
        }

        private void PrepareLines(string text)
        {
            // CRLF and lone CR both become LF, so every line ending gives exactly one split; empty
            // text gives one empty line.
            text = text.Replace("\r\n", "\n").Replace("\r", "\n");
            var lines = text.Split('\n');
            _lines = new Queue<string>(lines);
        }

        private void PrintTextFileHandler(object sender, PrintPageEventArgs ppeArgs)
        {
            Graphics g = ppeArgs.Graphics;
            float xPos = ppeArgs.MarginBounds.Left;
            float yPos = ppeArgs.MarginBounds.Top;
            float lineHeight = Font.GetHeight(g);
            // Truncating division: a 500-unit margin height with 13-unit lines fits 38 lines.
            int maxLines = (int)(ppeArgs.MarginBounds.Height / lineHeight);
            int i = 0;

            while (i < maxLines && _lines.Count > 0)
            {
                string line = _lines.Dequeue();
                float lineY = yPos + i * lineHeight;
                using (var format = new StringFormat())
                {
                    g.DrawString(line, Font, Brushes.Black, xPos, lineY, format);
                }
                i++;
            }

            // When true, the framework raises PrintPage again, and the next page continues from
            // the lines still in the queue.
            ppeArgs.HasMorePages = _lines.Count > 0;
        }
    }
}
