/*
 * Three output-pattern functions, ZPLEscape, ZPLText and ZPLImage, produce text for ZPL label
 * output. Each function declares its parameters through GetParameters, and CallInternal reads the
 * argument values by position in that same order. ZPLEscape strips characters from text. ZPLText
 * and ZPLImage create a new GRFRenderer and return its rendered string for a named variable. Blank
 * required inputs yield an empty string, and a failed image load yields the literal "error".
 */
using IXNODEX.BalanceConnection.OutputPatterns;
using IXNODEX.Printing;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZXing;

namespace IXNODEX.BalanceConnection.Output.Helpers
{
    public class ZPLEscapeOPFunction : OutputPatternFunction
    {
        public override string Name
        {
            get { return "ZPLEscape"; }
        }

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("text", null, true);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var text = argumentValues[0];
            if (text.IsNullOrWhitespace())
                return "";
            // ZPL uses caret and tilde as command prefixes, so both are removed: "A^B~C" becomes
            // "ABC".
            return text.Replace("~", "").Replace("^", "");
        }
    }

    public class ZPLTextOPFunction : OutputPatternFunction
    {
        public override string Name
        {
            get { return "ZPLText"; }
        }

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("name", "grfVariableName");
            yield return new OutputPatternFunctionParameter("text", null, true);
            yield return new OutputPatternFunctionParameter("fontFamily", "Arial");
            yield return new OutputPatternFunctionParameter("fontSize", "12");
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var name = argumentValues[0];
            var text = argumentValues[1];
            // When either the name or the text is blank, nothing is emitted and no font or
            // renderer is created.
            if (name.IsNullOrWhitespace() || text.IsNullOrWhitespace())
                return "";
            var fontFamily = argumentValues[2];
            // Unparsable input falls back to 12, so "abc" gives 12, while "100" parses and is
            // capped by the next line.
            var fontSize = Helper.Numbers.TryString2Double(argumentValues[3]).GetValueOrDefault(12);
            // This caps only the upper end: 100 becomes 72, and 20 stays 20.
            fontSize = Math.Min(72, fontSize);
            // The font is only needed while rendering, because the renderer returns a string, so
            // it is disposed on exit.
            using (var font = new Font(fontFamily, (float)fontSize))
            {
                var renderer = new GRFRenderer(300);
                return renderer.RenderText(name, text, font);
            }
        }
    }

    public class ZPLImageOPFunction : OutputPatternFunction
    {
        /// <summary>
        /// A single static logger is shared by all instances of this function.
        /// </summary>
        private static readonly log4net.ILog _logger = LogManager.GetLogger(typeof(ZPLImageOPFunction));

        public override string Name
        {
            get { return "ZPLImage"; }
        }

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("name", "variableName");
            yield return new OutputPatternFunctionParameter("imageFilePath", "C:\\Logo.1bit.bmp");
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var name = argumentValues[0];
            if (name.IsNullOrWhitespace())
                return "";
            var path = argumentValues[1];
            if (path.IsNullOrWhitespace())
                return "";

            Bitmap image;
            try
            {
                // Image.FromFile can return a non-Bitmap image such as a Metafile, and the cast
                // then throws; the catch below handles that case and load failures alike.
                image = (Bitmap)Image.FromFile(path);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Could not load image file {0}: {1}", path, ex.FlatMessage());
                // Failure is logged and returned as text, so pattern processing continues with
                // "error" in the output.
                return "error";
            }
            // Image.FromFile keeps the file locked until the image is disposed, and this using
            // releases the lock after rendering.
            using (image)
            {
                var renderer = new GRFRenderer(300);
                // The bitmap is rendered as loaded, with no rotation or flip.
                return renderer.RenderBitmap(name, image, RotateFlipType.RotateNoneFlipNone);
            }
        }
    }

}
