/*
 * Wraps a System.Drawing Color so XmlSerializer can store it as two attributes: an HTML colour
 * string and an alpha byte. The implicit conversions let callers pass Color and ColorXml
 * interchangeably.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
	public class ColorXml
	{
		private Color color_ = Color.Black;

		public ColorXml() { }
		public ColorXml(Color c) { color_ = c; }
		
		public Color ToColor() { return color_; }
		public void FromColor(Color c) { color_ = c; }

		public static implicit operator Color(ColorXml x) { return x.ToColor(); }
		public static implicit operator ColorXml(Color c) { return new ColorXml(c); }

		[XmlAttribute]
		public string Web
		{
			get { return ColorTranslator.ToHtml(color_); }
			set
			{

				try
				{
					// The current alpha is kept, so Alpha and Web can be deserialized in either
					// order. Any parse failure resets to opaque black.
					if (Alpha == 255) color_ = ColorTranslator.FromHtml(value);
					else color_ = Color.FromArgb(Alpha, ColorTranslator.FromHtml(value));
				}
				catch (Exception)
				{
					color_ = Color.Black;
				}


			}
		}
		[XmlAttribute]
		public byte Alpha
		{
			get { return color_.A; }
			set
			{
				if (value != color_.A) color_ = Color.FromArgb(value, color_);
			}
		}
		/// <summary>
		/// XmlSerializer's ShouldSerialize convention leaves Alpha out when the colour is fully
		/// opaque.
		/// </summary>
		public bool ShouldSerializeAlpha() { return Alpha < 255; }
	}

}
