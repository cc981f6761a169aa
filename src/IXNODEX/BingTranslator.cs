/*
 * Translates text through a data-service client and keeps the results in a process-wide dictionary
 * keyed by source language, target language and text. Instance creates one shared object whose
 * container holds the service credentials. Translate checks the cache, calls ReallyTranslate on a
 * miss and stores the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft;

namespace IXNODEX
{
    /// <summary> see http://social.msdn.microsoft.com/Forums/en-US/MicrosoftTranslator/thread/51b71b49-60fa-433b-a43a-80fabb5aa9ce
    /// used mahinly for debugging, which string are passed to the gui 
    /// </summary>
    public class BingTranslator
    {
        private readonly TranslatorContainer _container;

        private static object _translationCacheLock = new object();
        /// <summary>
        /// Static and shared by every instance, with nothing ever removed, so it grows with each
        /// distinct text translated.
        /// </summary>
        private static Dictionary<string, string> _translationCache = new Dictionary<string, string>();
        private static BingTranslator _instance;

        protected BingTranslator()
        {
            _container = InitializeTranslatorContainer();
        }

        public static BingTranslator Instance
        {
            get
            {
                if (_instance == null)_instance = new BingTranslator();
                return _instance;
            }
        }

        static TranslatorContainer InitializeTranslatorContainer()
        {
            var serviceRootUri = new Uri("https://api.datamarket.azure.com/Bing/MicrosoftTranslator/");
            var _translatorAccountKey = "YOUR_TRANSLATOR_ACCOUNT_KEY";
            var translatorContainer = new TranslatorContainer(serviceRootUri);
            translatorContainer.Credentials = new NetworkCredential(_translatorAccountKey, _translatorAccountKey);
            return translatorContainer;
        }

        public string Translate(string srcLanguageShort, string destLanguageShort, string text, bool useCache = true)
        {
            // For "en", "de" and "Hello" the key is "en-de-Hello".
            var cacheKey=srcLanguageShort + "-" + destLanguageShort + "-" + text;
            lock (_translationCacheLock)
            {
                var translated = _translationCache.TryGetValue(cacheKey);
                if (useCache && translated != null) return translated;
            }
            
            // No lock is held during the service call, so two threads missing on the same key may
            // both call the service; the later write wins.
            var translation = ReallyTranslate(srcLanguageShort,destLanguageShort,text);
            lock (_translationCacheLock)
            {
                // A null result is stored as an empty string.
                _translationCache[cacheKey] = translation ?? "";
            }
            return translation;
        }

        string ReallyTranslate(string srcLanguageShort, string destLanguageShort, string text)
        {
            // The container takes the target language before the source, the reverse of this
            // method's parameter order.
            var query = _container.Translate(text, destLanguageShort, srcLanguageShort);

            List<Translation> ss = query.Execute().ToList();
            if (ss.Count() > 0)
            {
                var s = ss.First();
                return s.Text;
            }
            else
            {
                // When the service returns nothing, the input text comes back unchanged.
                return text;
            }
        }
    }
}
