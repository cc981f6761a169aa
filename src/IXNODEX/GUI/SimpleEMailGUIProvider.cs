/*
 * Opens a modal FormEMail for a mail, optionally applying a named template, and returns the form's
 * SentEmail flag.
 */
namespace IXNODEX.GUI
{
    public class SimpleEMailGUIProvider : IEMailGUIProvider
    {
        public bool ShowGUIForEMail(EMail email)
        {
            // Defaults to no template and the language code "DE".
            return ShowGUIForEMail(email, null, "DE");
        }

        public bool ShowGUIForEMail(EMail email, string templateName, string languageShort)
        {
            using (FormEMail frm = new FormEMail(email, null, languageShort))
            {
                if(templateName!=null)frm.SetTemplate(templateName, languageShort);
                frm.ShowDialog();
                return frm.SentEmail;
            }
        }
    }
}
