/*
 * Issues and checks licence keys in two formats. The first is a 16-character key: a 10-character
 * name part followed by the first 6 characters of a SHA-1 hash over a per-mode private string plus
 * that name. It is checked by rebuilding the key for each mode and comparing. The second is Base64
 * AES-encrypted JSON, which must match this machine's MAC value and carry function codes that give
 * the mode. VerifyKey tries the hash format first and falls back to the JSON format. Only the JSON
 * path writes RecentUpdatedDateTime and IsAdminLicense, so read them right after a verify call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


using IXNODEX.BalanceConnection;

namespace IXNODEX.BalanceConnection
{
    public class LicenseKeyManager
    {
        /// <summary>
        /// Private-Key für Pro-Version
        /// </summary>
        private const string PrivateKeyPro = "<PRIVATE-KEY-PRO>";
        /// <summary>
        /// Private-Key für Standard-Version
        /// </summary>
        private const string PrivateKeyStandard = "<PRIVATE-KEY-STANDARD>";
        /// <summary>
        /// Private-Key für Light-Version
        /// </summary>
        private const string PrivateKeyLight = "<PRIVATE-KEY-LIGHT>";
        /// <summary>
        /// The name part and the hash part together make up TotalKeyLength: 10 + 6 = 16 characters
        /// once the separators are removed.
        /// </summary>
        private const int NamePartLength = 10;
        private const int HashPartLength = 6;
        public const int TotalKeyLength = 16;
        public const string GroupSeparator = "-";
        public const string IxnodexBalanceConnectionDevAESSecretKey = "YOUR_DEV_KEY_16B";
        public const string IxnodexBalanceConnectionAESSecretKey = "YOUR_AES_KEY_16B";
        /// <summary>
        /// Set by GetETLLicenseModeForKey, and only for a valid customer-generated key checked with
        /// ChangingLicense true. Every JSON-path check first resets it to null.
        /// </summary>
        public DateTime? RecentUpdatedDateTime = null;
        /// <summary>
        /// Reset to false at the start of every JSON-path check. It becomes true only when that
        /// check yields a non-Demo mode for an admin-generated key.
        /// </summary>
        public bool? IsAdminLicense = false;

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OutputPattern));



        public LicenseKeyManager()
        {
        }

        /// <summary>
        /// Erzeugt einen Lizenzschlüssel für den angegebenen Namen
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GenerateKey(BCLicenseModes licenseMode, string name = null)
        {

            string key;


            // Without a name, the two-digit year plus a GUID string is used, e.g. "25" followed by
            // 36 GUID characters; ShortenName later cuts this to 10 characters.
            if (name == null)
                name = (DateTime.Now.Year % 100) + Guid.NewGuid().ToString();
            else
            {
                name = Helper.Strings.RemoveNonAlphaNumeric(name);
                var nameMod = Helper.Strings.RemoveVowels(name);
                // Vowels are dropped only if at least 10 characters remain. For example, "Anna"
                // becomes "nn", which is too short, so "Anna" is kept.
                if (nameMod.Length >= NamePartLength)
                    name = nameMod;
                // Short names are padded with GUID characters, dashes removed, up to exactly 10.
                // For example, "Anna" gets 6 random characters appended.
                if (name.Length < NamePartLength)
                    name += Helper.RemoveAnyOf(Guid.NewGuid().ToString(), GroupSeparator).Substring(0, NamePartLength - name.Length);
            }

            key = GenerateKeyInternal(licenseMode, name);

            // The new key is run back through verification as a self-check. A key that fails to
            // verify, or verifies under another mode, raises an exception instead of being
            // returned.
            if (!VerifyKey(key)) throw new Exception("Generated key is not correct!");
            if (GetLicenseModeForKey(key) != licenseMode) throw new Exception("Generated key is not for correct license-mode!");

            return key;
        }

        /// <summary>
        /// Erzeugt einen lizenzierten Code
        /// </summary>
        /// <returns></returns>
        private string GenerateKeyInternal(BCLicenseModes licenseMode, string name)
        {
            // 1. 10 Zeichen lange Zeichenkette erzeugen (Namensteil)
            var name2 = ShortenName(name);

            // 2. Private-Key zusammenbauen
            var privateKeyName = GetPrivateKeyForLicenseMode(licenseMode);
            // The mode's private string and the name are concatenated, so the same name hashes
            // differently for Lite, Standard and Pro.
            var privateKey = privateKeyName + name2;

            // 3. SHA-1-Hash für Name + Private-Key generieren (40 Zeichen)
            var hash = Helper.Strings.GetSHA1HashString(privateKey);
            // 4. Erste 6 Zeichen des HASH an den 10-stelligen Namen anhängen
            string key = name2 + hash.Substring(0, HashPartLength).ToUpper();

            // 5. Die einzelnen zeichengruppen mit einem separator trennen
            key = Helper.Strings.AddSeparatorsEquallyDistanced(key, GroupSeparator, 4);

            return key;
        }

        /// <summary>
        /// Maps each paid mode to its private string. Any other mode, Demo included, throws, so a
        /// key can only be built for Lite, Standard or Pro.
        /// </summary>
        private string GetPrivateKeyForLicenseMode(BCLicenseModes licenseMode)
        {
            switch (licenseMode)
            {
                case BCLicenseModes.Lite: return PrivateKeyLight;
                case BCLicenseModes.Standard: return PrivateKeyStandard;
                case BCLicenseModes.Pro: return PrivateKeyPro;
                default: throw new Exception("license mode not supported.");
            }
        }

        /// <summary>
        /// Results wird eine List<string>
        /// mit den generierten Keys
        /// </summary>
        /// <param name="name"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public List<string> GenerateKeys(BCLicenseModes licenseMode, int amount, string name = null)
        {
            var returnValue = new List<string>();
            // The name is concatenated with a new GUID on each pass, so even a null name goes
            // through the non-null path in GenerateKey. An amount of zero or less returns an empty
            // list.
            for (int i = 0; i < amount; i++)
            {
                var newKey = GenerateKey(licenseMode, name + Guid.NewGuid().ToString());
                returnValue.Add(newKey);
            }

            return returnValue;
        }

        /// <summary>
        /// Benutzer-Methode : Prüft den eingegebenen Lizenzschlüssel insgesamt
        /// </summary>
        /// <param name="key">Schlüssel der geprüft werden soll</param>
        /// <returns></returns>
        public bool VerifyKey(string key, bool ChangingLicense = false)
        {

            // A key counts as valid when either format yields a mode other than Demo. The JSON
            // fallback runs only when the hash format gives Demo.
            var returnFlag = BCLicenseModes.Demo;


            returnFlag = GetLicenseModeForKey(key);
            if (returnFlag == BCLicenseModes.Demo)
            {
                returnFlag = GetETLLicenseModeForKey(key, ChangingLicense);
            }

            return returnFlag != BCLicenseModes.Demo;
        }

        public BCLicenseModes GetLicenseModeForKey(string key)
        {
            if (key == null) return BCLicenseModes.Demo;
            // 0. Vorbereitung: Bei der Übernahme kann es passieren, dass die Buchstaben kusiv erfasst werden. Die Eingabe müssen wir daher säubern

            key = Helper.RemoveAnyBlanks(key.ToUpper()).Trim();

            key = Helper.RemoveAnyOf(key, GroupSeparator);

            // Any other length skips the checks and returns Demo. The modes are tried in the order
            // Pro, Standard, Lite, and the first match wins.
            if (key.Length == TotalKeyLength)
            {

                if (VerifyKeyInternalSub(key, BCLicenseModes.Pro))
                    return BCLicenseModes.Pro;

                if (VerifyKeyInternalSub(key, BCLicenseModes.Standard))
                    return BCLicenseModes.Standard;

                if (VerifyKeyInternalSub(key, BCLicenseModes.Lite))
                    return BCLicenseModes.Lite;

            }

            return BCLicenseModes.Demo;
        }

        public BCLicenseModes GetETLLicenseModeForKey(string key, bool ChangingLicense = false)
        {
            IsAdminLicense = false;
            RecentUpdatedDateTime = null;
            var returnFlag = BCLicenseModes.Demo;
            try
            {
                if (key == null) return returnFlag;

                key = key.Trim();

                string decrypted = "";

                // Invalid Base64, a failed decryption or malformed JSON all throw here. They land
                // in the catch below, which logs a warning and returns the flag reached so far.
                byte[] buffer = Convert.FromBase64String(key);

                decrypted = getDecryptedData(buffer);

                dynamic obj = Newtonsoft.Json.JsonConvert.DeserializeObject(decrypted.ToString());


                string tempCreatedOn = null;
                // The decrypted JSON must carry this machine's MAC value and a DeactivationStatus
                // of 0; otherwise the flag stays Demo.
                if (obj.MacId == ComputerFingerPrint.MacValue && obj.DeactivationStatus == 0)
                {
                    DateTime expiryDate = DateTime.Parse(obj.CreatedOn.ToString()).AddYears(100);
                    // isSuperseded can only be true when ChangingLicense is set and the latest
                    // activation date is on or after the key's CreatedOn. In that case a customer
                    // key is ignored, while an admin key is still accepted.
                    bool isSuperseded = (expiryDate < DateTime.Now.ToUniversalTime() || Helper.GetLatestActivationDate != null)
                        && ChangingLicense && Helper.GetLatestActivationDate >= DateTime.Parse(obj.CreatedOn.ToString());

                    if (obj.Generatedby == LicenseKeyGeneratedBy.Admin || !isSuperseded)
                    {
                        // Walks every set's function codes. "SCDPRO1" or "SCDUPG1" sets Pro and
                        // breaks out of the current set's inner loop only. "SCDSTD1" raises the
                        // flag to Standard when it is lower.
                        foreach (var x in (obj.Sets))
                        {
                            foreach (var y in (x.FuncationCode))
                            {

                                if (y == "SCDPRO1")
                                {
                                    returnFlag = BCLicenseModes.Pro;
                                    break;
                                }

                                if (y == "SCDUPG1")
                                {
                                    returnFlag = BCLicenseModes.Pro;
                                    break;
                                }
                                if (y == "SCDSTD1" && returnFlag < BCLicenseModes.Standard)
                                {
                                    returnFlag = BCLicenseModes.Standard;
                                }

                            }

                        }
                    }
                }


                // The creation time is recorded only for customer keys during a licence change, so
                // callers can store when the active licence was issued.
                if (returnFlag != BCLicenseModes.Demo && obj.Generatedby == LicenseKeyGeneratedBy.Customer && ChangingLicense)
                {
                    tempCreatedOn = obj.CreatedOn.ToString();
                    RecentUpdatedDateTime = DateTime.Parse(tempCreatedOn);
                }

                if (returnFlag != BCLicenseModes.Demo && obj.Generatedby == LicenseKeyGeneratedBy.Admin)
                {
                    IsAdminLicense = true;

                }
            }
            catch (System.Exception ex)
            {
                _logger.Warn("License Decryption error: " + ExtensionsExceptions.FlatMessage(ex));
            }


            return returnFlag;

        }


        /// <summary>
        /// Decrypts with AES in CBC mode with PKCS7 padding. The 16-character constant gives 16
        /// UTF-8 bytes, an AES-128 key, which is also used as the IV. A wrong key or corrupted data
        /// throws, and this method does not catch the exception.
        /// </summary>
        public string getDecryptedData(byte[] buffer)
        {
            string decodedString = "";
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(IxnodexBalanceConnectionAESSecretKey);
                aes.IV = aes.Key;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (var ms = new MemoryStream(buffer))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cs))
                        {
                            decodedString = reader.ReadToEnd();
                        }
                    }
                }
            }
            return decodedString;
        }

        /// <summary>
        /// Mirrors getDecryptedData with the same key, IV, mode and padding, so its Base64 output
        /// can be read back by that method.
        /// </summary>
        private string EncryptString(string value)
        {
            using (var aes256 = Aes.Create())
            {
                aes256.Key = Encoding.UTF8.GetBytes(IxnodexBalanceConnectionAESSecretKey);
                aes256.IV = aes256.Key;
                aes256.Mode = CipherMode.CBC;
                aes256.Padding = PaddingMode.PKCS7;

                ICryptoTransform encryptor = aes256.CreateEncryptor(aes256.Key, aes256.IV);

                byte[] result;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(cs))
                        {
                            writer.Write(value);
                        }
                        // The array is taken after the StreamWriter is disposed. Disposing it
                        // closes the CryptoStream and writes the final padded block; taken
                        // earlier, the ciphertext would be incomplete.
                        result = ms.ToArray();
                    }
                }
                return Convert.ToBase64String(result);
            }
        }
        /// <summary>
        /// Turns a deactivation request into an acknowledgement. The request must decrypt to JSON
        /// for this machine with DeactivationStatus 0; its status is then set to 1, and it is
        /// re-serialized and encrypted. A null input returns an empty string, while a mismatch or
        /// any exception returns "Err".
        /// </summary>
        public string GetAcknowledgeKeyByLicense(string deactivationKey)
        {
            string returnValue = "Err";
            try
            {
                if (deactivationKey == null) return "";

                string decrypted = "";


                byte[] buffer = Convert.FromBase64String(deactivationKey.Trim());
                // * Decrypt the data into a string.
                // string from client
                decrypted = getDecryptedData(buffer);
                dynamic obj = Newtonsoft.Json.JsonConvert.DeserializeObject(decrypted.ToString());


                if (obj != null && ComputerFingerPrint.MacValue == obj.MacId.ToString() && obj.DeactivationStatus == 0)
                {
                    {

                        obj.DeactivationStatus = 1;

                        // Serialize the contact object to json
                        var jsonSerializeObjectAction = Newtonsoft.Json.JsonConvert.SerializeObject(obj);


                        // Encrypt the bytes
                        returnValue = EncryptString(jsonSerializeObjectAction);
                    }

                }
                return returnValue;
            }
            catch
            {

                return returnValue;
            }
        }


        /// <summary>
        /// Prüft, ob der Schlüssel für den angegebenen Lizenzmodus gültig ist,
        /// indem aus dem Namensteil der Schlüssel neu berechnet und verglichen wird.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="licenseMode"></param>
        /// <returns></returns>
        private bool VerifyKeyInternalSub(string key, BCLicenseModes licenseMode)
        {
            // The first 10 characters of the cleaned 16-character key are the name part.
            // ShortenName is expected to leave this already upper-case alphanumeric text as it is,
            // so the rebuilt key can match.
            string name = key.Substring(0, NamePartLength);

            string calculatedKey = GenerateKeyInternal(licenseMode, name);
            // The rebuilt key contains separators, so they are removed before it is compared with
            // the already cleaned input.
            calculatedKey = Helper.RemoveAnyOf(calculatedKey, GroupSeparator);

            return key == calculatedKey;
        }

        /// <summary>
        /// Gives the 10-character name part: the name upper-cased, stripped of non-alphanumerics,
        /// then cut to 10 characters taken evenly from its front and back by the helper.
        /// </summary>
        private string ShortenName(string name)
        {
            // 1. Den eingebenen Namen auf Großbuchstaben und 10 alphanumerische Zeichen kürzen
            // 1.1 Den eingebenen Namen auf Großbuchstaben bringen und unzulässige Zeichen entfernen
            var name2 = name.ToUpperInvariant();
            name2 = Helper.Strings.RemoveNonAlphaNumeric(name2);
            // 1.2 Den eingegebenen Namen, am anfang und am ende gleichmäßig verteilt, auf 10 Zeichen kürzen
            name2 = Helper.Strings.TakeFromFrontAndBackOfStringEqually(name2, NamePartLength);

            return name2;
        }

    }
}
