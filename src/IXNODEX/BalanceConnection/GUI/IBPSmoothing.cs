/*
 * Sets a Graphics object's smoothing to anti-aliasing until Dispose restores the mode that was
 * current at construction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IXNODEX.BalanceConnection.GUI
{
	public class IBPSmoothing : IDisposable
	{
		private Graphics m_g;
		private SmoothingMode m_eMode;

		public IBPSmoothing( Graphics g )
		{
			m_g = g;
			m_eMode = g.SmoothingMode;
			m_g.SmoothingMode = SmoothingMode.AntiAlias;
		}

		public void Dispose()
		{
			m_g.SmoothingMode = m_eMode;
		}
	}
}
