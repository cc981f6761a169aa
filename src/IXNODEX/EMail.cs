/*
 * Builds and sends outgoing mail on top of MailMessage. Factory methods set the encoding and fill
 * subject and body from text, HTML or a template, and receivers are added from comma or semicolon
 * lists without duplicates. Attachments wait in a pending list until sending. Placeholders of the
 * form <<<name>>> are stored by SetVariable and filled again just before sending, and the mail is
 * refused if any remain. Send sets process-wide TLS settings, redirects to a fixed developer copy
 * in debug mode, attaches pending files and retries transient connection failures before raising
 * OnSent or OnSendError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using static IXNODEX.Helper;
using log4net;
using System.Threading;
using System.Net.Configuration;


/// <summary>Represents an automatically sent EMail.</summary>

namespace IXNODEX
{
    public class EMail : MailMessage, INotification
    {
        /// <summary>
        /// Limit on the header subject: 7 * 11 = 77 characters.
        /// </summary>
        public const int MaxSubjectLength = 7 * 11;
        public const int MaxAttachmentFileSize = 8 * 1024 * 1024;
        public const string FromEMailName = "noreply@company.example";
        public const string FromEMailAddress = "noreply@company.example";

        /// <summary>
        /// Untruncated subject as assigned; the getter returns this, while base.Subject holds the
        /// shortened header text that is actually sent.
        /// </summary>
        private string _fullSubject;

        #region Error & Send event

        public event Action<EMail> OnSent;
        public event Action<EMail, Exception> OnSendError;

        #endregion
        #region Properties

        public bool WasSent { get; set; }

        public bool NoBCCToMainDeveopler { get; set; }

        public string CommonCode { get; set; }

        public new string Subject
        {
            get
            {
                return _fullSubject;
            }
            set
            {
                _fullSubject = value;
                // auf maximal 77 chars begrenzen
                if (!value.StartsWithSafe("@{", StringComparison.InvariantCulture))
                {
                    try
                    {
                        base.Subject = (value ?? "").RemoveAnyOf("\n", "\r").Truncate(MaxSubjectLength, true);
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Returns true only when the text parses and its parsed address equals the input exactly,
        /// so a display-name form such as "Name &lt;addr&gt;" or padded text is rejected.
        /// </summary>
        public static bool IsValidAddress(string s)
        {
            try
            {
                MailAddress a = new MailAddress(s);
                return (a.Address == s);
            }
            catch
            {
                return false;
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// Placeholder values by name, kept so that Send can fill placeholders that appear after
        /// SetVariable was called, for example from a later LoadTemplate.
        /// </summary>
        private Dictionary<string, string> _variables = new Dictionary<string, string>();

        #endregion
        #region Files

        public IEnumerable<AttachedFile> Files { get { return _files; } }

        /// <summary>
        /// Files waiting to become attachments. AttachFiles converts and empties this list during
        /// Send, so RemoveAttachmentFile only affects files not yet sent.
        /// </summary>
        private List<AttachedFile> _files = new List<AttachedFile>();

        public class AttachedFile
        {
            public string FileName { get; private set; }
            public byte[] FileData { get; set; }

            public AttachedFile(string fileName, byte[] fileBytes)
            {
                FileName = fileName;
                FileData = fileBytes;
            }
        }

        #endregion

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(EMail));

        /// <summary>
        /// When true, Send delivers to the real receivers even in debug mode instead of
        /// redirecting.
        /// </summary>
        public static bool EnableLiveSendInDebugMode = false;

        #region create instance

        protected EMail()
            : base()
        {
            IsBodyHtml = false;
        }

        public static EMail New()
        {
            var ml = new EMail();
            // Body and subject both use ISO-8859-15.
            ml.BodyEncoding = Encoding.GetEncoding("iso-8859-15");
            ml.SubjectEncoding = ml.BodyEncoding;
            return ml;
        }

        public static EMail NewReplyOrForward(EMail src)
        {
            var ml = EMail.New();
            // An earlier reply prefix is stripped before one is added, so repeated replies do not
            // stack prefixes; the old body follows a separator line.
            ml.Subject = "AW: " + src.Subject.RemoveStartIfExists("AW:").RemoveStartIfExists("Re:").Trim();
            ml.Body = "\n\n----------------------------\n\n" + src.Body;
            ml.IsBodyHtml = src.IsBodyHtml;
            return ml;
        }

        public static EMail FromTemplate(IBaseEMailTemplate template)
        {
            var ml = EMail.New();
            if (template != null) ml.LoadTemplate(template);
            return ml;
        }

        public static EMail FromHTML(string title, string htmlBody)
        {
            EMail ml = EMail.New();
            ml.Subject = title;
            ml.Body = htmlBody;
            ml.IsBodyHtml = true;
            return ml;
        }

        #endregion

        public void AppendFooter()
        {
            string footer = "Example Company GmbH\nMusterstrasse 1, 12345 Musterstadt, Deutschland\n\nSitz: Musterstadt, AG Musterstadt HRB 000000\r\nGF: Max Mustermann\r\nUSt-Ident: DE 000000000";
            if (IsBodyHtml)
            {
                Body += "<br /><br />" + Helper.Strings.EncodeHtml(footer, true);
            }
            else
            {
                Body += "\n\n" + footer;
            }
        }

        public void LoadTemplate(IBaseEMailTemplate template)
        {
            CommonCode = template.CommonCode;

            Subject = template.Subject;
            Body = template.Message;
            IsBodyHtml = template.IsBodyHTML;

            // Custom header naming the template the message came from.
            Headers["X-IXNODEX-Template"] = template.Name;

            if (template.ReplyTo != null) AddReplyTo(new MailAddress(template.ReplyTo));

            if (template.AppendFooter) this.AppendFooter();

            // Fills placeholders with values already set through SetVariable, since subject and
            // body have just been replaced by the template text.
            ReplaceTemplateVariables();
        }

        #region Add receivers

        private void AddToInternal(string receiverEmail)
        {
            if (receiverEmail.IsNullOrWhitespace()) return;
            // Duplicates are skipped by a case-insensitive comparison with addresses already in
            // To. CC and Bcc follow the same rule for their own lists. GetMailAddressForServer
            // trims before parsing, and MailAddress throws on malformed text.
            if (To.Any(r => receiverEmail.EqualsCaseInsensitive(r.Address))) return;
            To.Add(GetMailAddressForServer(receiverEmail));
        }

        private static MailAddress GetMailAddressForServer(string email)
        {
            email = email.Trim();
            return new MailAddress(email);
        }

        public void AddTo(string receiverEmailAddressesCSV)
        {
            IList<string> splitted = SplitEMailsCSV(receiverEmailAddressesCSV ?? "");
            AddTo(splitted);
        }

        public void AddTo(IEnumerable<string> receiverEmailAddresses)
        {
            if (receiverEmailAddresses == null) return;
            foreach (var r in receiverEmailAddresses) AddToInternal(r);
        }

        private void AddCCInternal(string receiverEmail)
        {
            if (string.IsNullOrWhiteSpace(receiverEmail)) return;
            if (CC.Any(r => receiverEmail.EqualsCaseInsensitive(r.Address))) return;
            CC.Add(GetMailAddressForServer(receiverEmail));
        }
        public void AddCC(MailAddress addr)
        {
            AddCC(addr.Address);
        }
        public void AddCC(string receiverEmailAddressesCSV)
        {
            IList<string> splitted = SplitEMailsCSV(receiverEmailAddressesCSV ?? "");
            AddCC(splitted);
        }

        public void AddCC(IEnumerable<string> receiverEmailAddresses)
        {
            if (receiverEmailAddresses == null) return;
            foreach (var r in receiverEmailAddresses) AddCCInternal(r);
        }

        public static bool IsIXNODEXAddress(string from)
        {
            return EMailAddresses.IsKERNEMailAddress(from);
        }


        private void AddBCCInternal(string receiverEmail)
        {
            if (receiverEmail.IsNullOrWhitespace()) return;
            if (Bcc.Any(r => receiverEmail.EqualsCaseInsensitive(r.Address))) return;
            Bcc.Add(GetMailAddressForServer(receiverEmail));
        }

        public void AddBCC(string receiverEmailAddressesCSV)
        {
            IList<string> splitted = SplitEMailsCSV(receiverEmailAddressesCSV ?? "");
            AddBCC(splitted);
        }
        public void AddBCC(IEnumerable<string> receiverEmailAddresses)
        {
            if (receiverEmailAddresses == null) return;
            foreach (var r in receiverEmailAddresses) AddBCCInternal(r);
        }

        #endregion

        public void AddReplyTo(MailAddress mailAddress)
        {
            if (mailAddress != null) ReplyToList.Add(EMailAddresses.EnsurePublic(mailAddress));
        }

        /// <summary>
        /// Stores the value and replaces its placeholder at once; Send replays all stored values
        /// later.
        /// </summary>
        public void SetVariable(string varname, string value)
        {
            _variables[varname] = value;

            ReplaceTemplateVariable(varname, value);
        }

        private void ReplaceTemplateVariables()
        {
            foreach (var pair in _variables)
            {
                ReplaceTemplateVariable(pair.Key, pair.Value);
            }
        }

        private void ReplaceTemplateVariable(string varname, string value)
        {
            // The subject gets the value with non-ASCII characters removed, while the body gets it
            // unchanged; assigning Subject again reapplies its truncation.
            if (Subject != null) Subject = Subject.Replace("<<<" + varname + ">>>", Helper.Strings.RemoveNonASCII(value ?? ""));
            if (Body != null) Body = Body.Replace("<<<" + varname + ">>>", value);
        }

        public void Send()
        {
            using (SmtpClient smtp = new SmtpClient())
            {
                Send(smtp);
            }
        }

        /// <summary>
        /// Receivers are checked before any variable replacement or debug redirect. With none, the
        /// mail is logged as an error and skipped, with no exception and no event.
        /// </summary>
        public void Send(SmtpClient smtp)
        {
            #region checks

            PrepareSmtpClient(smtp);

            if (!To.SafeAny() && !CC.SafeAny() && !Bcc.SafeAny())
            {
                _logger.Error("Will not send email, no receivers.");
                return;
            }

            #endregion
            #region replace variables

            ReplaceTemplateVariables();

            #endregion

            // Any "<<<" left after replacement means a placeholder without a value, so sending
            // stops with an exception before any attachment is added.
            if ((Subject ?? "").Contains("<<<") || Body.Contains("<<<")) throw new Exception("Variable not set. Will not send email!");

            _logger.Info("Sending EMail to " + ReceiversDescription + ", subject: \"" + Subject + "\"");

            #region only send in release mode

            // In debug mode, unless EnableLiveSendInDebugMode is set, the debugger breaks and the
            // real receivers are written at the top of the body. All receiver lists are then
            // replaced by one fixed Bcc address.
            if (!EnableLiveSendInDebugMode && Reflection.IsInDebugMode)
            {
                // im debug modus: keine mail verschicken, nur anzeigen
                Debugger.Break();
                Body = ReceiversDescription + "\n\n" + Body;
                To.Clear();
                CC.Clear();
                Bcc.Clear();

                Bcc.Add("developers@company.example");
            }
            #endregion
            #region attach files

            // Pending files are attached only here, after all checks, and the pending list is
            // emptied.
            AttachFiles();

            #endregion
            #region send

            const int maxTry = 3;
            // Only an SmtpException whose message contains 4.4.2 is retried, after a 60 second
            // pause, for at most three attempts. Any other error, or 4.4.2 on the last attempt, is
            // logged, reported through OnSendError and rethrown. Example: two 4.4.2 failures
            // followed by a success take about two minutes and leave through the break.
            for (int i = 0; i < maxTry; i++)
            {
                try
                {
                    smtp.Send(this);
                }
                catch (Exception exc)
                {
                    // Fehlercode 4.4.2 -> Verbindungsproblem
                    if (exc is SmtpException && exc.Message.Contains("4.4.2") && i < maxTry - 1)
                    {
                        Thread.Sleep(60000); // 1 Minute warten
                        continue;
                    }
                    else
                    {
                        _logger.Error("Sending EMail failed!", exc);
                        
                        if (OnSendError != null) OnSendError(this, exc);
                        
                        throw;
                    }
                }

                break;
            }
            #endregion

            if (OnSent != null) OnSent(this);
            
            this.OnAfterSent();
        }

        /// <summary>
        /// International delivery format allows non-ASCII file names. The certificate callback and
        /// TLS 1.2 are set on the static ServicePointManager, so they apply to every later
        /// connection in the process.
        /// </summary>
        private void PrepareSmtpClient(SmtpClient smtp)
        {
            // DeliveryFormat = International => Umlaute in Dateinamen
            smtp.DeliveryFormat = SmtpDeliveryFormat.International;

            // Server-Zertifikat nur akzeptieren, wenn es gültig ist
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(IgnoreCertErrorHandler);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public static bool IgnoreCertErrorHandler(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Accepts a server certificate only when no SSL policy error was reported.
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        private void OnAfterSent()
        {
        }

        /// <summary>
        /// Uses the text as the sender address when it parses; otherwise it becomes the display
        /// name of the fixed FromEMailAddress.
        /// </summary>
        public void SetFromByNameOrAddress(string nameOrAddress)
        {
            try
            {
                MailAddress senderAddress = new MailAddress(nameOrAddress, null, Encoding.UTF8);
                this.From = senderAddress;
            }
            catch
            {
                MailAddress senderAddress = new MailAddress(FromEMailAddress, nameOrAddress, Encoding.UTF8);
                this.From = senderAddress;
            }
        }

        /// <summary>
        /// Sends one message per receiver, each with only that address in To; CC and Bcc go out
        /// with the first send only and are cleared afterwards. With an empty array, the first CC
        /// address, or else the first Bcc address, becomes the only receiver. Blank entries are
        /// skipped. Because AttachFiles empties the pending list, later sends do not add the files
        /// again.
        /// </summary>
        public void MultiSend(SmtpClient smtp, string[] receiverAddresses)
        {
            PrepareSmtpClient(smtp);

            bool firstCC = true;
            if (receiverAddresses.Length == 0)
            {
                if (CC.Count > 0) receiverAddresses = new string[] { CC[0].Address };
                else if (Bcc.Count > 0) receiverAddresses = new string[] { Bcc[0].Address };
            }
            // multiple To
            foreach (var rec in receiverAddresses)
            {
                string it = rec.Trim();
                if (it == "") continue;
                To.Clear();
                AddTo(it);

                this.Send(smtp);

                if (firstCC)
                {
                    CC.Clear();
                    Bcc.Clear();

                    firstCC = false;
                }
            }
        }

        public void AttachFiles()
        {
            foreach (var file in _files)
            {
                // Each file becomes an attachment over a stream on its byte array, named with the
                // stored file name.
                MemoryStream stream = new MemoryStream(file.FileData);

                stream.Position = 0;
                Attachment at = new Attachment(stream, file.FileName);

                Attachments.Add(at);
            }

            _files.Clear();
        }

        public void AddAttachmentFile(FileInfo filePath)
        {
            var file = new AttachedFile(filePath.Name, File.ReadAllBytes(filePath.FullName));
            _files.Add(file);
        }

        public void AddAttachmentFile(string fileName, byte[] fileData)
        {
            var file = new AttachedFile(fileName, fileData);
            _files.Add(file);
        }

        public void RemoveAttachmentFile(string fileName)
        {
            // Matching uses string.Compare, which is culture-based and case-sensitive, and only
            // looks at pending files.
            _files.RemoveAll((f) => string.Compare(f.FileName, fileName) == 0);
        }

        public bool HasReceivers
        {
            get
            {
                // True when any of To, CC or Bcc holds at least one address.
                return !(To.Count <= 0 && CC.Count <= 0) || Bcc.Count > 0;
            }
        }

        public string ReceiversDescription
        {
            get
            {
                Itemization items = new Itemization();

                if (To.Count > 0) items += "To: " + To.ToString();
                if (CC.Count > 0) items += "CC: " + CC.ToString();
                if (Bcc.Count > 0) items += "Bcc: " + Bcc.ToString();

                return items.ToString("\n");
            }
        }

        public static string DefaultFromAddress
        {
            get
            {
                // Reads the From value of the smtp section in the application configuration.
                SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                if (settings == null) return null; // no smtp-settings

                return settings.From;
            }
        }

        public string GetMailAsString()
        {
            // Plain-text rendering that uses the current time as the date; Bcc is left out.
            string text = "From: " + (From?.ToString()) + "\nTo: " + To.ToCommaSeparatedList("; ") +
                          "\nCC: " + CC.ToCommaSeparatedList("; ") +
                          "\nDate: " + DateTime.Now.ToStringSortable() +
                          "\nSubject: " + Subject +
                          "\n\n\n" + Body;

            return text;
        }

        /// <summary>
        /// Extracts Adresses from a comma / semi-comma separated list.
        /// </summary>
        public static IList<string> SplitEMailsCSV(string csv)
        {
            // Example: "a; b,,c " gives a, b and c, because empty parts are dropped after
            // trimming.
            if (csv.IsNullOrWhitespace()) return new List<string>();
            string[] parts = csv.Split(new char[] { ',', ';' });
            return parts.Select(e => e.Trim()).Where(e => !e.IsNullOrWhitespace()).ToList();
        }

        /// <summary>
        /// Nimmt eine CSV with semi-colon oder comma trenner.
        /// Splitet die Bestandteile and erstellt Mailadressen draus.
        /// Alle Elemente in CSV werden aufgenommen - keine Erfolgsprüfung en.
        /// </summary>
        public static IList<MailAddress> SplitEMailsCSVToMailAddresses(string csv)
        {
            // Parts are checked for blankness after trimming but are passed to MailAddress
            // untrimmed, and a part that is not a valid address makes MailAddress throw.
            if (csv.IsNullOrWhitespace()) return new List<MailAddress>();
            var tmpList = csv.Split(new char[] { ',', ';' })
                .Where(e => !e.Trim().IsNullOrWhitespace())
                .Select(e => new MailAddress(e, null, Encoding.UTF8))
                .ToList();
            return tmpList;
        }

        /// <summary>
        /// Sends a simple message without attachment to the IXNODEX developer team.
        /// </summary>
        public static void SendToDevelopersTeam(string txt)
        {
            EMail mail = EMail.New();
            mail.AddTo("developers@company.example");
            // The subject takes the first 80 characters, and the Subject setter shortens it
            // further to 77.
            mail.Subject = txt.SubstringSafe(0, 80);
            mail.Body = txt;
            mail.IsBodyHtml = false;
            mail.Send();
        }
    }
}
