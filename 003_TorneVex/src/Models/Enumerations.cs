/*
 * Defines two integer-backed enums: a device platform with an explicit zero member, and a country
 * list whose member names are ISO 3166-1 alpha-2 codes. Each country carries a
 * DescriptionAttribute display name and a Country attribute whose first two arguments match ISO
 * 3166-1 alpha-3 and numeric codes, followed by a boolean. The enum integers are their own
 * numbering, fixed by explicit assignment rather than by declaration order, and unrelated to the
 * ISO numeric code. Anything that stores or converts these integers depends on them staying
 * unchanged.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Models
{
    /// <summary>
    /// Every member has an explicit value, so inserting or reordering members leaves the existing
    /// integers untouched; a new platform needs a fresh number, not a reused one.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Zero is the value of default(DeviceType) and of any field never assigned, so an unset
        /// device reads as Invalid rather than silently as Apple or Android.
        /// </summary>
        Invalid = 0,
        Apple = 1,
        Android = 2
    }


    /// <summary>
    /// Members are listed roughly alphabetically by display name, with US first at 1 and the rest
    /// running from 533 up to 802, not contiguously. Inside this enum the bare name Country also
    /// denotes the enum itself, but in attribute brackets C# looks for an attribute class, and
    /// since an enum is not one, [Country(...)] resolves to the CountryAttribute type.
    /// </summary>
    public enum Country
    {
        /// <summary>
        /// US alone sits at 1, far below the 533-based block, so a range check on country integers
        /// cannot assume a single contiguous run; its attribute carries USA and 840.
        /// </summary>
        [Description("United States"), Country("USA", 840, true)]
        US = 1,
        /// <summary>
        /// Numeric literals with leading zeros such as 004 are ordinary decimals in C#, which has
        /// no octal literals, so Afghanistan's numeric code is the integer 4, and formatting it
        /// with ToString() yields 4, not 004.
        /// </summary>
        [Description("Afghanistan"), Country("AFG", 004, true)]
        AF = 533,
        [Description("Albania"), Country("ALB", 008, true)]
        AL = 534,
        [Description("Algeria"), Country("DZA", 012, true)]
        DZ = 535,
        [Description("American Samoa"), Country("ASM", 016, true)]
        AS = 536,
        [Description("Andorra"), Country("AND", 020, true)]
        AD = 537,
        [Description("Angola"), Country("AGO", 024, true)]
        AO = 538,
        [Description("Anguilla"), Country("AIA", 660, true)]
        AI = 539,
        /// <summary>
        /// 010 is ten, not octal eight; the digits are read exactly as written apart from the
        /// dropped leading zero.
        /// </summary>
        [Description("Antarctica"), Country("ATA", 010, true)]
        AQ = 540,
        [Description("Antigua and Barbuda"), Country("ATG", 028, true)]
        AG = 541,
        [Description("Argentina"), Country("ARG", 032, true)]
        AR = 542,
        [Description("Armenia"), Country("ARM", 051, true)]
        AM = 543,
        /// <summary>
        /// The enum integer and the attribute's numeric code are separate schemes that can collide:
        /// Aruba carries 533 in its attribute while 533 is Afghanistan's enum value, so casting an
        /// ISO numeric code straight to Country yields the wrong country.
        /// </summary>
        [Description("Aruba"), Country("ABW", 533, true)]
        AW = 544,
        [Description("Australia"), Country("AUS", 036, true)]
        AU = 545,
        [Description("Austria"), Country("AUT", 040, true)]
        AT = 546,
        [Description("Azerbaijan"), Country("AZE", 031, true)]
        AZ = 547,
        [Description("Bahamas"), Country("BHS", 044, true)]
        BS = 548,
        [Description("Bahrain"), Country("BHR", 048, true)]
        BH = 549,
        [Description("Bangladesh"), Country("BGD", 050, true)]
        BD = 550,
        [Description("Barbados"), Country("BRB", 052, true)]
        BB = 551,
        [Description("Belarus"), Country("BLR", 112, true)]
        BY = 552,
        [Description("Belgium"), Country("BEL", 056, true)]
        BE = 553,
        [Description("Belize"), Country("BLZ", 084, true)]
        BZ = 554,
        [Description("Benin"), Country("BEN", 204, true)]
        BJ = 555,
        [Description("Bermuda"), Country("BMU", 060, true)]
        BM = 556,
        [Description("Bhutan"), Country("BTN", 064, true)]
        BT = 557,
        [Description("Bolivia"), Country("BOL", 068, true)]
        BO = 558,
        /// <summary>
        /// BQ is declared between BO and BA but holds 778, one of the values above the 774 reached
        /// by ZW; its position in the list has no effect on its value.
        /// </summary>
        [Description("Bonaire, Sint Eustatius and Saba"), Country("BES", 535, true)]
        BQ = 778,
        [Description("Bosnia and Herzegovina"), Country("BIH", 070, true)]
        BA = 559,
        [Description("Botswana"), Country("BWA", 072, true)]
        BW = 560,
        [Description("Bouvet Island"), Country("BVT", 074, true)]
        BV = 561,
        [Description("Brazil"), Country("BRA", 076, true)]
        BR = 562,
        [Description("British Indian Ocean Territory"), Country("IOT", 086, true)]
        IO = 563,
        [Description("Brunei"), Country("BRN", 096, true)]
        BN = 564,
        [Description("Bulgaria"), Country("BGR", 100, true)]
        BG = 565,
        [Description("Burkina Faso"), Country("BFA", 854, true)]
        BF = 566,
        [Description("Burundi"), Country("BDI", 108, true)]
        BI = 567,
        /// <summary>
        /// The display name contains non-ASCII characters, an ô and a typographic apostrophe, so an
        /// ordinal comparison against a plain ASCII spelling with a straight apostrophe does not
        /// match it; any lookup by description has to account for that.
        /// </summary>
        [Description("Côte d’Ivoire"), Country("CIV", 384, true)]
        CI = 568,
        [Description("Cambodia"), Country("KHM", 116, true)]
        KH = 569,
        [Description("Cameroon"), Country("CMR", 120, true)]
        CM = 570,
        [Description("Canada"), Country("CAN", 124, true)]
        CA = 571,
        [Description("Cape Verde"), Country("CPV", 132, true)]
        CV = 572,
        [Description("Cayman Islands"), Country("CYM", 136, true)]
        KY = 573,
        [Description("Central African Republic"), Country("CAF", 140, true)]
        CF = 574,
        [Description("Chad"), Country("TCD", 148, true)]
        TD = 575,
        /// <summary>
        /// The numbering skips 576 here, with TD at 575 and CL at 577; casting 576 to Country
        /// compiles and runs but gives an undefined value, for which Enum.IsDefined returns false
        /// and ToString returns "576".
        /// </summary>
        [Description("Chile"), Country("CHL", 152, true)]
        CL = 577,
        [Description("China"), Country("CHN", 156, true)]
        CN = 578,
        [Description("Christmas Island"), Country("CXR", 162, true)]
        CX = 579,
        [Description("Cocos (Keeling) Islands"), Country("CCK", 166, true)]
        CC = 580,
        [Description("Colombia"), Country("COL", 170, true)]
        CO = 581,
        [Description("Comoros"), Country("COM", 174, true)]
        KM = 582,
        [Description("Congo"), Country("COG", 178, true)]
        CG = 583,
        [Description("Congo (DRC)"), Country("COD", 180, true)]
        CD = 584,
        [Description("Cook Islands"), Country("COK", 184, true)]
        CK = 585,
        /// <summary>
        /// Another gap: 586 is unused between CK at 585 and CR at 587, so the values are not a
        /// dense index, and mapping a value minus 533 to an array slot leaves empty slots.
        /// </summary>
        [Description("Costa Rica"), Country("CRI", 188, true)]
        CR = 587,
        [Description("Croatia"), Country("HRV", 191, true)]
        HR = 588,
        [Description("Cuba"), Country("CUB", 192, true)]
        CU = 589,
        [Description("Cyprus"), Country("CYP", 196, true)]
        CY = 590,
        [Description("Czech Republic"), Country("CZE", 203, true)]
        CZ = 591,
        [Description("Denmark"), Country("DNK", 208, true)]
        DK = 592,
        [Description("Djibouti"), Country("DJI", 262, true)]
        DJ = 593,
        [Description("Dominica"), Country("DMA", 212, true)]
        DM = 594,
        [Description("Dominican Republic"), Country("DOM", 214, true)]
        DO = 595,
        [Description("Ecuador"), Country("ECU", 218, true)]
        EC = 596,
        [Description("Egypt"), Country("EGY", 818, true)]
        EG = 597,
        [Description("El Salvador"), Country("SLV", 222, true)]
        SV = 598,
        [Description("Equatorial Guinea"), Country("GNQ", 226, true)]
        GQ = 599,
        [Description("Eritrea"), Country("ERI", 232, true)]
        ER = 600,
        [Description("Estonia"), Country("EST", 233, true)]
        EE = 601,
        [Description("Ethiopia"), Country("ETH", 231, true)]
        ET = 602,
        [Description("Falkland Islands (Islas Malvinas)"), Country("FLK", 238, true)]
        FK = 603,
        [Description("Faroe Islands"), Country("FRO", 234, true)]
        FO = 604,
        [Description("Fiji Islands"), Country("FJI", 242, true)]
        FJ = 605,
        [Description("Finland"), Country("FIN", 246, true)]
        FI = 606,
        [Description("France"), Country("FRA", 250, true)]
        FR = 607,
        /// <summary>
        /// France, Metropolitan is a separate member from FR with its own codes FXX and 249, so a
        /// Contains search for "France" on descriptions finds both.
        /// </summary>
        [Description("France, Metropolitan"), Country("FXX", 249, true)]
        FX = 608,
        [Description("French Guiana"), Country("GUF", 254, true)]
        GF = 609,
        [Description("French Polynesia"), Country("PYF", 258, true)]
        PF = 610,
        [Description("French Southern and Antarctic Lands"), Country("ATF", 260, true)]
        TF = 611,
        [Description("Gabon"), Country("GAB", 266, true)]
        GA = 612,
        [Description("Gambia"), Country("GMB", 270, true)]
        GM = 613,
        [Description("Georgia"), Country("GEO", 268, true)]
        GE = 614,
        [Description("Germany"), Country("DEU", 276, true)]
        DE = 615,
        [Description("Ghana"), Country("GHA", 288, true)]
        GH = 616,
        [Description("Gibraltar"), Country("GIB", 292, true)]
        GI = 617,
        [Description("Greece"), Country("GRC", 300, true)]
        GR = 618,
        [Description("Greenland"), Country("GRL", 304, true)]
        GL = 619,
        [Description("Grenada"), Country("GRD", 308, true)]
        GD = 620,
        [Description("Guadeloupe"), Country("GLP", 312, true)]
        GP = 621,
        /// <summary>
        /// Guam is the first entry whose attribute's third argument is false; the only others are
        /// FM, AN, MP, PR and VI, while every other member passes true.
        /// </summary>
        [Description("Guam"), Country("GUM", 316, false)]
        GU = 622,
        [Description("Guatemala"), Country("GTM", 320, true)]
        GT = 623,
        [Description("Guernsey"), Country("GGY", 831, true)]
        GG = 624,
        [Description("Guinea"), Country("GIN", 324, true)]
        GN = 625,
        /// <summary>
        /// Guinea-Bissau's attribute code 624 is also Guernsey's enum value two entries up, so
        /// (Country)624 is Guernsey, not Guinea-Bissau.
        /// </summary>
        [Description("Guinea-Bissau"), Country("GNB", 624, true)]
        GW = 626,
        [Description("Guyana"), Country("GUY", 328, true)]
        GY = 627,
        [Description("Haiti"), Country("HTI", 332, true)]
        HT = 628,
        [Description("Heard Island and McDonald Islands"), Country("HMD", 334, true)]
        HM = 629,
        [Description("Honduras"), Country("HND", 340, true)]
        HN = 630,
        [Description("Hong Kong SAR"), Country("HKG", 344, true)]
        HK = 631,
        [Description("Hungary"), Country("HUN", 348, true)]
        HU = 632,
        [Description("Iceland"), Country("ISL", 352, true)]
        IS = 633,
        [Description("India"), Country("IND", 356, true)]
        IN = 634,
        [Description("Indonesia"), Country("IDN", 360, true)]
        ID = 635,
        [Description("Iran"), Country("IRN", 364, true)]
        IR = 636,
        [Description("Iraq"), Country("IRQ", 368, true)]
        IQ = 637,
        [Description("Ireland"), Country("IRL", 372, true)]
        IE = 638,
        [Description("Israel"), Country("ISR", 376, true)]
        IL = 639,
        [Description("Italy"), Country("ITA", 380, true)]
        IT = 640,
        [Description("Jamaica"), Country("JAM", 388, true)]
        JM = 641,
        [Description("Japan"), Country("JPN", 392, true)]
        JP = 642,
        [Description("Jersey"), Country("JEY", 832, true)]
        JE = 643,
        [Description("Jordan"), Country("JOR", 400, true)]
        JO = 644,
        [Description("Kazakhstan"), Country("KAZ", 398, true)]
        KZ = 645,
        [Description("Kenya"), Country("KEN", 404, true)]
        KE = 646,
        [Description("Kiribati"), Country("KIR", 296, true)]
        KI = 647,
        [Description("Korea, Republic of"), Country("KOR", 410, true)]
        KR = 648,
        [Description("Kuwait"), Country("KWT", 414, true)]
        KW = 649,
        [Description("Kyrgyzstan"), Country("KGZ", 417, true)]
        KG = 650,
        [Description("Laos"), Country("LAO", 418, true)]
        LA = 651,
        [Description("Latvia"), Country("LVA", 428, true)]
        LV = 652,
        [Description("Lebanon"), Country("LBN", 422, true)]
        LB = 653,
        [Description("Lesotho"), Country("LSO", 426, true)]
        LS = 654,
        [Description("Liberia"), Country("LBR", 430, true)]
        LR = 655,
        [Description("Libya"), Country("LBY", 434, true)]
        LY = 656,
        [Description("Liechtenstein"), Country("LIE", 438, true)]
        LI = 657,
        [Description("Lithuania"), Country("LTU", 440, true)]
        LT = 658,
        [Description("Luxembourg"), Country("LUX", 442, true)]
        LU = 659,
        [Description("Macau SAR"), Country("MAC", 446, true)]
        MO = 660,
        [Description("Macedonia"), Country("MKD", 807, true)]
        MK = 661,
        [Description("Madagascar"), Country("MDG", 450, true)]
        MG = 662,
        [Description("Malawi"), Country("MWI", 454, true)]
        MW = 663,
        [Description("Malaysia"), Country("MYS", 458, true)]
        MY = 664,
        [Description("Maldives"), Country("MDV", 462, true)]
        MV = 665,
        [Description("Mali"), Country("MLI", 466, true)]
        ML = 666,
        [Description("Malta"), Country("MLT", 470, true)]
        MT = 667,
        [Description("Man, Isle of"), Country("IMN", 833, true)]
        IM = 668,
        [Description("Marshall Islands"), Country("MHL", 584, true)]
        MH = 669,
        [Description("Martinique"), Country("MTQ", 474, true)]
        MQ = 670,
        [Description("Mauritania"), Country("MRT", 478, true)]
        MR = 671,
        [Description("Mauritius"), Country("MUS", 480, true)]
        MU = 672,
        [Description("Mayotte"), Country("MYT", 175, true)]
        YT = 673,
        [Description("Mexico"), Country("MEX", 484, true)]
        MX = 674,
        [Description("Micronesia"), Country("FSM", 583, false)]
        FM = 675,
        [Description("Moldova"), Country("MDA", 498, true)]
        MD = 676,
        [Description("Monaco"), Country("MCO", 492, true)]
        MC = 677,
        [Description("Mongolia"), Country("MNG", 496, true)]
        MN = 678,
        /// <summary>
        /// ME holds 777 though it is declared among the M entries between MN (678) and MS (679);
        /// Enum.GetValues and Enum.GetNames return members sorted by value, so such lists place
        /// Montenegro near the end beside RS, TW and BQ, not in alphabetical position.
        /// </summary>
        [Description("Montenegro"), Country("MNE", 499, true)]
        ME = 777,
        [Description("Montserrat"), Country("MSR", 500, true)]
        MS = 679,
        [Description("Morocco"), Country("MAR", 504, true)]
        MA = 680,
        [Description("Mozambique"), Country("MOZ", 508, true)]
        MZ = 681,
        [Description("Myanmar"), Country("MMR", 104, true)]
        MM = 682,
        [Description("Namibia"), Country("NAM", 516, true)]
        NA = 683,
        [Description("Nauru"), Country("NRU", 520, true)]
        NR = 684,
        [Description("Nepal"), Country("NPL", 524, true)]
        NP = 685,
        /// <summary>
        /// AN remains defined alongside BQ and SX, so removing it would turn 686 into an undefined
        /// value for anything still holding it.
        /// </summary>
        [Description("Netherlands Antilles"), Country("ANT", 530, false)]
        AN = 686,
        [Description("Netherlands"), Country("NLD", 528, true)]
        NL = 687,
        [Description("New Caledonia"), Country("NCL", 540, true)]
        NC = 688,
        [Description("New Zealand"), Country("NZL", 554, true)]
        NZ = 689,
        [Description("Nicaragua"), Country("NIC", 558, true)]
        NI = 690,
        [Description("Niger"), Country("NER", 562, true)]
        NE = 691,
        [Description("Nigeria"), Country("NGA", 566, true)]
        NG = 692,
        [Description("Niue"), Country("NIU", 570, true)]
        NU = 693,
        [Description("Norfolk Island"), Country("NFK", 574, true)]
        NF = 694,
        [Description("North Korea"), Country("PRK", 408, true)]
        KP = 695,
        [Description("Northern Mariana Islands"), Country("MNP", 580, false)]
        MP = 696,
        [Description("Norway"), Country("NOR", 578, true)]
        NO = 697,
        [Description("Oman"), Country("OMN", 512, true)]
        OM = 698,
        [Description("Pakistan"), Country("PAK", 586, true)]
        PK = 699,
        [Description("Palau"), Country("PLW", 585, true)]
        PW = 700,
        [Description("Panama"), Country("PAN", 591, true)]
        PA = 701,
        [Description("Papua New Guinea"), Country("PNG", 598, true)]
        PG = 702,
        [Description("Paraguay"), Country("PRY", 600, true)]
        PY = 703,
        [Description("Peru"), Country("PER", 604, true)]
        PE = 704,
        [Description("Philippines"), Country("PHL", 608, true)]
        PH = 705,
        [Description("Pitcairn Islands"), Country("PCN", 612, true)]
        PN = 706,
        [Description("Poland"), Country("POL", 616, true)]
        PL = 707,
        [Description("Portugal"), Country("PRT", 620, true)]
        PT = 708,
        [Description("Puerto Rico"), Country("PRI", 630, false)]
        PR = 709,
        [Description("Qatar"), Country("QAT", 634, true)]
        QA = 710,
        [Description("Reunion"), Country("REU", 638, true)]
        RE = 711,
        [Description("Romania"), Country("ROU", 642, true)]
        RO = 712,
        [Description("Russia"), Country("RUS", 643, true)]
        RU = 713,
        [Description("Rwanda"), Country("RWA", 646, true)]
        RW = 714,
        /// <summary>
        /// This is another description with accented letters, so it sorts and matches differently
        /// under ordinal and culture-aware comparison.
        /// </summary>
        [Description("São Tomé and Príncipe"), Country("STP", 678, true)]
        ST = 715,
        [Description("Samoa"), Country("WSM", 882, true)]
        WS = 716,
        [Description("San Marino"), Country("SMR", 674, true)]
        SM = 717,
        [Description("Saudi Arabia"), Country("SAU", 682, true)]
        SA = 718,
        [Description("Senegal"), Country("SEN", 686, true)]
        SN = 719,
        /// <summary>
        /// RS holds 776 while its neighbours SN and SC are 719 and 721, which leaves 720 as another
        /// undefined integer.
        /// </summary>
        [Description("Serbia"), Country("SRB", 688, true)]
        RS = 776,
        [Description("Seychelles"), Country("SYC", 690, true)]
        SC = 721,
        [Description("Sierra Leone"), Country("SLE", 694, true)]
        SL = 722,
        [Description("Singapore"), Country("SGP", 702, true)]
        SG = 723,
        [Description("Slovakia"), Country("SVK", 703, true)]
        SK = 724,
        [Description("Slovenia"), Country("SVN", 705, true)]
        SI = 725,
        /// <summary>
        /// 090 is the decimal ninety; the leading zero only pads the literal.
        /// </summary>
        [Description("Solomon Islands"), Country("SLB", 090, true)]
        SB = 726,
        [Description("Somalia"), Country("SOM", 706, true)]
        SO = 727,
        [Description("South Africa"), Country("ZAF", 710, true)]
        ZA = 728,
        [Description("South Georgia and the South Sandwich Islands"), Country("SGS", 239, true)]
        GS = 729,
        [Description("Spain"), Country("ESP", 724, true)]
        ES = 730,
        [Description("Sri Lanka"), Country("LKA", 144, true)]
        LK = 731,
        [Description("St. Helena"), Country("SHN", 654, true)]
        SH = 732,
        [Description("St. Kitts and Nevis"), Country("KNA", 659, true)]
        KN = 733,
        [Description("St. Lucia"), Country("LCA", 662, true)]
        LC = 734,
        /// <summary>
        /// MF and SX jump to 801 and 802, leaving 779 through 800 unused, so the highest member
        /// value is 802 and any validation upper bound must be at least that.
        /// </summary>
        [Description("Saint Martin"), Country("MAF", 663, true)]
        MF = 801,
        [Description("Sint Maarten"), Country("SXM", 534, true)]
        SX = 802,
        [Description("St. Pierre and Miquelon"), Country("SPM", 666, true)]
        PM = 735,
        [Description("St. Vincent and the Grenadines"), Country("VCT", 670, true)]
        VC = 736,
        [Description("Sudan"), Country("SDN", 736, true)]
        SD = 737,
        [Description("Suriname"), Country("SUR", 740, true)]
        SR = 738,
        [Description("Svalbard and Jan Mayen"), Country("SJM", 744, true)]
        SJ = 739,
        [Description("Swaziland"), Country("SWZ", 748, true)]
        SZ = 740,
        [Description("Sweden"), Country("SWE", 752, true)]
        SE = 741,
        [Description("Switzerland"), Country("CHE", 756, true)]
        CH = 742,
        [Description("Syria"), Country("SYR", 760, true)]
        SY = 743,
        [Description("Tajikistan"), Country("TJK", 762, true)]
        TJ = 744,
        [Description("Tanzania"), Country("TZA", 834, true)]
        TZ = 745,
        [Description("Thailand"), Country("THA", 764, true)]
        TH = 746,
        /// <summary>
        /// Values skip 747 between TH at 746 and TG at 748.
        /// </summary>
        [Description("Togo"), Country("TGO", 768, true)]
        TG = 748,
        [Description("Tokelau"), Country("TKL", 772, true)]
        TK = 749,
        [Description("Tonga"), Country("TON", 776, true)]
        TO = 750,
        [Description("Trinidad and Tobago"), Country("TTO", 780, true)]
        TT = 751,
        [Description("Tunisia"), Country("TUN", 788, true)]
        TN = 752,
        [Description("Turkey"), Country("TUR", 792, true)]
        TR = 753,
        [Description("Turkmenistan"), Country("TKM", 795, true)]
        TM = 754,
        [Description("Turks and Caicos Islands"), Country("TCA", 796, true)]
        TC = 755,
        [Description("Tuvalu"), Country("TUV", 798, true)]
        TV = 756,
        [Description("U.S. Minor Outlying Islands"), Country("UMI", 581, true)]
        UM = 757,
        [Description("Uganda"), Country("UGA", 800, true)]
        UG = 758,
        [Description("Ukraine"), Country("UKR", 804, true)]
        UA = 759,
        [Description("United Arab Emirates"), Country("ARE", 784, true)]
        AE = 760,
        [Description("United Kingdom"), Country("GBR", 826, true)]
        GB = 761,
        /// <summary>
        /// GB is 761 and UY is 763, so 762 is unused as well; with the gaps at 576, 586, 720, 747
        /// and 762, the run from 533 to 778 has five holes.
        /// </summary>
        [Description("Uruguay"), Country("URY", 858, true)]
        UY = 763,
        [Description("Uzbekistan"), Country("UZB", 860, true)]
        UZ = 764,
        [Description("Vanuatu"), Country("VUT", 548, true)]
        VU = 765,
        [Description("Vatican City"), Country("VAT", 336, true)]
        VA = 766,
        [Description("Venezuela"), Country("VEN", 862, true)]
        VE = 767,
        [Description("Viet Nam"), Country("VNM", 704, true)]
        VN = 768,
        [Description("Virgin Islands"), Country("VIR", 850, false)]
        VI = 769,
        [Description("Virgin Islands, British"), Country("VGB", 092, true)]
        VG = 770,
        [Description("Wallis and Futuna"), Country("WLF", 876, true)]
        WF = 771,
        [Description("Yemen"), Country("YEM", 887, true)]
        YE = 772,
        [Description("Zambia"), Country("ZMB", 894, true)]
        ZM = 773,
        [Description("Zimbabwe"), Country("ZWE", 716, true)]
        ZW = 774,
        /// <summary>
        /// TW is declared last, but its value 775 is not the highest; value-sorted listings put it
        /// right after ZW (774) and before RS (776), ME (777), BQ (778), MF (801) and SX (802).
        /// </summary>
        [Description("Taiwan"), Country("TWN", 158, true)]
        TW = 775
    }
}
