/*
 * Builds one process-wide table that pairs two-letter country codes with localized display names,
 * and translates between the two. The static constructor fills the table once, before the class is
 * first used. The Countries property hands out that same list instance, and both lookup methods
 * scan it in its current order. Lookups ignore case by upper-casing both sides, return the first
 * entry that matches, and return an empty string when the input is null or empty or nothing
 * matches. Because the list is shared rather than copied, any change a caller makes through
 * Countries is seen by every later lookup.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static holder for the country table. The CLR runs the static constructor exactly once,
    /// before the first access to Countries or to either lookup method. That run is thread-safe, so
    /// callers need no locking to trigger initialization.
    /// </summary>
    public static class CountryManager
    {
        /// <summary>
        /// The readonly modifier only stops the field from being pointed at another list. The
        /// list's contents can still be added to, removed or reordered through the instance that
        /// Countries returns.
        /// </summary>
        private static readonly SortableBindingList<CountryInfo> _countries;

        /// <summary>
        /// Reads every display name from the resource classes at the moment the type initializes
        /// and stores the resulting strings. If the culture those resources use changes later, this
        /// table does not pick up the change. If any resource access throws here, the type fails to
        /// initialize, and every later use of CountryManager throws a TypeInitializationException
        /// for the rest of the process.
        /// </summary>
        static CountryManager()
        {
            _countries = new SortableBindingList<CountryInfo>();

			// Placeholder entry with an empty code whose name comes from Resources rather than
			// BusinessResources. GetCountryName returns early on an empty code, so it can never
			// reach this entry. GetCountryCode can match it by name, but it then returns an empty
			// string, which looks the same as "not found".
			_countries.Add(new CountryInfo(string.Empty, Resources.UnknownCountryCode));
            // These five entries come ahead of the long list below, so they appear first when the
            // list is shown in insertion order. The code "us" is stored in lower case. Lookups
            // still match "US", "Us" or "us" because both sides are upper-cased, but callers that
            // read CountryCode directly get "us" exactly as written.
            _countries.Add(new CountryInfo("us", BusinessResources.CountryUnitedStates));
            _countries.Add(new CountryInfo("DE", BusinessResources.CountryGermany));
            _countries.Add(new CountryInfo("NL", BusinessResources.CountryNetherlands));
            _countries.Add(new CountryInfo("CA", BusinessResources.CountryCanada));
            _countries.Add(new CountryInfo("GB", BusinessResources.CountryUnitedKingdom));

			// From here on, entries are added in the order of the English name in their resource
			// key, not by code. For example, IO is added among the B entries because its key reads
			// BritishIndianOceanTerritory. Insertion order matters to lookups only when two
			// entries share a code or a name, because the scan stops at the first match.
			_countries.Add(new CountryInfo("AF", BusinessResources.CountryAfghanistan));
			_countries.Add(new CountryInfo("AX", BusinessResources.CountryAlandIslands));
			_countries.Add(new CountryInfo("AL", BusinessResources.CountryAlbania));
			_countries.Add(new CountryInfo("DZ", BusinessResources.CountryAlgeria));

			_countries.Add(new CountryInfo("AS", BusinessResources.CountryAmericanSamoa));
			_countries.Add(new CountryInfo("AD", BusinessResources.CountryAndorra));
			_countries.Add(new CountryInfo("AO", BusinessResources.CountryAngola));
			_countries.Add(new CountryInfo("AI", BusinessResources.CountryAnguilla));
			_countries.Add(new CountryInfo("AQ", BusinessResources.CountryAntarctica));
			_countries.Add(new CountryInfo("AG", BusinessResources.CountryAntiguaAndBarbuda));
			_countries.Add(new CountryInfo("AR", BusinessResources.CountryArgentina));
			_countries.Add(new CountryInfo("AM", BusinessResources.CountryArmenia));
			_countries.Add(new CountryInfo("AW", BusinessResources.CountryAruba));
			_countries.Add(new CountryInfo("AU", BusinessResources.CountryAustralia));

			_countries.Add(new CountryInfo("AT", BusinessResources.CountryAustria));
			_countries.Add(new CountryInfo("AZ", BusinessResources.CountryAzerbaijan));
			_countries.Add(new CountryInfo("BS", BusinessResources.CountryBahamas));
			_countries.Add(new CountryInfo("BH", BusinessResources.CountryBahrain));
			_countries.Add(new CountryInfo("BD", BusinessResources.CountryBangladesh));
			_countries.Add(new CountryInfo("BB", BusinessResources.CountryBarbados));
			_countries.Add(new CountryInfo("BY", BusinessResources.CountryBelarus));
			_countries.Add(new CountryInfo("BE", BusinessResources.CountryBelgium));
			_countries.Add(new CountryInfo("BZ", BusinessResources.CountryBelize));
			_countries.Add(new CountryInfo("BJ", BusinessResources.CountryBenin));

			_countries.Add(new CountryInfo("BM", BusinessResources.CountryBermuda));
			_countries.Add(new CountryInfo("BT", BusinessResources.CountryBhutan));
			_countries.Add(new CountryInfo("BO", BusinessResources.CountryBolivia));
			_countries.Add(new CountryInfo("BA", BusinessResources.CountryBosniaAndHerzegovina));
			_countries.Add(new CountryInfo("BW", BusinessResources.CountryBotswana));
			_countries.Add(new CountryInfo("BV", BusinessResources.CountryBouvetIsland));
			_countries.Add(new CountryInfo("BR", BusinessResources.CountryBrazil));
			// This entry sits in the B group because it is ordered by its resource key name. A
			// lookup by code "io" or "IO" still finds it, since the search scans every entry
			// rather than relying on alphabetical position.
			_countries.Add(new CountryInfo("IO", BusinessResources.CountryBritishIndianOceanTerritory));
			_countries.Add(new CountryInfo("BN", BusinessResources.CountryBruneiDarussalam));
			_countries.Add(new CountryInfo("BG", BusinessResources.CountryBulgaria));

			_countries.Add(new CountryInfo("BF", BusinessResources.CountryBurkinaFaso));
			_countries.Add(new CountryInfo("BI", BusinessResources.CountryBurundi));
			_countries.Add(new CountryInfo("KH", BusinessResources.CountryCambodia));
			_countries.Add(new CountryInfo("CM", BusinessResources.CountryCameroon));
			_countries.Add(new CountryInfo("CV", BusinessResources.CountryCapeVerde));
			_countries.Add(new CountryInfo("KY", BusinessResources.CountryCaymanIslands));
			_countries.Add(new CountryInfo("CF", BusinessResources.CountryCentralAfricanRepublic));
			_countries.Add(new CountryInfo("TD", BusinessResources.CountryChad));
			_countries.Add(new CountryInfo("CL", BusinessResources.CountryChile));
			_countries.Add(new CountryInfo("CN", BusinessResources.CountryChina));

			_countries.Add(new CountryInfo("CX", BusinessResources.CountryChristmasIsland));
			_countries.Add(new CountryInfo("CC", BusinessResources.CountryCocoskeelingIslands));
			_countries.Add(new CountryInfo("CO", BusinessResources.CountryColombia));
			_countries.Add(new CountryInfo("KM", BusinessResources.CountryComoros));
			_countries.Add(new CountryInfo("CG", BusinessResources.CountryCongo));
			// Two entries have similar resource keys here but different codes: CG uses
			// CountryCongo and CD uses CountryCongoRepublic. Lookups tell them apart only by exact
			// code, or by exact display text apart from case.
			_countries.Add(new CountryInfo("CD", BusinessResources.CountryCongoRepublic));
			_countries.Add(new CountryInfo("CK", BusinessResources.CountryCookIslands));
			_countries.Add(new CountryInfo("CR", BusinessResources.CountryCosta_Rica));
			_countries.Add(new CountryInfo("CI", BusinessResources.CountryCoteIvoire));
			_countries.Add(new CountryInfo("HR", BusinessResources.CountryCroatia));

			_countries.Add(new CountryInfo("CU", BusinessResources.CountryCuba));
			_countries.Add(new CountryInfo("CY", BusinessResources.CountryCyprus));
			_countries.Add(new CountryInfo("CZ", BusinessResources.CountryCzechRepublic));
			_countries.Add(new CountryInfo("DK", BusinessResources.CountryDenmark));
			_countries.Add(new CountryInfo("DJ", BusinessResources.CountryDjibouti));
			_countries.Add(new CountryInfo("DM", BusinessResources.CountryDominica));
			_countries.Add(new CountryInfo("DO", BusinessResources.CountryDominicanRepublic));
			_countries.Add(new CountryInfo("EC", BusinessResources.CountryEcuador));
			_countries.Add(new CountryInfo("EG", BusinessResources.CountryEgypt));
			_countries.Add(new CountryInfo("SV", BusinessResources.CountryElSalvador));

			_countries.Add(new CountryInfo("GQ", BusinessResources.CountryEquatorialGuinea));
			_countries.Add(new CountryInfo("ER", BusinessResources.CountryEritrea));
			_countries.Add(new CountryInfo("EE", BusinessResources.CountryEstonia));
			_countries.Add(new CountryInfo("ET", BusinessResources.CountryEthiopia));
			_countries.Add(new CountryInfo("FK", BusinessResources.CountryFalklandIslandsMalvinas));
			_countries.Add(new CountryInfo("FO", BusinessResources.CountryFaroeIslands));
			_countries.Add(new CountryInfo("FJ", BusinessResources.CountryFiji));
			_countries.Add(new CountryInfo("FI", BusinessResources.CountryFinland));
			_countries.Add(new CountryInfo("FR", BusinessResources.CountryFrance));
			_countries.Add(new CountryInfo("GF", BusinessResources.CountryFrenchGuiana));

			_countries.Add(new CountryInfo("PF", BusinessResources.CountryFrenchPolynesia));
			_countries.Add(new CountryInfo("TF", BusinessResources.CountryFrenchSouthernTerritories));
			_countries.Add(new CountryInfo("GA", BusinessResources.CountryGabon));
			_countries.Add(new CountryInfo("GM", BusinessResources.CountryGambia));
			_countries.Add(new CountryInfo("GE", BusinessResources.CountryGeorgia));
			_countries.Add(new CountryInfo("GH", BusinessResources.CountryGhana));
			_countries.Add(new CountryInfo("GI", BusinessResources.CountryGibraltar));
			_countries.Add(new CountryInfo("GR", BusinessResources.CountryGreece));
			_countries.Add(new CountryInfo("GL", BusinessResources.CountryGreenland));
			_countries.Add(new CountryInfo("GD", BusinessResources.CountryGrenada));

			_countries.Add(new CountryInfo("GP", BusinessResources.CountryGuadeloupe));
			_countries.Add(new CountryInfo("GU", BusinessResources.CountryGuam));
			_countries.Add(new CountryInfo("GT", BusinessResources.CountryGuatemala));
			_countries.Add(new CountryInfo("GG", BusinessResources.CountryGuernsey));
			_countries.Add(new CountryInfo("GN", BusinessResources.CountryGuinea));
			_countries.Add(new CountryInfo("GW", BusinessResources.CountryGuineaBissau));
			_countries.Add(new CountryInfo("GY", BusinessResources.CountryGuyana));
			_countries.Add(new CountryInfo("HT", BusinessResources.CountryHaiti));
			_countries.Add(new CountryInfo("HM", BusinessResources.CountryHeardIslandAndMcdonaldIslands));
			_countries.Add(new CountryInfo("HN", BusinessResources.CountryHonduras));

			_countries.Add(new CountryInfo("HK", BusinessResources.CountryHongKong));
			_countries.Add(new CountryInfo("HU", BusinessResources.CountryHungary));
			_countries.Add(new CountryInfo("IS", BusinessResources.CountryIceland));
			_countries.Add(new CountryInfo("IN", BusinessResources.CountryIndia));
			_countries.Add(new CountryInfo("ID", BusinessResources.CountryIndonesia));
			_countries.Add(new CountryInfo("IR", BusinessResources.CountryIranIslamicRepublicOf));
			_countries.Add(new CountryInfo("IQ", BusinessResources.CountryIraq));
			_countries.Add(new CountryInfo("IE", BusinessResources.CountryIreland));
			_countries.Add(new CountryInfo("IM", BusinessResources.CountryIsleOfMan));
			_countries.Add(new CountryInfo("IL", BusinessResources.CountryIsrael));

			_countries.Add(new CountryInfo("IT", BusinessResources.CountryItaly));
			_countries.Add(new CountryInfo("JM", BusinessResources.CountryJamaica));
			_countries.Add(new CountryInfo("JP", BusinessResources.CountryJapan));
			_countries.Add(new CountryInfo("JE", BusinessResources.CountryJersey));
			_countries.Add(new CountryInfo("JO", BusinessResources.CountryJordan));
			_countries.Add(new CountryInfo("KZ", BusinessResources.CountryKazakhstan));
			_countries.Add(new CountryInfo("KE", BusinessResources.CountryKenya));
			_countries.Add(new CountryInfo("KI", BusinessResources.CountryKiribati));
			// KP and KR have distinct display names, so a lookup by name returns whichever entry's
			// resource text matches, ignoring case. A partial name such as "Korea" matches
			// neither, because the comparison needs the whole string to be equal.
			_countries.Add(new CountryInfo("KP", BusinessResources.CountryKoreaDemocraticPeopleRepublicOf));
			_countries.Add(new CountryInfo("KR", BusinessResources.CountryKoreaRepublicOf));

			_countries.Add(new CountryInfo("KW", BusinessResources.CountryKuwait));
			_countries.Add(new CountryInfo("KG", BusinessResources.CountryKyrgyzstan));
			_countries.Add(new CountryInfo("LA", BusinessResources.CountryLaoPeopleDemocraticRepublic));
			_countries.Add(new CountryInfo("LV", BusinessResources.CountryLatvia));
			_countries.Add(new CountryInfo("LB", BusinessResources.CountryLebanon));
			_countries.Add(new CountryInfo("LS", BusinessResources.CountryLesotho));
			_countries.Add(new CountryInfo("LR", BusinessResources.CountryLiberia));
			_countries.Add(new CountryInfo("LY", BusinessResources.CountryLibyanArabJamahiriya));
			_countries.Add(new CountryInfo("LI", BusinessResources.CountryLiechtenstein));
			_countries.Add(new CountryInfo("LT", BusinessResources.CountryLithuania));

			_countries.Add(new CountryInfo("LU", BusinessResources.CountryLuxembourg));
			_countries.Add(new CountryInfo("MO", BusinessResources.CountryMacao));
			_countries.Add(new CountryInfo("MK", BusinessResources.CountryMacedoniaTheFormerYugoslavRepublicOf));
			_countries.Add(new CountryInfo("MG", BusinessResources.CountryMadagascar));
			_countries.Add(new CountryInfo("MW", BusinessResources.CountryMalawi));
			_countries.Add(new CountryInfo("MY", BusinessResources.CountryMalaysia));
			_countries.Add(new CountryInfo("MV", BusinessResources.CountryMaldives));
			_countries.Add(new CountryInfo("ML", BusinessResources.CountryMali));
			_countries.Add(new CountryInfo("MT", BusinessResources.CountryMalta));
			_countries.Add(new CountryInfo("MH", BusinessResources.CountryMarshallIslands));

			_countries.Add(new CountryInfo("MQ", BusinessResources.CountryMartinique));
			_countries.Add(new CountryInfo("MR", BusinessResources.CountryMauritania));
			_countries.Add(new CountryInfo("MU", BusinessResources.CountryMauritius));
			_countries.Add(new CountryInfo("YT", BusinessResources.CountryMayotte));
			_countries.Add(new CountryInfo("MX", BusinessResources.CountryMexico));
			_countries.Add(new CountryInfo("FM", BusinessResources.CountryMicronesiaFederatedStatesOf));
			_countries.Add(new CountryInfo("MD", BusinessResources.CountryMoldova));
			_countries.Add(new CountryInfo("MC", BusinessResources.CountryMonaco));
			_countries.Add(new CountryInfo("MN", BusinessResources.CountryMongolia));
			_countries.Add(new CountryInfo("ME", BusinessResources.CountryMontenegro));

			_countries.Add(new CountryInfo("MS", BusinessResources.CountryMontserrat));
			_countries.Add(new CountryInfo("MA", BusinessResources.CountryMorocco));
			_countries.Add(new CountryInfo("MZ", BusinessResources.CountryMozambique));
			_countries.Add(new CountryInfo("MM", BusinessResources.CountryMyanmar));
			_countries.Add(new CountryInfo("NA", BusinessResources.CountryNamibia));
			_countries.Add(new CountryInfo("NR", BusinessResources.CountryNauru));
			_countries.Add(new CountryInfo("NP", BusinessResources.CountryNepal));
			_countries.Add(new CountryInfo("AN", BusinessResources.CountryNetherlandsAntilles));
			_countries.Add(new CountryInfo("NC", BusinessResources.CountryNewCaledonia));
			_countries.Add(new CountryInfo("NZ", BusinessResources.CountryNewZealand));

			_countries.Add(new CountryInfo("NI", BusinessResources.CountryNicaragua));
			_countries.Add(new CountryInfo("NE", BusinessResources.CountryNiger));
			_countries.Add(new CountryInfo("NG", BusinessResources.CountryNigeria));
			_countries.Add(new CountryInfo("NU", BusinessResources.CountryNiue));
			_countries.Add(new CountryInfo("NF", BusinessResources.CountryNorfolkIsland));
			_countries.Add(new CountryInfo("MP", BusinessResources.CountryNorthernMarianaIslands));
			_countries.Add(new CountryInfo("NO", BusinessResources.CountryNorway));
			_countries.Add(new CountryInfo("OM", BusinessResources.CountryOman));
			_countries.Add(new CountryInfo("PK", BusinessResources.CountryPakistan));
			_countries.Add(new CountryInfo("PW", BusinessResources.CountryPalau));

			_countries.Add(new CountryInfo("PS", BusinessResources.CountryPalestinianTerritoryOccupied));
			_countries.Add(new CountryInfo("PA", BusinessResources.CountryPanama));
			_countries.Add(new CountryInfo("PG", BusinessResources.CountryPapuaNewGuinea));
			_countries.Add(new CountryInfo("PY", BusinessResources.CountryParaguay));
			_countries.Add(new CountryInfo("PE", BusinessResources.CountryPeru));
			_countries.Add(new CountryInfo("PH", BusinessResources.CountryPhilippines));
			_countries.Add(new CountryInfo("PN", BusinessResources.CountryPitcairn));
			_countries.Add(new CountryInfo("PL", BusinessResources.CountryPoland));
			_countries.Add(new CountryInfo("PT", BusinessResources.CountryPortugal));
			_countries.Add(new CountryInfo("PR", BusinessResources.CountryPuertoRico));

			_countries.Add(new CountryInfo("QA", BusinessResources.CountryQatar));
			_countries.Add(new CountryInfo("RE", BusinessResources.CountryReunion));
			_countries.Add(new CountryInfo("RO", BusinessResources.CountryRomania));
			_countries.Add(new CountryInfo("RU", BusinessResources.CountryRussia));
			_countries.Add(new CountryInfo("RW", BusinessResources.CountryRwanda));
			_countries.Add(new CountryInfo("BL", BusinessResources.CountrySaintBarthelemy));
			_countries.Add(new CountryInfo("SH", BusinessResources.CountrySaintHelena));
			_countries.Add(new CountryInfo("KN", BusinessResources.CountrySaintKittsAndNevis));
			_countries.Add(new CountryInfo("LC", BusinessResources.CountrySaintLucia));
			_countries.Add(new CountryInfo("MF", BusinessResources.CountrySaintMartin));

			_countries.Add(new CountryInfo("PM", BusinessResources.CountrySaintPierreAndMiquelon));
			_countries.Add(new CountryInfo("VC", BusinessResources.CountrySaintVincentAndTheGrenadines));
			_countries.Add(new CountryInfo("WS", BusinessResources.CountrySamoa));
			_countries.Add(new CountryInfo("SM", BusinessResources.CountrySanMarino));
			_countries.Add(new CountryInfo("ST", BusinessResources.CountrySaoTomeAndPrincipe));
			_countries.Add(new CountryInfo("SA", BusinessResources.CountrySaudiArabia));
			_countries.Add(new CountryInfo("SN", BusinessResources.CountrySenegal));
			_countries.Add(new CountryInfo("RS", BusinessResources.CountrySerbia));
			_countries.Add(new CountryInfo("SC", BusinessResources.CountrySeychelles));
			_countries.Add(new CountryInfo("SL", BusinessResources.CountrySierraLeone));

			_countries.Add(new CountryInfo("SG", BusinessResources.CountrySingapore));
			_countries.Add(new CountryInfo("SK", BusinessResources.CountrySlovakia));
			_countries.Add(new CountryInfo("SI", BusinessResources.CountrySlovenia));
			_countries.Add(new CountryInfo("SB", BusinessResources.CountrySolomonIslands));
			_countries.Add(new CountryInfo("SO", BusinessResources.CountrySomalia));
			_countries.Add(new CountryInfo("ZA", BusinessResources.CountrySouthAfrica));
			_countries.Add(new CountryInfo("GS", BusinessResources.CountrySouthGeorgiaAndTheSouthSandwichIslands));
			_countries.Add(new CountryInfo("ES", BusinessResources.CountrySpain));
			_countries.Add(new CountryInfo("LK", BusinessResources.CountrySriLanka));
			_countries.Add(new CountryInfo("SD", BusinessResources.CountrySudan));

			_countries.Add(new CountryInfo("SR", BusinessResources.CountrySuriname));
			_countries.Add(new CountryInfo("SJ", BusinessResources.CountrySvalbardAndJanMayen));
			_countries.Add(new CountryInfo("SZ", BusinessResources.CountrySwaziland));
			_countries.Add(new CountryInfo("SE", BusinessResources.CountrySweden));
			_countries.Add(new CountryInfo("CH", BusinessResources.CountrySwitzerland));
			_countries.Add(new CountryInfo("SY", BusinessResources.CountrySyrianArabRepublic));
			_countries.Add(new CountryInfo("TW", BusinessResources.CountryTaiwan));
			_countries.Add(new CountryInfo("TJ", BusinessResources.CountryTajikistan));
			_countries.Add(new CountryInfo("TZ", BusinessResources.CountryTanzaniaUnitedRepublicOf));
			_countries.Add(new CountryInfo("TH", BusinessResources.CountryThailand));

			_countries.Add(new CountryInfo("TL", BusinessResources.CountryTimorLeste));
			_countries.Add(new CountryInfo("TG", BusinessResources.CountryTogo));
			_countries.Add(new CountryInfo("TK", BusinessResources.CountryTokelau));
			_countries.Add(new CountryInfo("TO", BusinessResources.CountryTonga));
			_countries.Add(new CountryInfo("TT", BusinessResources.CountryTrinidadAndTobago));
			_countries.Add(new CountryInfo("TN", BusinessResources.CountryTunisia));
			_countries.Add(new CountryInfo("TR", BusinessResources.CountryTurkey));
			_countries.Add(new CountryInfo("TM", BusinessResources.CountryTurkmenistan));
			_countries.Add(new CountryInfo("TC", BusinessResources.CountryTurksAndCaicosIslands));
			_countries.Add(new CountryInfo("TV", BusinessResources.CountryTuvalu));

			_countries.Add(new CountryInfo("UG", BusinessResources.CountryUganda));
			_countries.Add(new CountryInfo("UA", BusinessResources.CountryUkraine));
			_countries.Add(new CountryInfo("AE", BusinessResources.CountryUnitedArabEmirates));
			_countries.Add(new CountryInfo("UM", BusinessResources.CountryUnitedStatesMinorOutlyingIslands));
			_countries.Add(new CountryInfo("UY", BusinessResources.CountryUruguay));
			_countries.Add(new CountryInfo("UZ", BusinessResources.CountryUzbekistan));
			_countries.Add(new CountryInfo("VU", BusinessResources.CountryVanuatu));
			_countries.Add(new CountryInfo("VA", BusinessResources.CountryVaticanCityState));
			_countries.Add(new CountryInfo("VE", BusinessResources.CountryVenezuela));
			_countries.Add(new CountryInfo("VN", BusinessResources.CountryVietNam));

			_countries.Add(new CountryInfo("VG", BusinessResources.CountryVirginIslandsBritish));
			_countries.Add(new CountryInfo("VI", BusinessResources.CountryVirginIslandsUs));
			_countries.Add(new CountryInfo("WF", BusinessResources.CountryWallisAndFutuna));
			_countries.Add(new CountryInfo("EH", BusinessResources.CountryWesternSahara));
			_countries.Add(new CountryInfo("YE", BusinessResources.CountryYemen));
			_countries.Add(new CountryInfo("ZM", BusinessResources.CountryZambia));
			// This is the last entry. The list now holds the placeholder plus every coded entry
			// above, in the order they were added. Nothing sorts the list here; any reordering is
			// up to code that works with the returned instance.
			_countries.Add(new CountryInfo("ZW", BusinessResources.CountryZimbabwe));
		}

        /// <summary>
        /// Returns the live shared list, not a copy. Adding, removing or reordering items through
        /// it changes what GetCountryCode and GetCountryName see and which entry they return first.
        /// UI code that binds to it operates on this same instance.
        /// </summary>
        public static SortableBindingList<CountryInfo> Countries
        {
            get { return _countries; }
        }

        /// <summary>
        /// Reverse lookup from display name to code. It is a linear scan over Countries, and the
        /// comparison uses the names loaded at type initialization, so the input must be in that
        /// same language. For example, if the resource text for Germany is "Germany", then passing
        /// "GERMANY" upper-cases both sides to "GERMANY", the entry at index 2 matches, and the
        /// method returns "DE".
        /// </summary>
        public static string GetCountryCode(string countryName)
        {
            // A null or empty name short-circuits to an empty string before the loop. That keeps
            // countryName.ToUpper() from being called on null, and it also prevents an empty input
            // from matching anything.
            if (string.IsNullOrEmpty(countryName)) return string.Empty;
            // The loop goes through the Countries property, so it sees the current contents and
            // order of the shared list, including any changes callers have made.
            foreach (CountryInfo info in Countries)
            {
                // ToUpper with no argument uses the current culture's casing rules, so whether two
                // names compare equal can depend on that culture. There is no trimming, so "
                // Germany" with a leading space matches nothing.
                if (info.CountryName.ToUpper() == countryName.ToUpper())
                {
                    // The code is returned exactly as stored, so a match on the United States name
                    // returns the lower-case "us".
                    return info.CountryCode;
                }
            }
            // No entry matched. Callers get the same empty string here as for a null or empty
            // input, or for a match on the placeholder entry, so these three outcomes cannot be
            // told apart.
            return string.Empty;
        }

        /// <summary>
        /// Forward lookup from code to display name, using the same linear scan and upper-case
        /// comparison as GetCountryCode. For example, "gb" becomes "GB"; the placeholder's empty
        /// code does not match, "us" upper-cased to "US" does not match, and so on until the GB
        /// entry matches and its name is returned.
        /// </summary>
        public static string GetCountryName(string countryCode)
        {
            // Returning early on a null or empty code keeps the null input from being upper-cased.
            // It also means the placeholder entry, whose code is empty, is never returned by this
            // method.
            if (string.IsNullOrEmpty(countryCode)) return string.Empty;
            // The scan runs over the live shared list, so the order callers leave it in decides
            // which entry wins if two entries share a code.
            foreach (CountryInfo info in Countries)
            {
                // Because both sides are upper-cased, the lower-case "us" entry matches an input
                // of "US" or "us". An input like "usa" or " us" with extra letters or whitespace
                // does not match, since the comparison requires full equality.
                if (info.CountryCode.ToUpper() == countryCode.ToUpper())
                {
                    // The display name is the resource string captured when the type initialized,
                    // not a fresh resource read, so it stays in the language that was in effect at
                    // that time.
                    return info.CountryName;
                }
            }
            // An unknown code such as "XX" falls through to an empty string, the same result as a
            // null or empty input. A caller that needs the placeholder's display text has to read
            // it from the list itself.
            return string.Empty;
        }

    }
}
