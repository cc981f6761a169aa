/*
 * Applies a light or dark color scheme to Windows Forms user interfaces, driven by the shared
 * static flags IsDarkMode and IsInExpertMode. ToggleTheme flips the flag and re-themes every open
 * form, while ApplyTheme themes a single control tree. For each form, ApplyThemeToAllForms first
 * updates the native title bar through the DWM API and the window icon, then restyles its strips,
 * then walks every nested control recursively. Dark mode relies on owner drawing and event
 * handlers (tab headers, list view headers, disabled buttons and labels) that are attached on each
 * pass and removed again for light mode, so repeated passes must not stack duplicate handlers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Properties;
using IXNODEX.BalanceConnection.GUI.Ports;

namespace IXNODEX.BalanceConnection.GUI.Theme
{
    public static class ThemeManager
    {
        [DllImport("DwmApi", EntryPoint = "DwmSetWindowAttribute")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, int[] attrValue, int attrSize);

        /// <summary>
        /// Light mode follows the system control color, so it changes with the Windows color scheme
        /// rather than using a fixed value.
        /// </summary>
        private static readonly Color LightBackColor = SystemColors.Control;
        private static readonly Color LightForeColor = Color.Black;

        /// <summary>
        /// This gray (70,70,70) is also written as literal values in the strip, list view, tab and
        /// text box code below, so changing the dark palette means updating those places too.
        /// </summary>
        private static readonly Color DarkBackColor = Color.FromArgb(70,70,70);
        private static readonly Color DarkForeColor = Color.White;

        /// <summary>
        /// The DWM title-bar attribute IDs passed to DwmSetWindowAttribute in ChangeHeaderTheme.
        /// </summary>
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        private const int DWMWA_USE_IMMERSIVE_LIGHT_MODE = 19;

        public static bool IsDarkMode { get; set; } = false;
        public static bool IsInExpertMode { get; set; } = false;

        /// <summary>
        /// Controls matched here get pure white in light mode and black in dark mode. A control
        /// matches if its full type name contains an entry, or if its Name equals one exactly.
        /// </summary>
        static System.Collections.Generic.List<string> whiteBackgroundWidgets = new System.Collections.Generic.List<string>() { "PortsListControl", "OutputsListControl" , "TriggersListControl" , "DeviceInstancesListControl", "ToolStrip","TreeView" };
        /// <summary>
        /// Input-style controls get fore color Black in both modes and a back color of
        /// SystemColors.Control in dark mode, so their text stays readable on a light field.
        /// </summary>
        static System.Collections.Generic.List<string> controlWidgets = new System.Collections.Generic.List<string> { "TextBox", "RichTextBox","ComboBox","ListView" };

        static System.Collections.Generic.List<string> transparentBackgroundWidgets = new System.Collections.Generic.List<string> { "Label" };

        /// <summary>
        /// Records buttons already made one pixel taller in dark mode, so that repeated dark passes
        /// grow a button only once and the light pass shrinks it only if it was grown. The weak
        /// table does not keep disposed buttons alive.
        /// </summary>
        static System.Runtime.CompilerServices.ConditionalWeakTable<Button, object> grownButtons = new System.Runtime.CompilerServices.ConditionalWeakTable<Button, object>();

        /// <summary>
        /// Handle is not read. The new theme reaches every open form through ApplyThemeToAllForms.
        /// </summary>
        public static void ToggleTheme(IntPtr Handle)
        {
            IsDarkMode = !IsDarkMode;
            ApplyThemeToAllForms();
        }

        /// <summary>
        /// A non-zero Handle also updates the icon and title bar of the form that contains control.
        /// ApplyThemeToAllForms passes IntPtr.Zero because it has already done that step for each
        /// form.
        /// </summary>
        public static void ApplyTheme(Control control, IntPtr Handle)
        {
            if (Handle != IntPtr.Zero)
            {
                ChangeHeaderIcon(control);
            }

            var backColor = IsDarkMode ? DarkBackColor : LightBackColor;
            var foreColor = IsDarkMode ? DarkForeColor : LightForeColor;
            ApplyThemeToControl(control, backColor, foreColor);
        }
        /// <summary>
        /// In light mode a combo box is left as it is. A text box has both the ToolStripTextBox
        /// wrapper and its inner TextBox recolored for either mode.
        /// </summary>
        public static void ApplyThemeToToolStripComponents(ToolStripItem control)
        {
            if (control is ToolStripComboBox comboBox && IsDarkMode)
            {
                comboBox.BackColor = Color.Black;
                comboBox.ForeColor = Color.White;
                comboBox.ComboBox.ForeColor = Color.White;
                comboBox.ComboBox.BackColor = Color.Black;        
            }

            if(control is ToolStripTextBox textbox)
            {
                textbox.BackColor = Color.FromArgb(70, 70, 70);
                textbox.ForeColor = IsDarkMode ?  Color.White : Color.Black ;
                textbox.TextBox.ForeColor = IsDarkMode ? Color.White : Color.Black;
                textbox.TextBox.BackColor = IsDarkMode ?  Color.FromArgb(70, 70, 70) : Color.White;
            }
           

        }
        /// <summary>
        /// Recursive worker that sets the colors and per-type extras for one control and then
        /// descends into its children. Layout is suspended for the whole control so the many
        /// property changes cause a single relayout at ResumeLayout.
        /// </summary>
        private static void ApplyThemeToControl(Control control, Color backColor, Color foreColor)
        {
            var controlType = control.GetType().ToString();
            control.SuspendLayout();
            // Controls whose type name contains WinFormsUI.ThemeVS2012, or whose Name contains
            // ToggleSwitch, are skipped together with their whole subtree. Only the layout suspend
            // and resume still happen for them.
            if (!controlType.Contains("WinFormsUI.ThemeVS2012") && !control.Name.Contains("ToggleSwitch"))
            {

                // Back color is chosen by list order: white-list, then control list, then the
                // common backColor. Example in dark mode: a RichTextBox has a type name containing
                // "TextBox", which is not in the white list but matches the control list, so it
                // gets SystemColors.Control. A TreeView matches the white list and gets Black.
                control.BackColor = whiteBackgroundWidgets.Any(cont => controlType.Contains(cont)) || whiteBackgroundWidgets.Contains(control.Name) ?  IsDarkMode ? Color.Black : Color.White : controlWidgets.Any(cont => controlType.Contains(cont)) || controlWidgets.Contains(control.Name) ? IsDarkMode ? SystemColors.Control : Color.White : transparentBackgroundWidgets.Any(cont => controlType.Contains(cont)) ? backColor : backColor;
                control.ForeColor = controlWidgets.Any(cont => controlType.Contains(cont)) || controlWidgets.Contains(control.Name) ?  Color.Black : foreColor;

                //TabControl
                if (control is TabControl tc)
                {
                    // Dark tabs are owner drawn by tabControl1_DrawItem. Removing the handler
                    // before adding it keeps exactly one subscription however often the theme is
                    // applied.
                    tc.DrawMode = IsDarkMode ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
                    if (IsDarkMode)
                    {
                        tc.DrawItem -= tabControl1_DrawItem;
                        tc.DrawItem += tabControl1_DrawItem;
                        tc.Appearance = TabAppearance.Normal;
                    }
                    else
                    {
                        tc.DrawItem -= tabControl1_DrawItem;
                    }
                    control.Refresh();
                }

                //Button
                if (control is Label || control is CheckBox || control is Button)
                {
                    // This runs after the generic back color, so a button ends up with the lighter
                    // 90 gray instead. Its hover handlers swap between DarkGray and that same 90
                    // gray.
                    if (IsDarkMode)
                    {
                        if (control is Button btn)
                        {
                            btn.BackColor = Color.FromArgb(90, 90, 90);
                            // Buttons with blank text (typically image-only) keep the standard
                            // style. Only text buttons get the flat style with a custom border.
                            btn.FlatStyle = btn.Text.IsNullOrWhitespace() ? FlatStyle.Standard : FlatStyle.Flat;
                            btn.FlatAppearance.BorderColor = Color.FromArgb(100, 100, 100);
                            if (!btn.Text.IsNullOrWhitespace() && !grownButtons.TryGetValue(btn, out _))
                            {
                                grownButtons.Add(btn, new object());
                                btn.Height += 1;
                            }

                            btn.MouseEnter -= Button_MouseEnter;
                            btn.MouseEnter += Button_MouseEnter;
                            btn.MouseLeave -= Button_MouseLeave;
                            btn.MouseLeave += Button_MouseLeave;
                        }

                        // Control_Paint draws the dark look for disabled labels, check boxes and
                        // buttons and a focus border for buttons. It is re-subscribed this way to
                        // avoid duplicates.
                        control.Paint -= Control_Paint;
                        control.Paint += Control_Paint;
                    }
                    else
                    {
                        control.Paint -= Control_Paint;
                        if (control is Button btn)
                        {
                            btn.MouseEnter -= Button_MouseEnter;
                            btn.MouseLeave -= Button_MouseLeave;
                            // Returning to visual-style back color gives the button back its
                            // system light appearance. The height is restored only when the weak
                            // table confirms it was grown earlier.
                            btn.UseVisualStyleBackColor = true;
                            if (grownButtons.Remove(btn))
                                btn.Height -= 1;
                        }
                    }
                }

                //TextBox
                if (control is TextBox tb)
                {
                    tb.BorderStyle = IsDarkMode ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
                }

                if (control is TreeView tView)
                {
                     tView.BorderStyle = BorderStyle.FixedSingle;
                }
               

                if (control is TabPage tabPage)
                {
                    // TabPage_Paint is attached in both modes but fills only while IsDarkMode is
                    // true, so in light mode it draws nothing.
                    if (!IsDarkMode)
                    {
                        tabPage.Paint -= TabPage_Paint;
                        tabPage.Paint += TabPage_Paint;
                    }
                    else
                        tabPage.Paint += TabPage_Paint;

                    tabPage.BorderStyle = BorderStyle.None;
                }

                //ListView
                if (control is ListView listView1)
                {
                    // In dark mode only the column headers are custom painted. The items and
                    // subitems are handed back to default drawing by the handlers.
                    if (IsDarkMode)
                    {
                        listView1.OwnerDraw = true;
                        listView1.DrawColumnHeader += ListView1_DrawColumnHeader;
                        listView1.DrawItem += ListView1_DrawItem;
                        listView1.DrawSubItem += ListView1_DrawSubItem;
                    }
                    else
                    {
                        listView1.OwnerDraw = false;
                        listView1.DrawColumnHeader -= ListView1_DrawColumnHeader;
                        listView1.DrawItem -= ListView1_DrawItem;
                        listView1.DrawSubItem -= ListView1_DrawSubItem;
              
                    }

                    listView1.Alignment = ListViewAlignment.Left;      
                }

                //DataGridView
                if (control is DataGridView dataGridView)
                {
                   // The grid gets the same fixed styling in both modes.
                   StyleDataGridView(dataGridView);
                }

                if (control is LinkLabel linkLabel)
                {
                    linkLabel.LinkColor = IsDarkMode ? Color.RoyalBlue : Color.FromArgb(0, 0, 255);
                }

                if (control is ToolStrip || control is MenuStrip)
                {
                    ToggleStripTheme(control);
                }

                // The ports list is asked to refresh after recoloring, presumably so its content
                // is redrawn with the new colors. The cast assumes any control with this Name is a
                // PortsListControl.
                if (control.Name == "PortsListControl")
                {
                    (control as PortsListControl).RefreshPortsList();
                }

                // Children get the same computed colors. For a form, a direct child Panel named
                // titleBar is recolored again after each child, so it always ends up with the
                // plain theme colors.
                foreach (Control innerControl in control.Controls)
                {
                    ApplyThemeToControl(innerControl, backColor, foreColor);
                    if (control is Form form)
                    {
                        var titleBar = form.Controls.OfType<Panel>().FirstOrDefault(p => p.Name == "titleBar");
                        if (titleBar != null)
                        {
                            titleBar.BackColor = backColor;
                            titleBar.ForeColor = foreColor;
                        }
                    }
                }
                control.Invalidate();
            }

            control.ResumeLayout();
        }

        private static void Button_MouseEnter(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                btn.BackColor = Color.DarkGray;
            }
        }

        private static void Button_MouseLeave(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                btn.BackColor = Color.FromArgb(90, 90, 90);
            }
        }

        /// <summary>
        /// Marks a disabled control by placing a half-transparent light gray panel of the same
        /// bounds over it. The panel goes into the parent's Controls, or the grandparent's if the
        /// parent collection is read-only. The panel itself is disabled and brought to the front.
        /// </summary>
        private static void SetDisabledBackColorForTextBox(Control control, Color color)
        {
            if (!control.Enabled)
            {

                var panel = new Panel
                {
                    BackColor = Color.FromArgb(128, 211, 211, 211),
                    Location = control.Location,
                    Size = control.Size,
                    Enabled = false
                };

                if (control.Parent != null && !control.Parent.Controls.IsReadOnly)
                {
                    control.Parent.Controls.Add(panel);
                }
                else if (control.Parent != null && control.Parent.Parent != null && !control.Parent.Parent.Controls.IsReadOnly)
                {
                    control.Parent.Parent.Controls.Add(panel);
                }
                else if (control.Parent != null && control.Parent.Parent != null && !control.Parent.Parent.Controls.IsReadOnly)
                {
                    control.Parent.Parent.Controls.Add(panel);
                }

                panel.BringToFront();
            }
        }

        /// <summary>
        /// Grid text is black on cells and headers and white when selected. With header visual
        /// styles enabled, header backgrounds come from the system theme rather than from the cell
        /// style. Columns fill the width and rows size to their content.
        /// </summary>
        public static void StyleDataGridView(DataGridView dataGridView)
        {
            Color foreColor = Color.Black;
            dataGridView.ForeColor = Color.White;
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = foreColor;
            dataGridView.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;
            dataGridView.EnableHeadersVisualStyles = true;
            dataGridView.DefaultCellStyle.ForeColor = foreColor;
            dataGridView.DefaultCellStyle.SelectionForeColor = Color.White;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView.BorderStyle = BorderStyle.Fixed3D;
        }

        /// <summary>
        /// Each open form is themed in turn. The title bar and icon are updated only when the form
        /// already has a window handle, so forms not yet shown are colored but get their header
        /// when ApplyTheme is later called with a real handle.
        /// </summary>
        public static void ApplyThemeToAllForms()
        {
        
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (form.IsHandleCreated)
                {
                    ChangeHeaderTheme(form.Handle);
                    ChangeHeaderIcon(form);
                }

                // Top-level strips are restyled here before the recursive pass, which restyles
                // them again as part of the control tree.
                foreach (Control control in form.Controls)
                {
                    if (control is ToolStrip || control is MenuStrip)
                    {
                        ToggleStripTheme(control);
                    }
                }

                ApplyTheme(form, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Each strip gets a new renderer that carries the current mode, and its items are
        /// recolored with the strip palette. For a plain ToolStrip, only menu items and drop-down
        /// buttons are recolored.
        /// </summary>
        private static void ToggleStripTheme(Control stripControl)
        {
            var backgroundColor = IsDarkMode ?  Color.FromArgb(70, 70, 70) :  SystemColors.Control;
            var textColor = IsDarkMode ? Color.White : Color.Black;

            if (stripControl is MenuStrip menuStrip)
            {
                menuStrip.Renderer = new CustomToolStripRenderer(IsDarkMode);

                foreach (ToolStripMenuItem menuItem in menuStrip.Items)
                {
                    ApplyThemeToToolStripItem(menuItem, backgroundColor, textColor);
                }
            }
            else if (stripControl is ToolStrip toolStrip)
            {
                toolStrip.Renderer = new CustomToolStripRenderer(IsDarkMode);
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    if (item is ToolStripMenuItem menuItem || item is ToolStripDropDownButton)
                    {
                        ApplyThemeToToolStripItem(item, backgroundColor, textColor);
                    }
                }
            }
        }

        /// <summary>
        /// Drop-down buttons keep their own colors, and an item whose BackColor is DeepSkyBlue
        /// keeps it as a highlight. The method recurses into every drop-down level and gives each
        /// drop-down its own renderer.
        /// </summary>
        private static void ApplyThemeToToolStripItem(ToolStripItem toolStripItem, Color backgroundColor, Color textColor)
        {
            if (!(toolStripItem is ToolStripDropDownButton) )
            {
                if( toolStripItem.BackColor != Color.DeepSkyBlue)
                {
                    toolStripItem.BackColor = backgroundColor;
                    toolStripItem.ForeColor = textColor;
                }
               
            }

            if (toolStripItem is ToolStripMenuItem menuItem)
            {
                menuItem.DropDown.Renderer = new CustomToolStripRenderer(IsDarkMode);
                foreach (ToolStripItem subItem in menuItem.DropDownItems)
                {
                    ApplyThemeToToolStripItem(subItem, backgroundColor, textColor);
                }
            }
            else if (toolStripItem is ToolStripDropDownButton dropDownButton)
            {
                dropDownButton.DropDown.Renderer = new CustomToolStripRenderer(IsDarkMode);

                foreach (ToolStripItem subItem in dropDownButton.DropDownItems)
                {
                    ApplyThemeToToolStripItem(subItem, backgroundColor, textColor);
                }
            }
        }

        /// <summary>
        /// Searches up to three parent levels for a Form. Later checks overwrite earlier ones, so
        /// the highest Form found wins. Example: for a button in a panel on a form,
        /// control.Parent.Parent is the form. Both the icon and the title bar follow the current
        /// mode.
        /// </summary>
        private static void ChangeHeaderIcon(Control control)
        {
            Form mainForm = null;

            if (control is Form)
            {
                mainForm = (Form)control;
            }
            if (control?.Parent is Form)
            {
                mainForm = (Form)control.Parent;
            }

            if (control?.Parent?.Parent is Form)
            {
                mainForm = (Form)control.Parent.Parent;
            }
            if (control?.Parent?.Parent?.Parent is Form)
            {
                mainForm = (Form)control.Parent.Parent.Parent;
            }

            if (mainForm != null)
            {
                mainForm.Icon = IsDarkMode ? Resources.KERNBC__dark : Resources.KERNBC2024;
                ChangeHeaderTheme(mainForm.Handle);
            }
        }
        /// <summary>
        /// In dark mode, attribute 19 is tried first, and attribute 20 is set only when that call
        /// returns a non-zero (failed) HRESULT. In light mode, both attributes are cleared to 0.
        /// Each value is a single 4-byte int.
        /// </summary>
        public static void ChangeHeaderTheme(IntPtr Handle)
        {
            if (IsDarkMode)
            {
                if (DwmSetWindowAttribute(Handle, DWMWA_USE_IMMERSIVE_LIGHT_MODE, new[] { 1 }, 4) != 0)
                {
                    int[] useImmersiveDarkMode = { 1 };
                    DwmSetWindowAttribute(Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, useImmersiveDarkMode, 4);
                }
            }
            else
            {
                int[] useImmersiveDarkMode = { 0 };
                DwmSetWindowAttribute(Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, useImmersiveDarkMode, 4);
                DwmSetWindowAttribute(Handle, DWMWA_USE_IMMERSIVE_LIGHT_MODE, useImmersiveDarkMode, 4);
            }
        }

        /// <summary>
        /// The header is filled with the dark gray and its text drawn in white, vertically
        /// centered. The unused brush does not affect the output, because TextRenderer takes the
        /// color directly.
        /// </summary>
        private static void ListView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (SolidBrush headerBrush = new SolidBrush(Color.FromArgb(70, 70, 70)))
            {
                e.Graphics.FillRectangle(headerBrush, e.Bounds);
            }

            using (SolidBrush textBrush = new SolidBrush(Color.White))
            {
                TextFormatFlags flags = TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(e.Graphics, e.Header.Text, e.Font, e.Bounds, Color.White, flags);
            }
        }

        /// <summary>
        /// Rows are drawn by the control itself, so only the header uses custom colors.
        /// </summary>
        private static void ListView1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private static void ListView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Disabled controls are repainted by hand. Graphics.Clear wipes the surface first, so the
        /// custom drawing replaces the usual disabled look. Enabled controls get extra drawing only
        /// for a focused button.
        /// </summary>
        private static void Control_Paint(object sender, PaintEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;

            if (!control.Enabled)
            {
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
                Rectangle labelRect = new Rectangle();

                Color color = Color.Gray;

                e.Graphics.Clear(control.BackColor);
                // A disabled button gets an inactive frame that is then fully covered by a
                // near-black fill, with its text centered in dim gray (95,95,95) over the whole
                // client area.
                if (control is Button) 
                {
                    ControlPaint.DrawButton(e.Graphics, control.ClientRectangle, ButtonState.Inactive);

                    using (SolidBrush _backgroundbrush = new SolidBrush(Color.FromArgb(255, 40, 40, 40)))
                    {
                        e.Graphics.FillRectangle(_backgroundbrush, control.ClientRectangle);

                    }

                    TextRenderer.DrawText(e.Graphics, control.Text, control.Font, control is CheckBox ? labelRect : control.ClientRectangle, Color.FromArgb(255, 95, 95, 95), flags);
                }
                else
                {
                    if (control is CheckBox cBox)
                    {
                        // The check box square is 15 by 15 pixels at one third of the control
                        // height, and its text starts at x=18. Example: a 24-pixel-high check box
                        // gets its box at y=8 and a label area 18 pixels narrower than the
                        // control.
                        ControlPaint.DrawCheckBox(e.Graphics, new Rectangle(0, cBox.Height / 3, 15, 15), cBox.Checked ? ButtonState.Checked : ButtonState.Normal);
                        labelRect = new Rectangle(18, 0, control.ClientRectangle.Width - 18, control.ClientRectangle.Height);
                    }

                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    TextRenderer.DrawText(e.Graphics, control.Text, control.Font, control is CheckBox ? labelRect : control.ClientRectangle, color, flags);
                }
            }
            else
            {
                // A 2-pixel light gray border on all four sides marks a focused enabled button,
                // since the flat dark style shows no focus cue of its own.
                if (control is Button && control.Focused)
                {
                    Color borderColor = Color.LightGray; 
                    int borderWidth = 2; 

                    ControlPaint.DrawBorder(e.Graphics, control.ClientRectangle,
                        borderColor, borderWidth, ButtonBorderStyle.Solid,
                        borderColor, borderWidth, ButtonBorderStyle.Solid,
                        borderColor, borderWidth, ButtonBorderStyle.Solid,
                        borderColor, borderWidth, ButtonBorderStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Owner-draws one dark tab header. Because the tab strip leaves the area to the right of
        /// the last tab unpainted, the method also keeps a semi-transparent dark panel, named after
        /// the tab control, sitting in that gap in the parent's controls.
        /// </summary>
        private static void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            Graphics g = e.Graphics;
            TabPage tabPage = tabControl.TabPages[e.Index];
            Rectangle tabRect = tabControl.GetTabRect(e.Index);

            int previousTabsWidth = 0;
            int previousTabHeight = 0;

            // The loop sums the width of every tab and keeps the height of the last one plus 2.
            // Example: three 80-pixel tabs on a control at (10,20) that is 400 wide give a panel
            // at (254,20) that is 160 wide.
            for (int i = 0; i < tabControl.TabCount; i++)
            {
                previousTabsWidth += tabControl.GetTabRect(i).Width;
                previousTabHeight = tabControl.GetTabRect(i).Height + 2;
            }
            var loc = tabControl.Location;
            loc.X += previousTabsWidth + 4;
            // Üstteki Tabpage'lerin alanları dolu değil, ondan dolayı renkli panel ekliyoruz
            var panelName = tabControl.Name + "TabHeaderPanel";
            // The panel is looked up by name so later draw calls reuse it instead of adding
            // another one. If the parent is missing or read-only, the new panel is only positioned
            // and never shown.
            var panel = tabControl.Parent?.Controls[panelName] as Panel;
            if (panel == null)
            {
                panel = new Panel
                {
                    Name = panelName,
                    BackColor = Color.FromArgb(128, 70, 70, 70),
                    Enabled = false
                };

                if (tabControl.Parent != null && !tabControl.Parent.Controls.IsReadOnly)
                {
                    tabControl.Parent.Controls.Add(panel);
                    panel.BringToFront();
                }
            }
            panel.Location = loc;
            panel.Size = new Size(tabControl.Width - previousTabsWidth, previousTabHeight);

            using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(70, 70, 70)))
            {
                e.Graphics.FillRectangle(backgroundBrush, tabRect);

            }
            // A 4-pixel dark frame is drawn around the whole tab control to hide the light default
            // border.
            using (Pen whitePen = new Pen(Color.FromArgb(70, 70, 70), 4))
            {
                g.DrawRectangle(whitePen, 0, 0, tabControl.Width - 1, tabControl.Height - 1);
            }

            // Arkaplan Rengi
            g.FillRectangle(new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? Color.FromArgb(70, 70, 70) : Color.FromArgb(47, 47, 49)), e.Bounds);

            // Yazı rengi (beyaz)
            TextRenderer.DrawText(g, tabControl.TabPages[e.Index].Text, tabControl.Font, tabRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// The dark gray fill covers the whole page client area and runs whenever the page is
        /// painted in dark mode.
        /// </summary>
        private static void TabPage_Paint(object sender, PaintEventArgs e)
        {
            TabPage tabPage = sender as TabPage;

            if (tabPage != null && IsDarkMode)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(70, 70, 70)), tabPage.ClientRectangle);
            }

        }
    }
}

/// <summary>
/// Used for every strip and drop-down that ThemeManager styles. It changes only the background of
/// selected menu items and leaves all other drawing to the professional renderer.
/// </summary>
public class CustomToolStripRenderer : ToolStripProfessionalRenderer
{
    private bool isDarkMode;

    public CustomToolStripRenderer(bool isDarkMode) : base()
    {
        this.isDarkMode = isDarkMode;
    }

    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        // The selected item is filled with its own BackColor, so the hover look matches the color
        // ApplyThemeToToolStripItem assigned (or a DeepSkyBlue highlight) instead of the default
        // highlight.
        if (e.Item.Selected)
        {
            // Kaydedilen rengi kullanarak arka planı çiz

            e.Graphics.FillRectangle(new SolidBrush(e.Item.BackColor), new Rectangle(Point.Empty, e.Item.Size));
        }
        else
        {
            base.OnRenderMenuItemBackground(e);
        }
    }
}
