#pragma warning disable 1591

namespace IXNODEX.BalanceConnection.GUI
{
    [global::System.ComponentModel.Design.Serialization.DesignerSerializerAttribute(typeof(LanguageChanger.LanguageChangerCodeDomSerializer), typeof(global::System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public partial class LanguageChanger : global::System.ComponentModel.Component
    {
        private global::System.Collections.Generic.List<global::System.Windows.Forms.Form> forms;
        private bool applyText;
        private bool applyImage;
        private bool applySize;
        private bool applyLocation;
        private bool applyRightToLeft;
        private bool applyRightToLeftLayout;
        private bool applyToolTip;
        private bool applyHelp;
        private bool preserveFormSize;
        private bool preserveFormLocation;

        public LanguageChanger()
        {
            forms = new global::System.Collections.Generic.List<global::System.Windows.Forms.Form>(1);

            applyText = true;
            applyImage = true;
            applySize = false;
            applyLocation = false;
            applyRightToLeft = false;
            applyRightToLeftLayout = false;
            applyToolTip = false;
            applyHelp = false;
            preserveFormSize = true;
            preserveFormLocation = true;

            ApplicationCultureChanged += CultureChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                for (int i = forms.Count - 1; i >= 0; i--)
                {
                    RemoveForm(forms[i]);
                }
            }
            base.Dispose(disposing);
        }
    }
}

#pragma warning restore 1591
