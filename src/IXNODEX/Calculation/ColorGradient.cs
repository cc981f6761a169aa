/*
 * Maps a number onto a three-stop colour scale (From, Mid, To) and hands out colours for chart
 * groups. Every entry point turns its input into a factor and calls Calculate01. Calculate01
 * blends red, green and blue on the From–Mid half below 0.5 and on the Mid–To half from 0.5, and
 * always keeps From's alpha. The static Make… factories only preset the three stops, and
 * NumberAndColorGroups spreads the scale over groups ranked by size.
 */
using HLV;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using HLV.Mathematics.LinearAlgebra;

namespace IXNODEX.Calculation
{
	public class ColorGradient
	{
		public readonly Color From, Mid, To;

		public ColorGradient(Color from, Color mid, Color to)
		{
			From = from; Mid = mid; To = to;
		}

		/// <summary>
		/// Normalises v into the min..max span: min 10, max 30 and v 20 give 0.5, which is exactly
		/// the Mid colour.
		/// </summary>
		public Color CalculateMinMax(double min, double max, double v)
		{
			return Calculate01((v - min) / (max - min));
		}

		/// <summary>
		/// Shifts −1..1 onto 0..1: −1 becomes 0, 0 becomes 0.5 and 1 becomes 1.
		/// </summary>
		public Color CalculateNeg1Pos1(double fac)
		{
			return Calculate01((fac / 2) + 0.5);
		}

		/// <summary>
		/// The factor first goes through Helper.Numbers.LimitToRange with bounds 0 and 1. Below 0.5
		/// each channel is From + (Mid − From)·2·fac, and from 0.5 on it is Mid + (To − Mid)·2·(fac −
		/// 0.5). Each channel is held to 0..255 before the int cast truncates it.
		/// </summary>
		public Color Calculate01(double fac)
		{
			fac = Helper.Numbers.LimitToRange(0, 1, fac);
			if (fac < 0.5)
				return Color.FromArgb(
					From.A,
					(int)Math.Max(0, Math.Min(255, (From.R + ((Mid.R - From.R) * (fac - 0) * 2)))),
					(int)Math.Max(0, Math.Min(255, (From.G + ((Mid.G - From.G) * (fac - 0) * 2)))),
					(int)Math.Max(0, Math.Min(255, (From.B + ((Mid.B - From.B) * (fac - 0) * 2)))));
			else
				return Color.FromArgb(
					From.A,
					(int)Math.Max(0, Math.Min(255, (Mid.R + ((To.R - Mid.R) * (fac - 0.5) * 2)))),
					(int)Math.Max(0, Math.Min(255, (Mid.G + ((To.G - Mid.G) * (fac - 0.5) * 2)))),
					(int)Math.Max(0, Math.Min(255, (Mid.B + ((To.B - Mid.B) * (fac - 0.5) * 2)))));

		}
		/// <summary>
		/// Uses requestedIndex / steps as the factor, so steps 4 and index 1 give 0.25.
		/// </summary>
		public Color Calculate01(int steps, int requestedIndex)
		{
			var fac = ((double)requestedIndex / steps);
			return Calculate01(fac);
		}

		public static ColorGradient MakeDarkRedWhiteDarkRed()
		{
			var from = Color.FromArgb(255, 80, 80);
			var mid = Color.FromArgb(255, 255, 255);
			var to = Color.FromArgb(255, 80, 80);
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeDarkRedBlackDarkRed()
		{
			var from = Color.FromArgb(255, 80, 80);
			var mid = Color.FromArgb(0, 0, 0);
			var to = Color.FromArgb(255, 80, 80);
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeRedBlackRed()
		{
			var from = Color.FromArgb(255, 0, 0);
			var mid = Color.FromArgb(0, 0, 0);
			var to = Color.FromArgb(255, 0, 0);
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeDarkRedBlackBlue()
		{
			var from = Color.FromArgb(255, 80, 80);
			var mid = Color.FromArgb(0, 0, 0);
			var to = Color.FromArgb(80, 80, 255);
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeDarkGreenWhiteRed()
		{
			var from = Color.FromArgb(120, 60, 60);
			var mid = Color.FromArgb(255, 255, 255);
			var to = Color.FromArgb(60, 120, 60);
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeLightRedGreenRed()
		{
			var from = Color.FromArgb(255, 120, 120);
			var mid = Color.FromArgb(120, 255, 120);
			var to = from;
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeDarkRedGreenRed()
		{
			var from = Color.FromArgb(120, 60, 60);
			var mid = Color.FromArgb(60, 120, 60);
			var to = from;
			return new ColorGradient(from, mid, to);
		}
		public static ColorGradient MakeMaxDynamicRange()
		{
			var blue = Color.FromArgb(120, 120, 255);
			var green = Color.FromArgb(120, 255, 120);
			var red = Color.FromArgb(255, 120, 120);
			return new ColorGradient(blue, green, red);
		}


		/// <summary>
		/// One entry of NumberAndColorGroups: the group's key, its rank by size and its colour.
		/// </summary>
		public class Group<TKey>
		{
			public TKey Key { get; set; }
			public int Index { get; set; }
			public Color Color { get; set; }
		}

		/// <summary>
		/// Ranks groups from largest to smallest and gives rank i the factor i / count. Three
		/// groups get 0, 1/3 and 2/3, so the largest group gets From and no group reaches 1. Equal
		/// counts keep first-appearance order, because OrderByDescending is stable. An empty list
		/// yields an empty dictionary.
		/// </summary>
		public IDictionary<TKey, Group<TKey>> NumberAndColorGroups<TElement, TKey>(IEnumerable<TElement> lst, Func<TElement, TKey> grouper)
		{
			var grps = lst.GroupBy(grouper).OrderByDescending(b => b.Count()).ToList();
			var count = grps.Count;
			var rv = new Dictionary<TKey, Group<TKey>>();
			for (var i = 0; i < count; i++)
			{
				var fac = i / (double)count;
				var group = grps[i];
				var data = new Group<TKey>();
				data.Key = group.Key;
				data.Index = i;
				data.Color = Calculate01(fac);
				rv.Add(data.Key, data);
			}
			return rv;
		}

	}
}
