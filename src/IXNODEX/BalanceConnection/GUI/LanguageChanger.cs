/*
 * Re-applies localized resource values to registered forms when the UI culture is switched at run
 * time. Forms join the list through AddForm, which the nested design-time serializer writes into
 * generated code as a call on the host form. They leave it through RemoveForm or automatically
 * when they close. ApplyCulture sets the thread's UI culture and localizes each form in turn. For
 * each form it reads the form's own fields by reflection, looks up resource keys of the form
 * "<fieldName>.<Property>" and writes the properties that the Apply* flags allow. Finally it
 * raises ApplicationCultureChanged, which also reaches the overridable CultureChanged hook
 * subscribed in the constructor.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

#pragma warning disable 1591

namespace IXNODEX.BalanceConnection.GUI
{
    public partial class LanguageChanger : global::System.ComponentModel.Component
    {
        /// <summary>
        /// Emits designer code for a LanguageChanger: the ordinary Component serialization, plus a
        /// statement that registers the host form with the instance.
        /// </summary>
        internal class LanguageChangerCodeDomSerializer : CodeDomSerializer
        {
            /// <summary>
            /// Reads code back through the Component serializer, so the extra AddForm statement
            /// needs no special handling here.
            /// </summary>
            public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
            {
                CodeDomSerializer baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(LanguageChanger).BaseType, typeof(CodeDomSerializer));
                return baseClassSerializer.Deserialize(manager, codeObject);
            }

            /// <summary>
            /// Takes the statements produced for Component and appends the registration call to
            /// them.
            /// </summary>
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                CodeDomSerializer baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(LanguageChanger).BaseType, typeof(CodeDomSerializer));
                CodeStatementCollection statements = (CodeStatementCollection)baseClassSerializer.Serialize(manager, value);

                // The site name is the field name the designer gave the component; the emitted
                // call refers to that field.
                string name = ((LanguageChanger)value).Site.Name;

                // When the base serializer produced at most two statements, an empty-name-empty
                // comment block is added ahead of the AddForm call.
                if (!(statements.Count > 2))
                {
                    statements.Add(new CodeCommentStatement(""));
                    statements.Add(new CodeCommentStatement(name));
                    statements.Add(new CodeCommentStatement(""));
                }

                // Builds `this.<name>.AddForm(this)`, so at run time each designer-placed instance
                // registers the form whose initialization code contains it.
                CodeMethodInvokeExpression addFormExpression = new CodeMethodInvokeExpression(
                    new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name), "AddForm",
                    new CodeThisReferenceExpression());

                statements.Add(addFormExpression);

                return statements;
            }
        }

        /// <summary>
        /// Receives the culture that ApplyCulture has just set as the thread's UI culture.
        /// </summary>
        public delegate void CultureChangedHandler(System.Globalization.CultureInfo newCulture);
        /// <summary>
        /// Raised once per ApplyCulture call, after every registered form has been updated; the
        /// constructor subscribes CultureChanged to it.
        /// </summary>
        public event CultureChangedHandler ApplicationCultureChanged;

        /// <summary>
        /// Each Apply* flag switches one category of resource lookup on or off inside
        /// ApplyCultureToForm; the defaults come from the constructor (Text and Image on, the rest
        /// off).
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether localized Text values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyText
        {
            get { return applyText; }
            set { applyText = value; }
        }
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether localized Image values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyImage
        {
            get { return applyImage; }
            set { applyImage = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized Size values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplySize
        {
            get { return applySize; }
            set { applySize = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized Location values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyLocation
        {
            get { return applyLocation; }
            set { applyLocation = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized RightToLeft values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyRightToLeft
        {
            get { return applyRightToLeft; }
            set { applyRightToLeft = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized RightToLeftLayout values are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyRightToLeftLayout
        {
            get { return applyRightToLeftLayout; }
            set { applyRightToLeftLayout = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized tooltips are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyToolTip
        {
            get { return applyToolTip; }
            set { applyToolTip = value; }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Indicates whether localized help contents are applied when changing the UI culture.")]
        [Category("Behavior")]
        public bool ApplyHelp
        {
            get { return applyHelp; }
            set { applyHelp = value; }
        }
        /// <summary>
        /// When true, the Size and ClientSize pass starts at index 1 and so skips the form itself
        /// ("$this"); it only matters when ApplySize is true.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the Size values of forms are preserved when changing the UI culture.")]
        [Category("Behavior")]
        public bool PreserveFormSize
        {
            get { return preserveFormSize; }
            set { preserveFormSize = value; }
        }
        /// <summary>
        /// Like PreserveFormSize, but for the Location pass; it only matters when ApplyLocation is
        /// true.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the Location values of forms are preserved when changing the UI culture.")]
        [Category("Behavior")]
        public bool PreserveFormLocation
        {
            get { return preserveFormLocation; }
            set { preserveFormLocation = value; }
        }

        /// <summary>
        /// Does nothing here; a subclass can override it to react after the new culture has reached
        /// all registered forms.
        /// </summary>
        protected virtual void CultureChanged(System.Globalization.CultureInfo newCulture)
        {
        }

        /// <summary>
        /// A null form is ignored. Adding the same form twice stores it twice and subscribes the
        /// close handler twice, so that form is localized twice per ApplyCulture call.
        /// </summary>
        public void AddForm(Form form)
        {
            if (form != null)
            {
                forms.Add(form);
                form.FormClosed += Form_FormClosed;
            }
        }

        /// <summary>
        /// Unsubscribes one close handler and removes the first matching entry; it returns false
        /// for null or for a form that is not in the list.
        /// </summary>
        public bool RemoveForm(Form form)
        {
            if (form == null)
            {
                return false;
            }

            form.FormClosed -= Form_FormClosed;
            return forms.Remove(form);
        }

        /// <summary>
        /// Drops closed forms so that ApplyCulture never touches disposed controls and the list
        /// does not keep them alive.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                RemoveForm(form);
            }
        }

        /// <summary>
        /// Forms are processed in registration order.
        /// </summary>
        public void ApplyCulture(System.Globalization.CultureInfo cultureInfo)
        {
            // This must happen before the forms are updated, because ResourceManager lookups
            // without an explicit culture use the current thread's UI culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;

            for (int i = 0; i < forms.Count; i++)
            {
                ApplyCultureToForm(forms[i]);
            }

            // Raised only after all forms have been updated, so handlers see the fully localized
            // UI.
            ApplicationCultureChanged?.Invoke(cultureInfo);
        }

        /// <summary>
        /// Works in this order: collect the entries, suspend layout, run the enabled property
        /// passes (Text, Image, Size/ClientSize, Location, RightToLeft, RightToLeftLayout, ToolTip,
        /// Help), then resume layout.
        /// </summary>
        private void ApplyCultureToForm(Form form)
        {
            // Resources are bound to the form's runtime type, so keys resolve against that form
            // class's own resource set.
            ComponentResourceManager resources = new ComponentResourceManager(form.GetType());

            // DeclaredOnly limits the lookup to fields declared on the form's own class. Fields
            // from a base form class are therefore not localized.
            FieldInfo[] fields = form.GetType().GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic);

            var components = new System.Collections.Generic.List<ChangeInfo>(fields.Length + 1);
            // The form itself sits at index 0 under the resource prefix "$this". The Size,
            // Location, ToolTip and Help code relies on that position.
            components.Add(new ChangeInfo("$this", form, form.GetType()));
            for (int i = 0; i < fields.Length; i++)
            {
                // Fields that are still null are skipped, so only live objects reach the passes
                // below.
                object fieldValue = fields[i].GetValue(form);
                if (fieldValue != null)
                {
                    // The declared field type, not the runtime type, is recorded and used for
                    // every later property lookup.
                    components.Add(new ChangeInfo(fields[i].Name, fieldValue, fields[i].FieldType));
                }
            }
            components.TrimExcess();

            // Layout is suspended on every entry whose declared type derives from Control. A field
            // declared exactly as Control fails IsSubclassOf and is skipped, both here and in the
            // resume loop.
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i].Type.IsSubclassOf(typeof(Control)))
                {
                    components[i].Type.InvokeMember("SuspendLayout", BindingFlags.InvokeMethod, null, components[i].Value, null);
                }
            }

            if (applyText)
            {
                for (int i = 0; i < components.Count; i++)
                {
                    // Only a writable string property named Text qualifies.
                    if (components[i].Type.GetProperty("Text", typeof(string)) != null && components[i].Type.GetProperty("Text", typeof(string)).CanWrite)
                    {
                        string newText = resources.GetString(components[i].Name + ".Text");
                        // A missing or empty resource keeps the current text rather than blanking
                        // it.
                        if (newText != null && newText != "")
                        {
                            components[i].Type.InvokeMember("Text", BindingFlags.SetProperty, null, components[i].Value, new object[] { newText });
                        }
                    }
                }
            }

            if (applyImage)
            {
                for (int i = 0; i < components.Count; i++)
                {
                    if (components[i].Type.GetProperty("Image", typeof(Image)) != null && components[i].Type.GetProperty("Image", typeof(Image)).CanWrite)
                    {
                        // The resource is cast to Image; a missing entry leaves the current image
                        // unchanged.
                        Image newImage = (Image)resources.GetObject(components[i].Name + ".Image");
                        if (newImage != null)
                        {
                            components[i].Type.InvokeMember("Image", BindingFlags.SetProperty, null, components[i].Value, new object[] { newImage });
                        }
                    }
                }
            }

            if (applySize)
            {
                int startIndex = 0;
                // Starting at 1 skips the form entry at index 0, so the form keeps its current
                // size.
                if (preserveFormSize)
                {
                    startIndex = 1;
                }

                for (int i = startIndex; i < components.Count; i++)
                {
                    if (components[i].Type.GetProperty("Size", typeof(Size)) != null && components[i].Type.GetProperty("Size", typeof(Size)).CanWrite)
                    {
                        object newSizeObj = resources.GetObject(components[i].Name + ".Size");
                        // The exact type must be Size; a resource of any other type is ignored.
                        if (newSizeObj != null && (newSizeObj.GetType() == typeof(Size)))
                        {
                            if (components[i].Type.IsSubclassOf(typeof(Control)))
                            {
                                Control control = (Control)components[i].Value;

                                // A control anchored both Left and Right keeps its current width,
                                // because its parent already stretches it. For example, width 200
                                // with resource 150x23 gives 200x23.
                                if ((control.Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == (AnchorStyles.Left | AnchorStyles.Right))
                                {
                                    newSizeObj = new Size(control.Width, ((Size)newSizeObj).Height);
                                }
                                // In the same way, Top plus Bottom anchoring keeps the current
                                // height.
                                if ((control.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
                                {
                                    newSizeObj = new Size(((Size)newSizeObj).Width, control.Height);
                                }

                                control.Size = (Size)newSizeObj;

                            }
                            else
                            {
                                // Entries that are not controls have no Anchor, so the resource
                                // size is set as stored.
                                components[i].Type.InvokeMember("Size", BindingFlags.SetProperty, null, components[i].Value, new object[] { newSizeObj });
                            }
                        }
                    }
                    // ClientSize is checked separately for the same entry and follows the same
                    // anchoring rules, using the current client dimensions.
                    if (components[i].Type.GetProperty("ClientSize", typeof(Size)) != null && components[i].Type.GetProperty("ClientSize", typeof(Size)).CanWrite)
                    {
                        object newClientSizeObj = resources.GetObject(components[i].Name + ".ClientSize");
                        if (newClientSizeObj != null && (newClientSizeObj.GetType() == typeof(Size)))
                        {
                            if (components[i].Type.IsSubclassOf(typeof(Control)))
                            {
                                Control control = (Control)components[i].Value;

                                if ((control.Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == (AnchorStyles.Left | AnchorStyles.Right))
                                {
                                    newClientSizeObj = new Size(control.ClientSize.Width, ((Size)newClientSizeObj).Height);
                                }
                                if ((control.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
                                {
                                    newClientSizeObj = new Size(((Size)newClientSizeObj).Width, control.ClientSize.Height);
                                }

                                control.ClientSize = (Size)newClientSizeObj;

                            }
                            else
                            {
                                components[i].Type.InvokeMember("ClientSize", BindingFlags.SetProperty, null, components[i].Value, new object[] { newClientSizeObj });
                            }
                        }
                    }
                }
            }

            if (applyLocation)
            {
                int startIndex = 0;
                // Starting at 1 leaves the form's position on screen untouched.
                if (preserveFormLocation)
                {
                    startIndex = 1;
                }

                for (int i = startIndex; i < components.Count; i++)
                {
                    if (components[i].Type.GetProperty("Location", typeof(Point)) != null && components[i].Type.GetProperty("Location", typeof(Point)).CanWrite)
                    {
                        object newLocationObj = resources.GetObject(components[i].Name + ".Location");
                        if (newLocationObj != null && (newLocationObj.GetType() == typeof(Point)))
                        {
                            if (components[i].Type.IsSubclassOf(typeof(Control)))
                            {
                                Control control = (Control)components[i].Value;

                                // Only a Right anchor without Left keeps the current X. For
                                // example, Left=300 with resource (250,10) gives (300,10);
                                // anchoring to both sides or to Left alone uses the resource X.
                                if ((control.Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == AnchorStyles.Right)
                                {
                                    newLocationObj = new Point(control.Left, ((Point)newLocationObj).Y);
                                }
                                // Likewise, a Bottom anchor without Top keeps the current Y.
                                if ((control.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == AnchorStyles.Bottom)
                                {
                                    newLocationObj = new Point(((Point)newLocationObj).X, control.Top);
                                }

                                control.Location = (Point)newLocationObj;

                            }
                            else
                            {
                                components[i].Type.InvokeMember("Location", BindingFlags.SetProperty, null, components[i].Value, new object[] { newLocationObj });
                            }
                        }
                    }
                }
            }

            if (applyRightToLeft)
            {
                for (int i = 0; i < components.Count; i++)
                {
                    if (components[i].Type.GetProperty("RightToLeft", typeof(RightToLeft)) != null && components[i].Type.GetProperty("RightToLeft", typeof(RightToLeft)).CanWrite)
                    {
                        object newRightToLeftobj = resources.GetObject(components[i].Name + ".RightToLeft");
                        // The stored value must be exactly a RightToLeft enum value; other types
                        // are ignored.
                        if (newRightToLeftobj != null && (newRightToLeftobj.GetType() == typeof(RightToLeft)))
                        {
                            components[i].Type.InvokeMember("RightToLeft", BindingFlags.SetProperty, null, components[i].Value, new object[] { newRightToLeftobj });
                        }
                    }
                }
            }

            if (applyRightToLeftLayout)
            {
                for (int i = 0; i < components.Count; i++)
                {
                    if (components[i].Type.GetProperty("RightToLeftLayout", typeof(bool)) != null && components[i].Type.GetProperty("RightToLeftLayout", typeof(bool)).CanWrite)
                    {
                        object newRightToLeftLayoutObj = resources.GetObject(components[i].Name + ".RightToLeftLayout");
                        // The stored value must be a bool; other types are ignored.
                        if (newRightToLeftLayoutObj != null && (newRightToLeftLayoutObj.GetType() == typeof(bool)))
                        {
                            components[i].Type.InvokeMember("RightToLeftLayout", BindingFlags.SetProperty, null, components[i].Value, new object[] { newRightToLeftLayoutObj });
                        }
                    }
                }
            }

            if (applyToolTip)
            {
                ToolTip toolTip = null;
                // Starting at 1 skips the form. Entries whose declared type is exactly ToolTip are
                // localized as whole components.
                for (int i = 1; i < components.Count; i++)
                {
                    if (components[i].Type == typeof(ToolTip))
                    {
                        // If the form has a ToolTip component, localize it and remove it from the list.
                        toolTip = (ToolTip)components[i].Value;
                        resources.ApplyResources(toolTip, components[i].Name);
                        // Removing the ToolTip entry takes it out of every later pass. If there
                        // are several ToolTip fields, each one is localized and removed, and the
                        // last one found is the one used below.
                        components.Remove(components[i]);
                        // Steps back one index so the entry that shifted into this slot is not
                        // skipped.
                        i--;
                    }
                    else
                    {
                        if (components[i].Type.GetProperty("ToolTipText", typeof(string)) != null && components[i].Type.GetProperty("ToolTipText", typeof(string)).CanWrite)
                        {
                            string newToolTipText = resources.GetString(components[i].Name + ".ToolTipText");
                            // Unlike Text, an empty string is applied here; only a missing key is
                            // skipped.
                            if (newToolTipText != null)
                            {
                                components[i].Type.InvokeMember("ToolTipText", BindingFlags.SetProperty, null, components[i].Value, new object[] { newToolTipText });
                            }
                        }
                    }
                }
                // Per-control "<name>.ToolTip" strings are attached through the ToolTip found
                // above. This loop starts at 0, so the form can get a tooltip as well.
                if (toolTip != null)
                {
                    // If the form has a ToolTip instance, use it to set local tooltips for components.
                    for (int i = 0; i < components.Count; i++)
                    {
                        if (components[i].Type.IsSubclassOf(typeof(Control)))
                        {
                            string newToolTip = resources.GetString(components[i].Name + ".ToolTip");
                            if (newToolTip != null)
                            {
                                toolTip.SetToolTip((Control)components[i].Value, newToolTip);
                            }
                        }
                    }
                }
            }

            if (applyHelp)
            {
                HelpProvider helpProvider = null;
                // Only the first HelpProvider field found is localized and used; the break stops
                // the search and avoids index trouble after the removal.
                for (int i = 1; i < components.Count; i++)
                {
                    if (components[i].Type == typeof(HelpProvider))
                    {
                        // If the form has a HelpProvider component, localize it and remove it from the list.
                        helpProvider = (HelpProvider)components[i].Value;
                        resources.ApplyResources(helpProvider, components[i].Name);
                        components.Remove(components[i]);
                        break;
                    }
                }
                if (helpProvider != null)
                {
                    // If the form has a HelpProvider instance, use it to set local help contents for components.
                    for (int i = 0; i < components.Count; i++)
                    {
                        if (components[i].Type.IsSubclassOf(typeof(Control)))
                        {
                            // Keyword, navigator, help string and ShowHelp are each applied only
                            // when their key exists; navigator and ShowHelp also need the exact
                            // stored type.
                            string newHelpKeyword = resources.GetString(components[i].Name + ".HelpKeyword");
                            if (newHelpKeyword != null)
                            {
                                helpProvider.SetHelpKeyword((Control)components[i].Value, newHelpKeyword);
                            }

                            object newHelpNavigator = resources.GetObject(components[i].Name + ".HelpNavigator");
                            if (newHelpNavigator != null && (newHelpNavigator.GetType() == typeof(HelpNavigator)))
                            {
                                helpProvider.SetHelpNavigator((Control)components[i].Value, (HelpNavigator)newHelpNavigator);
                            }

                            // The keyword variable is reused to hold the HelpString value.
                            newHelpKeyword = resources.GetString(components[i].Name + ".HelpString");
                            if (newHelpKeyword != null)
                            {
                                helpProvider.SetHelpString((Control)components[i].Value, newHelpKeyword);
                            }

                            object newShowHelp = resources.GetObject(components[i].Name + ".ShowHelp");
                            if (newShowHelp != null && (newShowHelp.GetType() == typeof(bool)))
                            {
                                helpProvider.SetShowHelp((Control)components[i].Value, (bool)newShowHelp);
                            }
                        }
                    }
                }
            }

            // Layout resumes in the reverse of the suspend order with performLayout true, so the
            // form at index 0 lays out last, after all its controls have their new values.
            for (int i = components.Count - 1; i >= 0; i--)
            {
                if (components[i].Type.IsSubclassOf(typeof(Control)))
                {
                    components[i].Type.InvokeMember("ResumeLayout", BindingFlags.InvokeMethod, null, components[i].Value, new object[] { true });
                }
            }
        }

        /// <summary>
        /// Pairs a resource key prefix (a field name or "$this") with the object and its declared
        /// type; values are fixed at construction.
        /// </summary>
        private class ChangeInfo
        {
            private string name;
            private object value;
            private Type type;

            public string Name
            {
                get { return name; }
            }

            public object Value
            {
                get { return value; }
            }

            public Type Type
            {
                get { return type; }
            }

            public ChangeInfo(string name, object value, Type type)
            {
                this.name = name;
                this.value = value;
                this.type = type;
            }
        }
    }
}

#pragma warning restore 1591
