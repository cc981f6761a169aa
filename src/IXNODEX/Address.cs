/*
 * Keeps a postal address as one newline-separated text and derives its parts from that text on
 * demand. The constructor only normalises line breaks. Parse reads the lines from the bottom up to
 * find the postcode-and-city line, the country, the street and the name lines, and caches them in
 * private fields. Parse is run by the factory methods, by CouldParse, and lazily by the part
 * getters while _parsed is false. Factories that take separate parts build the text themselves and
 * fill those fields directly, marking them parsed. Equality, hashing, filtering, XML and the
 * similarity checks work either on the stored text or on the parsed parts.
 */
using static IXNODEX.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace IXNODEX
{
    /// <summary>
    /// an Address always has the city on a line of it's own, i.e. street, city and country are on
    /// separate lines.
    /// It contains all details but in one string, i.e. it can be passed around as one string and 
    /// will be correctly reproduced on the other side.
    /// 
    /// It can parse that one string into separate items on demand.
    /// 
    /// It is immutable - created by your manager or by the factory!
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(AddressConverter))]
    public class Address : IStringSelectable, IShortDescable, IXmlSerializable, IComparable, IComparable<Address>
    {
        // the country as-is, might be without country
        protected string _addressString;
        // the Code behind this country (preferred ISO-2-Standard codes, e.g. DE, US, FR)
        public string CountryCode { get; set; }

        /// <summary>
        /// Gives the type a parameterless constructor that starts from empty text; ReadXml then
        /// replaces that text and clears _parsed.
        /// </summary>
        private Address ()
            : this ("")
        {
        }

        #region parsing logic

        /// <summary>
        /// _parsed tells the part getters whether the cached fields below already reflect
        /// _addressString; _couldParse records whether the last parse found a usable
        /// postcode-and-city line within the length limits.
        /// </summary>
        private bool _parsed = false;
        private bool _couldParse = false;
        private string[] _names = null;
        private string _street = null;
        private string _city = null;
        private string _plz = null;
        /// <summary>
        /// True when the country came from the text or from a caller, false when Parse assumed
        /// Deutschland because no country line was found.
        /// </summary>
        private bool _countryGiven = false;
        private string _country = null;

        /// <summary>
        /// Only normalises the text and leaves it unparsed, so parts are computed at first access
        /// rather than here.
        /// </summary>
        protected Address (string address)
        {
            // Formatierung Carriage Newline entfernen
            _addressString = address.RemoveCarriageReturn().RemoveUselessNewlines();
            _parsed = false;
        }

        #endregion

        public bool IsIXNODEX
        {
            get
            {
                // Case-insensitive match of the first line against the fixed company name; an
                // empty address has no lines and yields false.
                return Lines.Length != 0 && Lines [0].EqualsCaseInsensitive ("IXNODEX & SOHN GmbH");
            }
        }

        public static Address FromStringIfNotEmpty (string maybeAddress, bool autoParse=true)
        {
            // Null or whitespace-only input gives null instead of an empty address; any other text
            // is parsed immediately.
            if (maybeAddress.IsNullOrWhitespace ())
                return null;

            var a = new Address (maybeAddress);
            a.Parse ();
            return a;
        }

        public static Address FromString (string address, bool autoParse = true)
        {
            // Unlike FromStringIfNotEmpty this always returns an instance; empty text parses to
            // CouldParse false.
            var a = new Address (address);
            a.Parse ();
            return a;
        }

        public static Address FromCountry (string country)
        {
            var address = country;
            var a = new Address (address);
            // Marks the address parsed with only a country, so getters return it without running
            // Parse, and PLZ, City, Street and Names stay null.
            a._parsed = true;
            a._couldParse = true;
            a._country = country;
            a._countryGiven = true;
            return a;
        }

        public static Address FromPLZCityCountry (string plz, string city, string country)
        {
            // With neither postcode nor city there is nothing but a country; with only one of them
            // the text is still built, but _couldParse is set false below.
            if (string.IsNullOrWhiteSpace (plz) && string.IsNullOrWhiteSpace (city))
                return FromCountry (country);

            // Example: "12345", "Musterstadt", "Deutschland" gives the text "12345
            // Musterstadt\nDeutschland".
            var address = plz + " " + city + "\n" + country;
            var a = new Address (address);
            a._parsed = true;
            a._couldParse = true;
            a._plz = plz;
            a._city = city;
            a._country = country;
            a._countryGiven = true;
            if (string.IsNullOrWhiteSpace (plz) || string.IsNullOrWhiteSpace(city))
                a._couldParse = false;
            return a;
        }

        public static Address FromStreetPLZCityCountry (string street, string plz, string city, string country)
        {
            if (string.IsNullOrWhiteSpace (street))
                return FromPLZCityCountry (plz, city, country);

            var address = street + "\n" + plz + " " + city + "\n" + country;
            var a = new Address (address);
            a._parsed = true;
            a._couldParse = true;
            a._street = street;
            a._plz = plz;
            a._city = city;
            a._country = country;
            a._countryGiven = true;
            return a;
        }

        public static Address FromNamesStreetPLZCityCountry (string[] names, string street, string plz, string city, string country)
        {
            if (names == null
                || names.Length == 0
                || names.All (n => string.IsNullOrWhiteSpace (n)))
                return FromStreetPLZCityCountry (street, plz, city, country);

            // Blank names are left out of the text, but _names keeps the array exactly as passed,
            // blank entries included.
            var address = string.Join ("\n", names.Where (n => !string.IsNullOrWhiteSpace (n))) + "\n" + street + "\n" + plz + " " + city + "\n" + country;
            var a = new Address (address);
            a._parsed = true;
            a._couldParse = true;
            a._names = names;
            a._street = street;
            a._plz = plz;
            a._city = city;
            a._country = country;
            a._countryGiven = true;
            return a;
        }

        public static Address FromSage (string name1, string name2, string zusatz, string street, string plz, string city, string countryName, string countryCode)
        {
            // All three name slots are always joined, so a blank second name or addition puts an
            // empty line into the text before the constructor's newline normalisation.
            var address = name1 + "\n" + name2 + "\n" + zusatz +"\n" + street + "\n" + plz + " " + city + "\n" + countryName;
            var a = new Address (address);
            a._parsed = true;
            a._couldParse = true;
            a._names = new[] { name1, name2, zusatz };
            a._street = street;
            a._plz = plz;
            a._city = city;
            a._country = countryName;
            // The only factory that sets CountryCode, which the country checks and IsSameBuilding
            // consult alongside the country name.
            a.CountryCode = countryCode;
            a._countryGiven = true;
            return a;
        }

        public override string ToString ()
        {
            return _addressString;
        }

        public string ToFlatString (string separator = ", ")
        {
            // Joins the lines with the separator, so ", " gives text such as "Musterweg 1, 12345
            // Musterstadt, Deutschland".
            return Lines.ToCommaSeparatedList (separator);
        }

        public string[] Lines
        {
            get
            {
                // The text is split anew on every access, so callers that index it repeatedly pay
                // for each split.
                return _addressString.SplitIntoLines ();
            }
        }

        public virtual string ShortDescription
        {
            get
            {
                return ToString ().Shorten ();
            }
        }

        public string GetSelectableString ()
        {
            return ToString ();
        }

        public Address Clean ()
        {
            // Returns a new, unparsed instance built from the fully trimmed text; this instance is
            // left unchanged.
            var c = _addressString.TrimFull ();
            return new Address (c);
        }

        public static Address IXNODEX
        {
            get
            {
                // Builds a new, parsed instance on every access.
                return Address.FromString ("IXNODEX & SOHN GmbH\nMusterweg 1\n12345 Musterstadt\nDeutschland");
            }
        }

        public static Address Empty
        {
            get
            {
                return Address.FromString ("");
            }
        }

        public override bool Equals (object obj)
        {
            var a = obj as Address;
            if (a == null)
                return false;
            // Equality is case-insensitive on the whole text, so addresses differing only in
            // letter case compare equal; parsed parts and CountryCode play no part.
            return a.ToString ().EqualsCaseInsensitive (ToString ());
        }

        public override int GetHashCode ()
        {
            // Lowercases before hashing so that addresses equal under the case-insensitive Equals
            // get the same hash.
            return _addressString.ToLower ().GetHashCode ();
        }

        public static bool IsValid (Address a)
        {
            if (a == null)
                return false;
            // Counts as valid only when parsing found a postcode-and-city line and the length
            // limits held; CouldParse parses first if needed to decide.
            return a.CouldParse;
        }

        public XmlSchema GetSchema ()
        {
            // Returning null is the usual answer for IXmlSerializable and leaves the schema
            // undefined.
            return null;
        }

        public void ReadXml (XmlReader reader)
        {
            // Takes the element's text content as the whole address; unlike the constructor, only
            // carriage returns are removed here.
            _addressString = reader.ReadString ();
            _addressString = _addressString.RemoveCarriageReturn ();
            _parsed = false;
            // Moves the reader past the element's end tag so the caller continues at the next
            // node.
            reader.Read ();
        }

        public void WriteXml (XmlWriter writer)
        {
            // Writes the raw text as element content, so line breaks travel with it and ReadXml
            // restores the same lines.
            writer.WriteString (_addressString);
        }

        private bool ContainsPLZ (string line)
        {
            // True when the line starts with digits followed by a space or a hyphen, e.g. "12345
            // Musterstadt" or "12345-Musterstadt".
            var m = Regex.Match (line, @"^\d+[ -]");
            return m.Success;
        }

        public string AddressWithoutName
        {
            get
            {
                // Returns null when parsing failed. Otherwise it joins whichever of street,
                // postcode-and-city and country were found, leaving out the name lines.
                if (!CouldParse)
                    return null;
                var addressParts = new List<string> ();
                if (Street != null)
                    addressParts.Add (Street);
                if (PLZCity != null)
                    addressParts.Add (PLZCity);
                if (Country != null)
                    addressParts.Add (Country);
                return string.Join ("\n", addressParts);
            }
        }

        public bool CouldParse
        {
            get
            {
                // Parses only while _parsed is false, so factory-built addresses keep the values
                // the factory assigned.
                if (!_parsed)
                    Parse ();
                return _couldParse;
            }
        }

        protected void Parse ()
        {
            // Rewrites a leading single-letter country marker first, so the line tests below see
            // plain postcodes.
            var original = _addressString;
            PrepareBeforeParse ();
            var l = Lines;
            _addressString = original;

            // With no lines, every part is cleared and the address counts as unparsable.
            if (l.Length == 0)
            {
                _names = null;
                _street = null;
                _plz = null;
                _city = null;
                _country = null;
                _parsed = true;
                _couldParse = false;
                _countryGiven = false;
                // Leerzeile: Alles leer
                return;
            }

            // A single line is either a postcode-and-city line, taken as German, or else the whole
            // line is treated as the country name.
            if (l.Length == 1)
            {
                _names = null;
                _street = null;

                if (IsGermanPLZCityLine (l [0]))
                {
                    var plzCityline = l [0].Trim ();

                    if (!ParsePLZCity (this, plzCityline))
                    {
                        _names = null;
                        _street = null;
                        _plz = null;
                        _city = null;
                        _country = null;
                        _parsed = true;
                        _couldParse = false;
                        return;

                    }
                    // The country is assumed rather than read, which _countryGiven=false records.
                    // Example: "12345 Musterstadt" alone gives PLZ "12345", City "Musterstadt" and
                    // Country "Deutschland".
                    _country = "Deutschland";
                    _countryGiven = false;
                }
                else
                {
                    _plz = _city = null;
                    // A lone "Schweiz", for example, gives Country "Schweiz" with no postcode or
                    // city, and CouldParse is true.
                    _country = l [0].Trim ();
                    _countryGiven = true;
                }
                _parsed = true;
                _couldParse = true;

                return;

            }
            

            int plzCityLineIndex;
            string countryLine;

            // The second-to-last line is tested first, with the broader IsPLZCityLine that also
            // accepts foreign formats; if it matches, the last line is the country.
            if (IsPLZCityLine (l [l.Length - 2]))
            {
                plzCityLineIndex = l.Length - 2;
                countryLine = l [l.Length - 1].Trim ();
                _countryGiven = true;
            }
            else if (IsGermanPLZCityLine (l [l.Length - 1]))
            {
                // Otherwise the last line itself must be a German-style postcode line, and
                // Deutschland is assumed as the country.
                plzCityLineIndex = l.Length - 1;
                countryLine = "Deutschland";
                _countryGiven = false;
            }
            else
            {
                // Neither bottom line looks like a postcode line, so parsing fails; names, street,
                // postcode, city and country keep whatever values they held.
                _parsed = true;
                _couldParse = false;
                _countryGiven = false;
                return;
            }

            // The line just above the postcode line is the street and all lines above that are
            // names. Example: "Firma\nAbteilung\nMusterweg 1\n12345 Musterstadt\nDeutschland" has
            // the postcode line at index 3, so the street is "Musterweg 1" and the names are
            // "Firma" and "Abteilung". When the postcode line is the first line, street and names
            // are not touched.
            if (plzCityLineIndex - 1 >= 0)
            {    // Es sind noch Zeilen übrig vor der PLZ-Stadt-Zeile
                _street = l [plzCityLineIndex - 1].Trim ();
                // The length is plzCityLineIndex-1, so with the postcode line at index 1 the array
                // is empty and is turned into null at the end.
                _names = new string [plzCityLineIndex - 1];
                for (int i = 0 ; i <= plzCityLineIndex - 2; i++)
                    _names [i] = l [i].Trim ();

            }

            string plzCityLine = l [plzCityLineIndex].Trim ();

            _country = countryLine;
            // A line can pass the loose line test yet fail the stricter anchored patterns in
            // ParsePLZCity; in that case every part is cleared.
            if (!ParsePLZCity (this, plzCityLine))
            {
                _names = null;
                _street = null;
                _plz = null;
                _city = null;
                _country = null;
                _parsed = true;
                _couldParse = false;
                _countryGiven = false;
                return;
            }

            // Even a structurally correct address is marked unparsable when the street or city
            // exceeds the length limits.
            if (CheckConstraints ())
                _couldParse = true;
            else
                _couldParse = false;

            _parsed = true;
            // An empty name array becomes null, so Names never returns an empty array after a
            // parse.
            if (_names != null && _names.Length == 0)
                _names = null;
        }

        private bool CheckConstraints ()
        {
            // The street may have at most 64 characters and the city at most 40; null parts pass.
            if (_street != null && _street.Length > 64)
                return false;

            if (_city != null && _city.Length > 40)
                return false;

            return true;
        }

        private void PrepareBeforeParse ()
        {
            if (_addressString.IsNullOrWhitespace ())
                return;
            // D - 24244 --> 24244
            var addressStringBefore = _addressString;
            // Multiline makes ^ match at each line start. Example: "D - 12345 Musterstadt" becomes
            // "12345 Musterstadt"; only a single leading D is stripped.
            _addressString = Regex.Replace (_addressString, @"^D\s*-\s*(\d+)", "$1", RegexOptions.Multiline);

            // The stripped marker stood for Germany, so a country line is appended when none was
            // written. Parse then finds the postcode line second-to-last and takes Deutschland as
            // given.
            if (_addressString != addressStringBefore && !_addressString.ContainsCaseInsensitive ("Deutschland"))
                _addressString += "\nDeutschland";

        }

        private bool IsPLZCityLine (string l)
        {
            if (IsGermanPLZCityLine (l))
                return true;
            // After the German test, two unanchored patterns accept foreign layouts anywhere in
            // the line. One is digits followed by one or two capitals and then a word; the other
            // is letters, digits and letters followed by a word.
            l = l.Trim ();

            // Is not German, but has PLZ just in front of city
            if (Regex.Match (l, @"\d+[A-Z]{1,2}\s\S+").Success)
                return true;

            // Is UK
            if (Regex.Match (l, @"[A-Z]+\s*\d+\s*[A-Z]+\s\S+").Success)
                return true;

            return false;
        }

        private bool IsGermanPLZCityLine (string l)
        {
            // Matches an optional prefix of up to two capitals and a hyphen, then digits or
            // hyphens, whitespace and a word, e.g. "12345 Musterstadt". A street such as
            // "Musterweg 1" fails because it does not start with a digit.
            l = l.Trim ();

            // DE- 123456 Stadt
            if (Regex.Match (l, @"^([A-Z]{0,2}\s*-\s*)?[-0-9]+\s+\S+").Success)
                return true;

            return false;
        }


        private static bool ParsePLZCity (Address targetAddress, string plzCity)
        {
            // The three alternatives are tried in order from the start of the trimmed line and
            // must span the whole line, so there is at most one match; the named groups PLZ and
            // city supply the result. Example: "12345 Musterstadt" misses the first two
            // alternatives and matches the numeric one, giving PLZ "12345" and city "Musterstadt".
            var m = Regex.Matches (plzCity.Trim ()
                                   // UK formats
                                   , @"(^(?<PLZ>[A-Z]+\s*\d+(\s+\d+)?\s*[A-Z]+)\s(?<city>\S..+)$)"
                                   // is is weird, but German PLZ 69258 in USA
                                   + @"|(^(?<PLZ>\d+[A-Z]{1,2})\s(?<city>\S.+)$)"
                                   // some numeric format - could be Canada, German, ... whatever
                                   // BUT, if nothing else matches we know it's a German PLZ
                                   + @"|(^(?<PLZ>[-0-9]+)\s+(?<city>\S.+)$)"
                                  );
            if (m.Count == 1)
            {
                var match = m [0];
                targetAddress._city = match.Groups ["city"].Value;
                targetAddress._plz = match.Groups ["PLZ"].Value;
                return true;
            }
            else
            {
                // When nothing matches, both parts are cleared so a failed parse leaves no stale
                // values.
                targetAddress._city = null;
                targetAddress._plz = null;
                return false;
            }
        }

        public string[] Names
        {
            get
            {
                // The getters parse lazily, once; factory-built addresses skip this because they
                // are already marked parsed.
                if (!_parsed)
                    Parse ();
                return _names;
            }
        }

        public string Street
        {
            get
            {
                if (!_parsed)
                    Parse ();
                return _street;
            }
        }

        public string PLZCity
        {
            get
            {
                if (!_parsed)
                    Parse ();
                // Returns null when the city is blank, otherwise postcode and city joined by a
                // space; with a null postcode the result begins with a space.
                if (_city.IsNullOrWhitespace ())
                    return null;
                return _plz + " " + _city;
            }
        }

        public string City
        {
            get
            {
                if (!_parsed)
                    Parse ();
                return _city;
            }
        }

        public string PLZ
        {
            get
            {
                if (!_parsed)
                    Parse ();
                return _plz;
            }
        }

        public bool CountryGiven
        {
            get
            {
                if (!_parsed)
                    Parse ();
                return _countryGiven;
            }
        }

        public string Country
        {
            get
            {
                if (!_parsed)
                    Parse ();
                return _country;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Tested on the raw text, so an address holding only blank lines counts as empty
                // without parsing.
                return _addressString.IsNullOrWhitespace ();
            }
        }

        #region IComparable implementation
        int IComparable.CompareTo (object obj)
        {
            if (obj is Address)
                return CompareTo ((Address)obj);
            // Objects that are not addresses get a fixed large negative value, which places this
            // address before them.
            return -100000;
        }

        /// <summary>
        /// Orders by the raw text with string.CompareTo, which is culture-sensitive and
        /// case-sensitive, unlike Equals.
        /// </summary>
        public int CompareTo (Address other)
        {
            // used for sorting in lists
            return _addressString.CompareTo (other._addressString);
        }
        #endregion

        public bool IsGermany
        {
            get
            {
                // True when the country name is one of the recognised spellings or CountryCode is
                // "DE". An address whose country was assumed during parsing also counts, since
                // Country is then "Deutschland".
                return IsCountryGermany (Country) || CountryCode == "DE";
            }
        }

        public bool IsSwitzerland
        {
            get
            {
                return IsCountrySwitzerland (Country) || CountryCode == "CH";
            }
        }

        public bool IsAustria
        {
            get
            {
                return IsCountryAustria (Country) || CountryCode == "AT";
            }
        }

        public bool IsItaly
        {
            get
            {
                return IsCountryItaly (Country) || CountryCode == "IT";
            }
        }


        public static bool IsCountryGermany (string country)
        {
            // Compares case-insensitively against the German name, the English name and the
            // two-letter code; the other country checks follow the same pattern.
            return
                country.EqualsCaseInsensitive ("Deutschland")
                || country.EqualsCaseInsensitive ("Germany")
                || country.EqualsCaseInsensitive ("DE")
            ;
        }

        public static bool IsCountrySwitzerland (string country)
        {
            return
                country.EqualsCaseInsensitive ("Schweiz")
                || country.EqualsCaseInsensitive ("Switzerland")
                || country.EqualsCaseInsensitive ("CH")
            ;
        }

        public static bool IsCountryAustria (string country)
        {
            return
                country.EqualsCaseInsensitive ("Österreich")
                || country.EqualsCaseInsensitive ("Austria")
                || country.EqualsCaseInsensitive ("AT")
            ;
        }

        public static bool IsCountryItaly (string country)
        {
            return
                country.EqualsCaseInsensitive ("Italien")
                || country.EqualsCaseInsensitive ("Italy")
                || country.EqualsCaseInsensitive ("IT")
            ;
        }

        public string GetWithAnrede (string anrede, bool anredeOnTop)
        {
            // With anredeOnTop the salutation precedes the whole text; otherwise it goes between
            // the name lines and the rest as given by AddressWithoutName.
            if (anredeOnTop)
            {
                return anrede + "\n" + ToString ();
            }

            var s = Names == null ? "" : string.Join ("\n", Names) + "\n";
            s = s + anrede;
            s = s + "\n" + AddressWithoutName;
            return s;
        }

        public string FirstName
        {
            get
            {
                if (Names == null)
                    return null;

                // Null when parsing found no name lines, otherwise the topmost name line.
                return Names.FirstOrDefault ();
            }
        }

        public string FirstNameOrException
        {
            get
            {
                var n = FirstName;
                // A blank or missing first name raises a general Exception with a German message
                // instead of returning null.
                if (n.IsNullOrWhitespace ())
                    throw new Exception ("Adresse enthält keinen Namen.");

                return n;
            }
        }

        public bool IsSimilarNameTo (Address other)
        {
            if (other == null)
                return false;
            // Only name lines longer than four characters count, and one shared line between the
            // two addresses is enough.
            if (Names == null || other.Names == null)
                return false;
            return Names.Where (n => n.Length > 4).ContainsAnyOf (other.Names.Where (n => n.Length > 4));
        }

        /// <summary>
        /// Requires the same country, a similar street, and either a matching town or the same
        /// first two postcode characters.
        /// </summary>
        public static bool IsSameBuilding (Address a, Address b)
        {
            // is it in the same country?
            if ((a.CountryCode == null && b.CountryCode == null || !IsSameCountry (a.CountryCode, b.CountryCode))
                && !IsSameCountry (a.Country, b.Country))
                return false; // a different country weighs THAT much, that we should stop here

            // Example: postcodes "12345" and "12399" share the prefix "12" and match here.
            bool plzMatches = IsSamePLZPrefix (a, b, 2);
            bool ortMatches = IsSameOrt (a, b);


            // Both streets are normalised the same way before comparison, so "Musterstraße 1"
            // becomes "MusterStr 1".
            var an = UnifyNondistinguishingNameParts (a.Street);
            var bn = UnifyNondistinguishingNameParts (b.Street);

            // Tokens equal to HAUSNUMMER are dropped from the similarity check.
            Func<string, string> clean = (s) => s.EqualsCaseInsensitive ("HAUSNUMMER") ? null : s;

            if (an.HasSimilarParts (bn, 4, 0.6, clean) 
              && (ortMatches || plzMatches))
                return true;

            return false;
        }

        public static bool IsSameOrt (Address a, Address b)
        {
            return IsSameOrt (a.PLZ, a.City, b.PLZ, b.City);
        }

        public static bool IsSameOrt (string plzA, string ortA, string plzB, string ortB)
        {
            // Both comparisons are fuzzy with a 0.8 threshold; either a similar town name or a
            // similar postcode is enough.
            return ortA.FuzzyCompare (ortB, 0.8) || plzA.FuzzyCompare (plzB, 0.8);
        }

        public static bool IsSamePLZPrefix (Address a, Address b, int len)
        {
            return IsSamePLZPrefix (a.PLZ, b.PLZ, len);
        }

        public static bool IsSamePLZPrefix (string plzA, string plzB, int len)
        {
            // Both postcodes are trimmed, blanks become null, and SubstringSafe limits them to len
            // before the case-insensitive comparison.
            plzA = plzA.TrimOrNullIfWhitespace ().SubstringSafe (len);
            plzB = plzB.TrimOrNullIfWhitespace ().SubstringSafe (len);

            return plzA.EqualsCaseInsensitive (plzB);
        }

        public bool IsSameCompany (Address b)
        {
            return IsSameCompany (this, b);
        }

        public static bool IsSameCompany (Address a, Address b)
        {
            // The name lines are joined with spaces, so multi-line company names are compared as
            // one string.
            return IsSameCompanyName (a.Names.ToCommaSeparatedList (" "), b.Names.ToCommaSeparatedList (" "));
        }

        public static bool IsSameCompanyName (string a, string b)
        {
            // Two blank names count as the same company; one blank name and one filled name do
            // not.
            if (a.IsNullOrWhitespace ())
                return b.IsNullOrWhitespace ();
            if (b.IsNullOrWhitespace ())
                return false;

            string an = UnifyNondistinguishingNameParts (a);
            string bn = UnifyNondistinguishingNameParts (b);

            // The legal-form tokens GMBH and LTD are removed so they cannot make unrelated names
            // look alike.
            Func<string, string> clean = (s) => s.EqualsCaseInsensitive ("GMBH", "LTD") ? null : s;

            return an.HasSimilarParts (bn, 3, 0.6, clean);
        }

        private static string UnifyNondistinguishingNameParts (string s)
        {
            if (s == null)  // null ok
                return "";
            // Plus, ampersand, dot and hyphen become spaces, so "Muster+Sohn" and "Muster & Sohn"
            // split into the same words.
            s = s.Translate ("+&.-", ' ');
            s = s.ReplaceCI ("straße", "Str");
            s = s.ReplaceCI ("street", "st");

            return s;
        }

        public static bool IsSameCountry (string shortA, string shortB)
        {
            // "DE" is treated like a missing code, so a German address and one without a code
            // count as the same country; all other values must match exactly.
            if (shortA == "DE")
                shortA = null;
            if (shortB == "DE")
                shortB = null;
            if (shortA.SafeEquals (shortB))
                return true;
            return false;
        }

        public bool MatchesFilter (string filter)
        {
            // Each space-separated word of the filter must occur somewhere in the text, ignoring
            // case; e.g. "muster 123" matches "Musterweg 1\n12345 Musterstadt".
            var parts = filter.Split (' ');
            foreach (var p in parts)
            {
                if (!_addressString.ContainsCaseInsensitive (p))
                    return false;
            }
            return true;
        }


       public bool Contains(string s)
        {
            return _addressString.ContainsCaseInsensitive(s);
        }


        #region ADDRESS STREET SPLITTING
        /// <summary>
        /// Holds the result of SplitStreet: the street name, the house number text, and that number
        /// as an integer when it converts.
        /// </summary>
        public class SplitStreetResult
        {
            public string Name { get; set; }
            public string Nr { get; set; }
            public int? NrAsInt { get; internal set; }
        }

        public static SplitStreetResult SplitStreet (string streetWithNo)
        {
            int posInString = 0;
            int? firstDigitPos = null;
            // Scans from the end and overwrites firstDigitPos at each digit, so it finishes at the
            // leftmost digit in the string.
            for (int i = streetWithNo.Length - 1; i >= 0; i--)
            {
                var c = streetWithNo [i];
                if (Char.IsDigit (c))
                {
                    firstDigitPos = i;
                }
                posInString++;
            }

            if (firstDigitPos == null)
                return null;
            // A digit within the first four characters rejects the input, so a number-first form
            // such as "12 Main St" returns null.
            if (firstDigitPos.Value < 4)
                return null;

            var prefix = streetWithNo [firstDigitPos.Value - 1];
            // The character before the number must be a digit, a space or a dot; "Musterweg1" is
            // therefore rejected.
            if (!Char.IsDigit (prefix) && !prefix.In (' ', '.'))
                return null;

            var r = new SplitStreetResult ();
            // Example: "Musterweg 12a" has its first digit at index 10, giving Name "Musterweg"
            // and Nr "12a".
            r.Name = streetWithNo.Substring (0, firstDigitPos.Value).Trim ();
            r.Nr = streetWithNo.Substring (firstDigitPos.Value).Trim ();
            r.NrAsInt = r.Nr.TryString2Int (false);
            // Numbers of 1000 or more reject the split; a null NrAsInt does not, because the
            // lifted comparison is false.
            if (r.NrAsInt >= 1000)
                return null;

            return r;
        }
        #endregion
    }

}
