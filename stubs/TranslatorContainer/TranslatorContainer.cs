/*
 * Stand-in for TranslatorContainer and Translation, the client classes generated for the Microsoft
 * Translator service of the Azure DataMarket (namespace Microsoft), which 009 BingTranslator calls.
 * Neither the generated client nor the service (retired) can be had here: the query finds no
 * translation, so BingTranslator hands back the text unchanged, its own path for an empty answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Microsoft
{
    public class Translation
    {
        public string Text { get; set; }
    }

    public class TranslatorContainer
    {
        public TranslatorContainer(Uri serviceRoot) { ServiceRoot = serviceRoot; }

        public Uri ServiceRoot { get; }
        public ICredentials Credentials { get; set; }

        public TranslationQuery Translate(string text, string to, string from) => new TranslationQuery();

        public class TranslationQuery
        {
            public IEnumerable<Translation> Execute() => Enumerable.Empty<Translation>();
        }
    }
}
