// Stand-in for DockPanelSuite.ThemeVS2015 (VS2015LightTheme, VS2015DarkTheme), not served here; the
// 011 OSDContainer sets one of them on its DockPanel. Both take the factories and skin of the plain
// theme inside DockPanelSuite 3.1.1 itself (its internal DefaultTheme), so that DockPanel shows its contents.
using System;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            var plain = (ThemeBase)Activator.CreateInstance(typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme"), true);
            foreach (var property in typeof(DockPanelExtender).GetProperties())
                if (property.CanWrite && property.GetValue(plain.Extender) != null) property.SetValue(Extender, property.GetValue(plain.Extender));
            Skin = plain.Skin;
            if (plain.ColorPalette != null) ColorPalette = plain.ColorPalette;
            if (plain.ImageService != null) ImageService = plain.ImageService;
            if (plain.PaintingService != null) PaintingService = plain.PaintingService;
        }
    }

    public class VS2015DarkTheme : VS2015LightTheme
    {
    }
}
