/*
 * Service mailbox addresses, with helpers that map internal mailboxes to public ones, strip or
 * detect company domains, and compare addresses loosely. EnsurePublic must stay in step with the
 * constants: every internal team mailbox that has a public alias needs its own branch there.
 */
using System.Net.Mail;

namespace IXNODEX
{
    public class EMailAddresses
    {
        public const string PDFU_DKDWaagen = "dkd-waagen@scalecorp.com.example";
        public const string PDOS = "pruefservice@scalecorp.com.example";
        public const string PDITEQ = "pditeq@scalecorp.com.example";
        public const string Recalibration = "recalibration@scalecorp.com.example";
        public const string PDVT_Gewichte = "pdvt-gewichte@scalecorp.com.example";
        public const string PDVT_Gewichte_Public = "recalibration-weights@scalecorp.com.example";
        public const string PDVT_Waagen = "pdvt-inhouse@scalecorp.com.example";
        public const string PDVT_Waagen_Public = "recalibration-balances@scalecorp.com.example";
        public const string PDVT_Instrumente = "pdvt-instrumente@scalecorp.com.example";
        public const string PDVT_Instrumente_Public = "recalibration-instruments@scalecorp.com.example";
        public const string Watchguard = "watchguard-quarantine@scalecorp.com.example";
        public const string PDCentral = "testservices@scalecorp.com.example";
        public const string Arbeitsbericht = "arbeitsbericht@scalecorp.com.example";
        public const string Kalarchiv = "kalarchiv@scalecorp.com.example";
        public const string BalanceConnectionSupportEMail = "balanceconnection@scalecorp.com.example";
        

        /// <summary>
        /// Rebuilds the result from the bare address only, so any display name on the input is
        /// dropped.
        /// </summary>
        public static MailAddress EnsurePublic(MailAddress mailAddress)
        {
            return new MailAddress(EnsurePublic(mailAddress.Address));
        }
        
        public static string EnsurePublic(string mailAddress)
        {
            // Exact, case-sensitive match. Anything other than the three internal team mailboxes,
            // including the public aliases, is returned as it is.
            if (mailAddress == null) return null;

            if (mailAddress == PDVT_Gewichte) return PDVT_Gewichte_Public;
            if (mailAddress == PDVT_Waagen) return PDVT_Waagen_Public;
            if (mailAddress == PDVT_Instrumente) return PDVT_Instrumente_Public;
            return mailAddress;
        }

        public static string RemoveIXNODEXEmailAddressDomain(string addr)
        {
            // A null address returns null through the null-conditional operator.
            return addr
                ?.RemoveAnyOf(true, "@scalecorp.com.example","@scalecorp.de.example","@scalecorp.fr.example");
        }
        
        public static bool IsKERNEMailAddress(string s)
        {
            if (s.IsNullOrWhitespace())
                return false;

            // Case-insensitive substring checks for any of three domain markers. The first two end
            // at the dot, so every top-level-domain variant matches.
            if (s.ContainsCaseInsensitive("@scalecorp.")) return true;

            if (s.ContainsCaseInsensitive("@scalelab.")) return true;
            
            if (s.ContainsCaseInsensitive("@site-intern.example")) return true;

            return false;
        }

        public static bool IsEqual(string a, string b)
        {
            //Workaround for wetterkalender without email, der in Oracle auf NULL gesetzt wird ... (15.10.2018)
            a = CleanEmailBeforeComparision(a);
            b = CleanEmailBeforeComparision(b);

            return a.SafeEquals(b);
        }

        /// <summary>
        /// Null becomes empty, so null and "" compare equal. Text is lowercased, and two alternate
        /// domains are rewritten to the main one, so the same mailbox on any of them matches.
        /// </summary>
        static string CleanEmailBeforeComparision(string x)
        {
            x = x ?? "";
            x = x.ToLower();
            x = x.Replace("@scalecorp.de.example", "@scalecorp.com.example");
            x = x.Replace("@site-intern.example", "@scalecorp.com.example");
            
            return x;
        }
    }
}
