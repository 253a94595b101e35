using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class BusinessResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new PropertyResourceManager(typeof(BusinessResources))); }
        }

        public static string AddOnType_ApplicationTool
        {
            get { return "Application tool"; }
        }

        public static string AddOnType_DataEntry
        {
            get { return "Data entry"; }
        }

        public static string AddOnType_DataSource
        {
            get { return "Data source"; }
        }

        public static string AddOnType_Import
        {
            get { return "Import"; }
        }

        public static string AddOnType_Session
        {
            get { return "Session"; }
        }

        public static string AddOnType_SessionTool
        {
            get { return "Session tool"; }
        }

        public static string AddOnType_VPN
        {
            get { return "VPN"; }
        }

        public static string CiscoVPNInstallationPathLabel
        {
            get { return "Cisco VPN installation path"; }
        }

        public static string CitrixInstallationPathApplicationName
        {
            get { return "Citrix"; }
        }

        public static string CitrixInstallationPathLabel
        {
            get { return "Citrix installation path"; }
        }

        public static string ConnectionDefaultMessage_OpenSession
        {
            get { return "Open session"; }
        }

        public static string ConnectionDefaultMessage_OpenSessionQuickConnect
        {
            get { return " (quick connect)"; }
        }

        public static string ConnectionLogMessage_ConnectionStringViewed
        {
            get { return "Connection string viewed"; }
        }

        public static string ConnectionLogMessage_PasswordViewed
        {
            get { return "Password viewed"; }
        }

        public static string ConnectionLogMessage_TypingMacroExecuted
        {
            get { return "Typing macro executed"; }
        }

        public static string CountryAfghanistan
        {
            get { return "Afghanistan"; }
        }

        public static string CountryAlandIslands
        {
            get { return "Aland Islands"; }
        }

        public static string CountryAlbania
        {
            get { return "Albania"; }
        }

        public static string CountryAlgeria
        {
            get { return "Algeria"; }
        }

        public static string CountryAmericanSamoa
        {
            get { return "American Samoa"; }
        }

        public static string CountryAndorra
        {
            get { return "Andorra"; }
        }

        public static string CountryAngola
        {
            get { return "Angola"; }
        }

        public static string CountryAnguilla
        {
            get { return "Anguilla"; }
        }

        public static string CountryAntarctica
        {
            get { return "Antarctica"; }
        }

        public static string CountryAntiguaAndBarbuda
        {
            get { return "Antigua and Barbuda"; }
        }

        public static string CountryArgentina
        {
            get { return "Argentina"; }
        }

        public static string CountryArmenia
        {
            get { return "Armenia"; }
        }

        public static string CountryAruba
        {
            get { return "Aruba"; }
        }

        public static string CountryAustralia
        {
            get { return "Australia"; }
        }

        public static string CountryAustria
        {
            get { return "Austria"; }
        }

        public static string CountryAzerbaijan
        {
            get { return "Azerbaijan"; }
        }

        public static string CountryBahamas
        {
            get { return "Bahamas"; }
        }

        public static string CountryBahrain
        {
            get { return "Bahrain"; }
        }

        public static string CountryBangladesh
        {
            get { return "Bangladesh"; }
        }

        public static string CountryBarbados
        {
            get { return "Barbados"; }
        }

        public static string CountryBelarus
        {
            get { return "Belarus"; }
        }

        public static string CountryBelgium
        {
            get { return "Belgium"; }
        }

        public static string CountryBelize
        {
            get { return "Belize"; }
        }

        public static string CountryBenin
        {
            get { return "Benin"; }
        }

        public static string CountryBermuda
        {
            get { return "Bermuda"; }
        }

        public static string CountryBhutan
        {
            get { return "Bhutan"; }
        }

        public static string CountryBolivia
        {
            get { return "Bolivia"; }
        }

        public static string CountryBosniaAndHerzegovina
        {
            get { return "Bosnia and Herzegovina"; }
        }

        public static string CountryBotswana
        {
            get { return "Botswana"; }
        }

        public static string CountryBouvetIsland
        {
            get { return "Bouvet Island"; }
        }

        public static string CountryBrazil
        {
            get { return "Brazil"; }
        }

        public static string CountryBritishIndianOceanTerritory
        {
            get { return "British Indian Ocean Territory"; }
        }

        public static string CountryBruneiDarussalam
        {
            get { return "Brunei Darussalam"; }
        }

        public static string CountryBulgaria
        {
            get { return "Bulgaria"; }
        }

        public static string CountryBurkinaFaso
        {
            get { return "Burkina Faso"; }
        }

        public static string CountryBurundi
        {
            get { return "Burundi"; }
        }

        public static string CountryCambodia
        {
            get { return "Cambodia"; }
        }

        public static string CountryCameroon
        {
            get { return "Cameroon"; }
        }

        public static string CountryCanada
        {
            get { return "Canada"; }
        }

        public static string CountryCapeVerde
        {
            get { return "Cape Verde"; }
        }

        public static string CountryCaymanIslands
        {
            get { return "Cayman Islands"; }
        }

        public static string CountryCentralAfricanRepublic
        {
            get { return "Central African Republic"; }
        }

        public static string CountryChad
        {
            get { return "Chad"; }
        }

        public static string CountryChile
        {
            get { return "Chile"; }
        }

        public static string CountryChina
        {
            get { return "China"; }
        }

        public static string CountryChristmasIsland
        {
            get { return "Christmas Island"; }
        }

        public static string CountryCocoskeelingIslands
        {
            get { return "Cocos (Keeling) Islands"; }
        }

        public static string CountryColombia
        {
            get { return "Colombia"; }
        }

        public static string CountryComoros
        {
            get { return "Comoros"; }
        }

        public static string CountryCongo
        {
            get { return "Congo"; }
        }

        public static string CountryCongoRepublic
        {
            get { return "Congo, the Democratic Republic of the"; }
        }

        public static string CountryCookIslands
        {
            get { return "Cook Islands"; }
        }

        public static string CountryCosta_Rica
        {
            get { return "Costa Rica"; }
        }

        public static string CountryCoteIvoire
        {
            get { return "Cote d'Ivoire"; }
        }

        public static string CountryCroatia
        {
            get { return "Croatia"; }
        }

        public static string CountryCuba
        {
            get { return "Cuba"; }
        }

        public static string CountryCyprus
        {
            get { return "Cyprus"; }
        }

        public static string CountryCzechRepublic
        {
            get { return "Czech Republic"; }
        }

        public static string CountryDenmark
        {
            get { return "Denmark"; }
        }

        public static string CountryDjibouti
        {
            get { return "Djibouti"; }
        }

        public static string CountryDominica
        {
            get { return "Dominica"; }
        }

        public static string CountryDominicanRepublic
        {
            get { return "Dominican Republic"; }
        }

        public static string CountryEcuador
        {
            get { return "Ecuador"; }
        }

        public static string CountryEgypt
        {
            get { return "Egypt"; }
        }

        public static string CountryElSalvador
        {
            get { return "El Salvador"; }
        }

        public static string CountryEquatorialGuinea
        {
            get { return "Equatorial Guinea"; }
        }

        public static string CountryEritrea
        {
            get { return "Eritrea"; }
        }

        public static string CountryEstonia
        {
            get { return "Estonia"; }
        }

        public static string CountryEthiopia
        {
            get { return "Ethiopia"; }
        }

        public static string CountryFalklandIslandsMalvinas
        {
            get { return "Falkland Islands (Malvinas)"; }
        }

        public static string CountryFaroeIslands
        {
            get { return "Faroe Islands"; }
        }

        public static string CountryFiji
        {
            get { return "Fiji"; }
        }

        public static string CountryFinland
        {
            get { return "Finland"; }
        }

        public static string CountryFrance
        {
            get { return "France"; }
        }

        public static string CountryFrenchGuiana
        {
            get { return "French Guiana"; }
        }

        public static string CountryFrenchPolynesia
        {
            get { return "French Polynesia"; }
        }

        public static string CountryFrenchSouthernTerritories
        {
            get { return "French Southern Territories"; }
        }

        public static string CountryGabon
        {
            get { return "Gabon"; }
        }

        public static string CountryGambia
        {
            get { return "Gambia"; }
        }

        public static string CountryGeorgia
        {
            get { return "Georgia"; }
        }

        public static string CountryGermany
        {
            get { return "Germany"; }
        }

        public static string CountryGhana
        {
            get { return "Ghana"; }
        }

        public static string CountryGibraltar
        {
            get { return "Gibraltar"; }
        }

        public static string CountryGreece
        {
            get { return "Greece"; }
        }

        public static string CountryGreenland
        {
            get { return "Greenland"; }
        }

        public static string CountryGrenada
        {
            get { return "Grenada"; }
        }

        public static string CountryGuadeloupe
        {
            get { return "Guadeloupe"; }
        }

        public static string CountryGuam
        {
            get { return "Guam"; }
        }

        public static string CountryGuatemala
        {
            get { return "Guatemala"; }
        }

        public static string CountryGuernsey
        {
            get { return "Guernsey"; }
        }

        public static string CountryGuinea
        {
            get { return "Guinea"; }
        }

        public static string CountryGuineaBissau
        {
            get { return "Guinea-Bissau"; }
        }

        public static string CountryGuyana
        {
            get { return "Guyana"; }
        }

        public static string CountryHaiti
        {
            get { return "Haiti"; }
        }

        public static string CountryHeardIslandAndMcdonaldIslands
        {
            get { return "Heard Island and McDonald Islands"; }
        }

        public static string CountryHonduras
        {
            get { return "Honduras"; }
        }

        public static string CountryHongKong
        {
            get { return "Hong Kong"; }
        }

        public static string CountryHungary
        {
            get { return "Hungary"; }
        }

        public static string CountryIceland
        {
            get { return "Iceland"; }
        }

        public static string CountryIndia
        {
            get { return "India"; }
        }

        public static string CountryIndonesia
        {
            get { return "Indonesia"; }
        }

        public static string CountryIranIslamicRepublicOf
        {
            get { return "Iran, Islamic Republic of"; }
        }

        public static string CountryIraq
        {
            get { return "Iraq"; }
        }

        public static string CountryIreland
        {
            get { return "Ireland"; }
        }

        public static string CountryIsleOfMan
        {
            get { return "Isle of Man"; }
        }

        public static string CountryIsrael
        {
            get { return "Israel"; }
        }

        public static string CountryItaly
        {
            get { return "Italy"; }
        }

        public static string CountryJamaica
        {
            get { return "Jamaica"; }
        }

        public static string CountryJapan
        {
            get { return "Japan"; }
        }

        public static string CountryJersey
        {
            get { return "Jersey"; }
        }

        public static string CountryJordan
        {
            get { return "Jordan"; }
        }

        public static string CountryKazakhstan
        {
            get { return "Kazakhstan"; }
        }

        public static string CountryKenya
        {
            get { return "Kenya"; }
        }

        public static string CountryKiribati
        {
            get { return "Kiribati"; }
        }

        public static string CountryKoreaDemocraticPeopleRepublicOf
        {
            get { return "Korea, Democratic People's Republic of"; }
        }

        public static string CountryKoreaRepublicOf
        {
            get { return "Korea, Republic of"; }
        }

        public static string CountryKuwait
        {
            get { return "Kuwait"; }
        }

        public static string CountryKyrgyzstan
        {
            get { return "Kyrgyzstan"; }
        }

        public static string CountryLaoPeopleDemocraticRepublic
        {
            get { return "Lao People's Democratic Republic"; }
        }

        public static string CountryLatvia
        {
            get { return "Latvia"; }
        }

        public static string CountryLebanon
        {
            get { return "Lebanon"; }
        }

        public static string CountryLesotho
        {
            get { return "Lesotho"; }
        }

        public static string CountryLiberia
        {
            get { return "Liberia"; }
        }

        public static string CountryLibyanArabJamahiriya
        {
            get { return "Libyan Arab Jamahiriya"; }
        }

        public static string CountryLiechtenstein
        {
            get { return "Liechtenstein"; }
        }

        public static string CountryLithuania
        {
            get { return "Lithuania"; }
        }

        public static string CountryLuxembourg
        {
            get { return "Luxembourg"; }
        }

        public static string CountryMacao
        {
            get { return "Macao"; }
        }

        public static string CountryMacedoniaTheFormerYugoslavRepublicOf
        {
            get { return "Macedonia, the Former Yugoslav Republic of"; }
        }

        public static string CountryMadagascar
        {
            get { return "Madagascar"; }
        }

        public static string CountryMalawi
        {
            get { return "Malawi"; }
        }

        public static string CountryMalaysia
        {
            get { return "Malaysia"; }
        }

        public static string CountryMaldives
        {
            get { return "Maldives"; }
        }

        public static string CountryMali
        {
            get { return "Mali"; }
        }

        public static string CountryMalta
        {
            get { return "Malta"; }
        }

        public static string CountryMarshallIslands
        {
            get { return "Marshall Islands"; }
        }

        public static string CountryMartinique
        {
            get { return "Martinique"; }
        }

        public static string CountryMauritania
        {
            get { return "Mauritania"; }
        }

        public static string CountryMauritius
        {
            get { return "Mauritius"; }
        }

        public static string CountryMayotte
        {
            get { return "Mayotte"; }
        }

        public static string CountryMexico
        {
            get { return "Mexico"; }
        }

        public static string CountryMicronesiaFederatedStatesOf
        {
            get { return "Micronesia, Federated States of"; }
        }

        public static string CountryMoldova
        {
            get { return "Moldova"; }
        }

        public static string CountryMonaco
        {
            get { return "Monaco"; }
        }

        public static string CountryMongolia
        {
            get { return "Mongolia"; }
        }

        public static string CountryMontenegro
        {
            get { return "Montenegro"; }
        }

        public static string CountryMontserrat
        {
            get { return "Montserrat"; }
        }

        public static string CountryMorocco
        {
            get { return "Morocco"; }
        }

        public static string CountryMozambique
        {
            get { return "Mozambique"; }
        }

        public static string CountryMyanmar
        {
            get { return "Myanmar"; }
        }

        public static string CountryNamibia
        {
            get { return "Namibia"; }
        }

        public static string CountryNauru
        {
            get { return "Nauru"; }
        }

        public static string CountryNepal
        {
            get { return "Nepal"; }
        }

        public static string CountryNetherlands
        {
            get { return "Netherlands"; }
        }

        public static string CountryNetherlandsAntilles
        {
            get { return "Netherlands Antilles"; }
        }

        public static string CountryNewCaledonia
        {
            get { return "New Caledonia"; }
        }

        public static string CountryNewZealand
        {
            get { return "New Zealand"; }
        }

        public static string CountryNicaragua
        {
            get { return "Nicaragua"; }
        }

        public static string CountryNiger
        {
            get { return "Niger"; }
        }

        public static string CountryNigeria
        {
            get { return "Nigeria"; }
        }

        public static string CountryNiue
        {
            get { return "Niue"; }
        }

        public static string CountryNorfolkIsland
        {
            get { return "Norfolk Island"; }
        }

        public static string CountryNorthernMarianaIslands
        {
            get { return "Northern Mariana Islands"; }
        }

        public static string CountryNorway
        {
            get { return "Norway"; }
        }

        public static string CountryOman
        {
            get { return "Oman"; }
        }

        public static string CountryPakistan
        {
            get { return "Pakistan"; }
        }

        public static string CountryPalau
        {
            get { return "Palau"; }
        }

        public static string CountryPalestinianTerritoryOccupied
        {
            get { return "Palestinian Territory, Occupied"; }
        }

        public static string CountryPanama
        {
            get { return "Panama"; }
        }

        public static string CountryPapuaNewGuinea
        {
            get { return "Papua New Guinea"; }
        }

        public static string CountryParaguay
        {
            get { return "Paraguay"; }
        }

        public static string CountryPeru
        {
            get { return "Peru"; }
        }

        public static string CountryPhilippines
        {
            get { return "Philippines"; }
        }

        public static string CountryPitcairn
        {
            get { return "Pitcairn"; }
        }

        public static string CountryPoland
        {
            get { return "Poland"; }
        }

        public static string CountryPortugal
        {
            get { return "Portugal"; }
        }

        public static string CountryPuertoRico
        {
            get { return "Puerto Rico"; }
        }

        public static string CountryQatar
        {
            get { return "Qatar"; }
        }

        public static string CountryReunion
        {
            get { return "Reunion"; }
        }

        public static string CountryRomania
        {
            get { return "Romania"; }
        }

        public static string CountryRussia
        {
            get { return "Russia"; }
        }

        public static string CountryRwanda
        {
            get { return "Rwanda"; }
        }

        public static string CountrySaintBarthelemy
        {
            get { return "Saint Barthelemy"; }
        }

        public static string CountrySaintHelena
        {
            get { return "Saint Helena"; }
        }

        public static string CountrySaintKittsAndNevis
        {
            get { return "Saint Kitts and Nevis"; }
        }

        public static string CountrySaintLucia
        {
            get { return "Saint Lucia"; }
        }

        public static string CountrySaintMartin
        {
            get { return "Saint Martin"; }
        }

        public static string CountrySaintPierreAndMiquelon
        {
            get { return "Saint Pierre and Miquelon"; }
        }

        public static string CountrySaintVincentAndTheGrenadines
        {
            get { return "Saint Vincent and the Grenadines"; }
        }

        public static string CountrySamoa
        {
            get { return "Samoa"; }
        }

        public static string CountrySanMarino
        {
            get { return "San Marino"; }
        }

        public static string CountrySaoTomeAndPrincipe
        {
            get { return "Sao Tome and Principe"; }
        }

        public static string CountrySaudiArabia
        {
            get { return "Saudi Arabia"; }
        }

        public static string CountrySenegal
        {
            get { return "Senegal"; }
        }

        public static string CountrySerbia
        {
            get { return "Serbia"; }
        }

        public static string CountrySeychelles
        {
            get { return "Seychelles"; }
        }

        public static string CountrySierraLeone
        {
            get { return "Sierra Leone"; }
        }

        public static string CountrySingapore
        {
            get { return "Singapore"; }
        }

        public static string CountrySlovakia
        {
            get { return "Slovakia"; }
        }

        public static string CountrySlovenia
        {
            get { return "Slovenia"; }
        }

        public static string CountrySolomonIslands
        {
            get { return "Solomon Islands"; }
        }

        public static string CountrySomalia
        {
            get { return "Somalia"; }
        }

        public static string CountrySouthAfrica
        {
            get { return "South Africa"; }
        }

        public static string CountrySouthGeorgiaAndTheSouthSandwichIslands
        {
            get { return "South Georgia and the South Sandwich Islands"; }
        }

        public static string CountrySpain
        {
            get { return "Spain"; }
        }

        public static string CountrySriLanka
        {
            get { return "Sri Lanka"; }
        }

        public static string CountrySudan
        {
            get { return "Sudan"; }
        }

        public static string CountrySuriname
        {
            get { return "Suriname"; }
        }

        public static string CountrySvalbardAndJanMayen
        {
            get { return "Svalbard and Jan Mayen"; }
        }

        public static string CountrySwaziland
        {
            get { return "Swaziland"; }
        }

        public static string CountrySweden
        {
            get { return "Sweden"; }
        }

        public static string CountrySwitzerland
        {
            get { return "Switzerland"; }
        }

        public static string CountrySyrianArabRepublic
        {
            get { return "Syrian Arab Republic"; }
        }

        public static string CountryTaiwan
        {
            get { return "Taiwan"; }
        }

        public static string CountryTajikistan
        {
            get { return "Tajikistan"; }
        }

        public static string CountryTanzaniaUnitedRepublicOf
        {
            get { return "Tanzania, United Republic of"; }
        }

        public static string CountryThailand
        {
            get { return "Thailand"; }
        }

        public static string CountryTimorLeste
        {
            get { return "Timor-Leste"; }
        }

        public static string CountryTogo
        {
            get { return "Togo"; }
        }

        public static string CountryTokelau
        {
            get { return "Tokelau"; }
        }

        public static string CountryTonga
        {
            get { return "Tonga"; }
        }

        public static string CountryTrinidadAndTobago
        {
            get { return "Trinidad and Tobago"; }
        }

        public static string CountryTunisia
        {
            get { return "Tunisia"; }
        }

        public static string CountryTurkey
        {
            get { return "Turkey"; }
        }

        public static string CountryTurkmenistan
        {
            get { return "Turkmenistan"; }
        }

        public static string CountryTurksAndCaicosIslands
        {
            get { return "Turks and Caicos Islands"; }
        }

        public static string CountryTuvalu
        {
            get { return "Tuvalu"; }
        }

        public static string CountryUganda
        {
            get { return "Uganda"; }
        }

        public static string CountryUkraine
        {
            get { return "Ukraine"; }
        }

        public static string CountryUnitedArabEmirates
        {
            get { return "United Arab Emirates"; }
        }

        public static string CountryUnitedKingdom
        {
            get { return "United Kingdom"; }
        }

        public static string CountryUnitedStates
        {
            get { return "United States"; }
        }

        public static string CountryUnitedStatesMinorOutlyingIslands
        {
            get { return "United States Minor Outlying Islands"; }
        }

        public static string CountryUruguay
        {
            get { return "Uruguay"; }
        }

        public static string CountryUzbekistan
        {
            get { return "Uzbekistan"; }
        }

        public static string CountryVanuatu
        {
            get { return "Vanuatu"; }
        }

        public static string CountryVaticanCityState
        {
            get { return "Vatican City State"; }
        }

        public static string CountryVenezuela
        {
            get { return "Venezuela"; }
        }

        public static string CountryVietNam
        {
            get { return "Viet Nam"; }
        }

        public static string CountryVirginIslandsBritish
        {
            get { return "Virgin Islands, British"; }
        }

        public static string CountryVirginIslandsUs
        {
            get { return "Virgin Islands, U.S."; }
        }

        public static string CountryWallisAndFutuna
        {
            get { return "Wallis and Futuna"; }
        }

        public static string CountryWesternSahara
        {
            get { return "Western Sahara"; }
        }

        public static string CountryYemen
        {
            get { return "Yemen"; }
        }

        public static string CountryZambia
        {
            get { return "Zambia"; }
        }

        public static string CountryZimbabwe
        {
            get { return "Zimbabwe"; }
        }

        public static string CreateMyDefaultPrivateKey_MyDefaultPrivateKey
        {
            get { return "My default private key"; }
        }

        public static string CredentialSourceMode_MyDefault
        {
            get { return "My default"; }
        }

        public static string DataSourceType_DODB
        {
            get { return "Remote Desktop Manager Online"; }
        }

        public static string DataSourceType_S3
        {
            get { return "Amazon S3"; }
        }

        public static string DataSourceType_SQLAzure
        {
            get { return "Microsoft Azure SQL"; }
        }

        public static string DataSourceType_SQLServer
        {
            get { return "Microsoft SQL Server"; }
        }

        public static string DataSourceType_WebDAV
        {
            get { return "WebDAV"; }
        }

        public static string DataSourceType_XML
        {
            get { return "XML"; }
        }

        public static string HpRGSInstallationPathLabel
        {
            get { return "HP RGS installation path"; }
        }

        public static string InstallationPathApplicationsGroup
        {
            get { return "Applications"; }
        }

        public static string LastPassTwoFactorAuthenticationType_Duo
        {
            get { return "Duo Security"; }
        }

        public static string LastPassTwoFactorAuthenticationType_LastPassAuthenticator
        {
            get { return "LastPass Authenticator"; }
        }

        public static string LastPassTwoFactorAuthenticationType_Toopher
        {
            get { return "Toopher"; }
        }

        public static string LogMessage_CopiedDomainToClipboard
        {
            get { return "Copied the domain to the clipboard"; }
        }

        public static string LogMessage_CopiedPasswordToClipboard
        {
            get { return "Copied the password to the clipboard"; }
        }

        public static string LogMessage_CopiedSerialToClipboard
        {
            get { return "Copied the serial to the clipboard"; }
        }

        public static string LogMessage_CopiedUsernameToClipboard
        {
            get { return "Copied the user name to the clipboard"; }
        }

        public static string LogMessage_CopiedXToClipboard
        {
            get { return "Copied {0} to the clipboard"; }
        }

        public static string LogMessage_DomainWasReadInPowerShell
        {
            get { return "The domain was read in PowerShell"; }
        }

        public static string LogMessage_EncryptionKeysExported
        {
            get { return "Encryption keys exported"; }
        }

        public static string LogMessage_PasswordWasReadInPowerShell
        {
            get { return "The password was read in PowerShell"; }
        }

        public static string LogMessage_SuppliedUsernamePasswordToWebLogin
        {
            get { return "Supplied the user name and password to a web login"; }
        }

        public static string LogMessage_SyncAddedConnectionX
        {
            get { return "Synchronizer added the entry {0}"; }
        }

        public static string LogMessage_SyncDeletedConnectionX
        {
            get { return "Synchronizer deleted the entry {0}"; }
        }

        public static string LogMessage_SyncMovedConnectionXToY
        {
            get { return "Synchronizer moved the entry {0} to {1}"; }
        }

        public static string LogMessage_UpgradeServer
        {
            get { return "Server upgraded"; }
        }

        public static string LogMessage_UsedByConnectionXDestinationY
        {
            get { return "Used by the entry {0} (destination: {1})"; }
        }

        public static string LogMessage_UsedUsernamePasswordForLogin
        {
            get { return "Used the user name and password for a login"; }
        }

        public static string LogMessage_UsedUsernamePasswordInWebLogin
        {
            get { return "Used the user name and password in a web login"; }
        }

        public static string LogMessage_UsernameWasReadInPowerShell
        {
            get { return "The user name was read in PowerShell"; }
        }

        public static string MailMessage_GetUsernameNotChangeableByUser
        {
            get { return "Your account email was changed from {0} to {1}. Your user name can't be changed by yourself; contact your administrator if this change is unexpected."; }
        }

        public static string MailMessage_WebSite
        {
            get { return "Daldevel Password Server"; }
        }

        public static string MailSubject_ResetUserPasswordConfirmation
        {
            get { return "Password reset confirmation"; }
        }

        public static string MailSubject_UpdateAccountConfirmation
        {
            get { return "Account update confirmation"; }
        }

        public static string MstscInstallationPathLabel
        {
            get { return "Microsoft Remote Desktop (mstsc) installation path"; }
        }

        public static string OfflineMode_Disabled
        {
            get { return "Disabled"; }
        }

        public static string RealVNCInstallationPathLabel
        {
            get { return "RealVNC installation path"; }
        }

        public static string RealVNCPlusInstallationPathLabel
        {
            get { return "RealVNC Plus installation path"; }
        }

        public static string SonicWallVPNInstallationPathLabel
        {
            get { return "SonicWall VPN installation path"; }
        }

        public static string TightVNCInstallationPathLabel
        {
            get { return "TightVNC installation path"; }
        }

        public static string UltraVNCInstallationPathLabel
        {
            get { return "UltraVNC installation path"; }
        }

        public static string WelcomeGeneric
        {
            get { return "Welcome to the Daldevel Password Server"; }
        }
    }
}
