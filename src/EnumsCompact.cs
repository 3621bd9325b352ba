/*
 * Declares the numeric codes the business layer uses for shop concepts such as product kinds,
 * order, payment and delivery states, roles, discounts, search operators, log and state record
 * types, EET transfer states and property kinds. Every member has an explicit value, so the
 * numbers stay fixed if members are reordered or added. The delivery state enum sits in the
 * MicroCore base elements namespace, and the rest sit in the business layer namespace.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// PRODUCT is 0, so default(EnumProductKind) or a zero-initialized field reads as a plain
    /// product.
    /// </summary>
    public enum EnumProductKind
    {
        PRODUCT = 0,
        ELECTRONICGOODS = 1,
        SERVICE = 2,
        SECONDHAND = 3,
        RECONDITIONED = 4,
        DAMAGED = 5
    }

    public enum EnumLogType
    {
        UNDEFINED = 0,
        CHANGELOG = 1,
        MAILLOG = 2,
        DETAILMAILLOG = 3
    }

    /// <summary>
    /// Values fall in bands: server-side sources are 1 to 4, manager-side sources are 21 to 23,
    /// system and transfer sources start at 100, and the two installers are negative at -1 and -2.
    /// UNKNOWN is 0.
    /// </summary>
    public enum EnumLogSourceType
    {
        UNKNOWN = 0,
        SERVER_USER = 1,
        SERVER_WEBADMIN = 2,
        SERVER_ES = 3,
        SERVER_TASKSCHEDULER = 4,
        MANAGER_USER = 21,
        MANAGER_ES = 22,
        MANAGER_IMPORT = 23,
        SYSTEM = 100,
        SERVER_UPLOADFROMMANAGER = 101,
        MANAGER_DOWNLOADFROMSERVER = 102,
        SERVER_INSTALLER = -1,
        MANAGER_INSTALLER = -2
    }

    /// <summary>
    /// States run from 0 to 8 in declared sequence, and NOTISSUEDYET is 0, which is the default of
    /// an unset value.
    /// </summary>
    public enum EnumPaymentState
    {
        NOTISSUEDYET = 0,
        ISSUED = 1,
        CANCELLED = 2,
        REFUSED = 3,
        REQUEST_ACCEPTED = 4,
        ACCEPTED = 5,
        FINISHED = 6,
        REVOKED = 7,
        RETURNED = 8
    }

    /// <summary>
    /// Members are listed out of numeric order, with CUSTOMER at 1 and ADMINISTRATOR at 2. No
    /// member is 0, so default(EnumRole) is an unnamed value that matches none of the four roles.
    /// </summary>
    public enum EnumRole
    {
        ADMINISTRATOR = 2,
        CUSTOMER = 1,
        MERCHANT = 3,
        PARTNER = 4
    }

    public enum EnumTaxIDVerificationState
    {
        NONE = 0,
        EXPIRED = 1,
        INPROGRESS = 2,
        VERIFIED_TAXIDONLY = 3,
        VERIFIED_FULL = 4,
        /// <summary>
        /// Failure states are negative and success states positive.
        /// </summary>
        FAILED = -99,
        /// <summary>
        /// The remaining failure codes are declared out of numeric order. NAME_MISMATCH is -5 but
        /// comes after the -3 and -2 entries, so sorting by value does not follow this listing.
        /// </summary>
        ADDRESS_MISMATCH = -4,     
        ADDRESS_PARTIAL = -3,
        NAME_MISMATCH = -5,
        NAME_PARTIAL = -2,
        TAXID_INVALID = -1
    }

    /// <summary>
    /// The underlying type is short, so members and any value cast to this type must fit in -32768
    /// to 32767. REJECTED at -1 is the only level below NONE.
    /// </summary>
    public enum EnumTaxPayerVerificationLevel : short
    {
        REJECTED = -1,
        NONE = 0,
        AUTO_PARTIAL = 1,
        AUTO_FULL = 2,
        MANUAL = 3
    }

    public enum EnumStateType
    {
        UNDEFINED = 0,
        CHANGELOG = 1
    }

    /// <summary>
    /// No member is 0, so an unset value is none of enabled, disabled or inherited.
    /// </summary>
    public enum EnumRight
    {
        FUNCTIONENABLED = 1,
        FUNCTIONDISABLED = 2,
        FUNCTIONINHERITED = 3
    }

    /// <summary>
    /// The country feeds use 1 to 5, SizeID is 99, and the five custom slots are 101 to 105, with
    /// gaps left between the bands.
    /// </summary>
    public enum EnumExternalService
    {
        GoogleCZ = 1,
        HeurekaCZ = 2,
        ZboziCZ = 3,
        GoogleSK = 4,
        HeurekaSK = 5,
        SizeID = 99,
        Custom1 = 101,
        Custom2 = 102,
        Custom3 = 103,
        Custom4 = 104,
        Custom5 = 105
    }

    /// <summary>
    /// Codes start at 1 and run without gaps to 14. default(EnumOrderState) is 0, which names no
    /// state.
    /// </summary>
    public enum EnumOrderState
    {
        ISSUED = 1,
        ACCEPTED = 2,
        UNEXECUTABLE = 3,
        CANCELLED = 4,
        PROCESSING = 5,
        PARTIALLY_EXECUTED = 6,
        SHIPPED = 7,
        FINISHED = 8,
        REACTION = 9,
        SUCCESSFULLY_DELIVERED = 10,
        UNDELIVERED = 11,
        RETURNED_TRIALPERIOD = 12,
        RETURNED_COMPLAINT = 13,
        WAITFORCUSTOMERREACT = 14
    }


}
namespace Quaretix.InShop.MicroCore.BaseElements
{
    /// <summary>
    /// NoTDEFINED is 0 and is the default, and the other states climb from 1 to 4 in declared
    /// sequence.
    /// </summary>
    public enum EnumDeliveryState
    {
        NoTDEFINED = 0,
        WAITINGFOREXPEDITION = 1,
        EXPEDITED = 2,
        ONTHEROAD = 3,
        DELIVERED = 4

    }
}
namespace Quaretix.InShop.BusinessLayer
{

    public enum EnumPaymentType
    {
        INADVANCE = 1,
        ONDELIVERY = 2,
        HIREPURCHASE = 3
    }

    public enum EnumDeliveryType
    {
        DELIVERYTOADDRESS = 1,
        PERSONALPICKUP = 2
    }


    public enum EnumExchangeType
    {
        EXCHANGEDISABLED = 0,
        IMPORTDISABLED = 1,
        EXPORTDISABLED = 2,
        ALLENABLED = 3
    }

    public enum EnumFilterType
    {
        HIDE = 0,
        SHOW = 1
    }

    public enum EnumFlagFilter
    {
        ProductAction = 0,
        IsNew = 1,
        InStore = 2
    }

    /// <summary>
    /// Values 1, 2 and 4 are distinct bits. The type has no Flags attribute, so a combined value
    /// such as 3 prints as a number rather than as member names.
    /// </summary>
    public enum EnumAccountType
    {
        ENDCUSTOMER = 1,
        COMPANY = 2,
        DEALER = 4
    }

    public enum EnumAllowedForProductKindsMode
    {
        ALLOWEDWHENALONE = 1,
        ALLOWEDWHENEXISTS = 2
    }

    public enum EnumDisabledForProductKindsMode
    {
        DISABLEDWHENALONE = 1,
        DISABLEDWHENEXISTS = 2
    }

    /// <summary>
    /// The four general modes are numbered 1 to 4, and SPECIALSETTING stands apart at 99.
    /// </summary>
    public enum EnumUsageWithProductKinds
    {
        FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS = 1,
        FOROTHERKINDS_DISABLEDFORELECTRONICGOODS = 2,
        FORELECTRONICGOODSONLY = 3,
        FORALLKINDS = 4,
        SPECIALSETTING = 99
    }

    /// <summary>
    /// XS is 0 and each larger size adds 1, so a numeric comparison orders sizes: M &lt; XL because
    /// 2 &lt; 4.
    /// </summary>
    public enum EnumBoxSizeCategory
    {
        XS = 0,
        S = 1,
        M = 2,
        L = 3,
        XL = 4,
        XXL = 5
    }

    public enum EnumBoxStrengthCategory
    {
        WEAK = 0,
        NORMAL = 1,
        HIGHER = 2,
        STRONG = 3,
        EXTRA = 4
    }

    public enum EnumDeliveryInterval
    {
        PIECES = 0,
        WEIGHT = 1,
        PRICE = 2,
        PRICEWITHVAT = 3,
        MAXSIZE = 4,
        SUMOFSIZES = 5
    }

    public enum EnumDiscountType
    {
        PERSONAL = 1,
        SPECIAL = 2,
        ACTION = 3,
        AMMOUNT = 4,
        VOLUME = 5,
        VOLUMEFORLEVEL = 6,
        MARGINTOBUYINGPRICE = 7,
        MINIMALMARGINTOBUYINGPRICE = 8,
        MARGINTORECOMMENDEDPRICE = 9,
        COMPONENTDISCOUNT = 10,
        ADDITIONAL = 11,
        ACTION_DISCOUNT = 12,
        ACTION_VSTUPNI_CENA = 13,
        /// <summary>
        /// The surcharge kinds start at 101, separate from the discount range 1 to 13.
        /// </summary>
        EXTRAPAY_1 = 101,
        EXTRAPAY_2 = 102,
        EXTRAPAY_3 = 103,
        EXTRAPAY_4 = 104,
        EXTRAPAY_5 = 105
    }

    public enum EnumVATChargeMode
    {
        NORMAL = 0,
        REVERSE = 1
    }

    public enum EnumPictureInfoSource
    {
        SELF = 1,
        URLREFERENCES = 2
    }

    public enum ChangeTypeEnum
    {
        UPDATE = 0,
        INSERT = 1,
        DELETE = 2
    }

    /// <summary>
    /// FULL_ENABLED is 0 and is the default, the three EU-specific settings are 1 to 3, and
    /// DISABLED stands apart at 100.
    /// </summary>
    public enum EnumInternationalSale
    {
        FULL_ENABLED = 0,
        EU_WITHOUTVAT_DISABLED = 1,
        EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED = 2,
        EU_DISABLED = 3,
        DISABLED = 100
    }

    public enum DuplicateXmlRecordMergeMode
    {
        NONE = 0,
        FULL = 1,
        EMPTYBYNONEMPTYONLY = 2,
        NONEMPTYWITHCHILDNODES = 3
    }

    public enum EnumProductPartData
    {
        AVAILABILITY = 1,
        PRICES = 2
    }

    public enum EnumLevelType
    {
        CATEGORY = 1,
        CATEGORIZATION = 2,
        DEPARTMENT = 3,
        ROOT = 4
    }

    public enum EnumMinMaxSizeType
    {
        MAXSIZE = 0,
        SUMOFSIZES = 1,
        LENGTH = 2,
        HEIGHT = 3
    }

    public enum EnumSizeType
    {
        LENGTH = 0,
        WIDTH = 1,
        HEIGHT = 2
    }

    public enum EnumDiscountsInCart
    {
        ACTION = 0,
        PERSONALPRICE = 1,
        AMOUNTPRICE = 2,
        MAXDISCOUNT = 3,
        ACTIONSIGN = 4
    }

    /// <summary>
    /// Six operators are numbered 0 to 5, and AND is the default value 0.
    /// </summary>
    public enum EnumNodeOperator
    {
        AND = 0,
        OR = 1,
        NOT = 2,
        XOR = 3,
        XAND = 4,
        NAND = 5
    }

    /// <summary>
    /// Operators are numbered 0 to 17 with no gaps, and ISEQUAL is 0, so it is the default.
    /// </summary>
    public enum EnumSearchOperator
    {
        ISEQUAL = 0,
        LESS = 1,
        LESSEQUAL = 2,
        LIKE = 3,
        HIGHER = 4,
        HIGHEREQUAL = 5,
        NONEQUAL = 6,
        FREETEXT = 7,
        CONTAINS = 8,
        ISNULL = 9,
        ISNOTNULL = 10,
        BETWEEN = 11,
        NOTDEFINED = 12,
        EXISTS = 13,
        BITWISEANDEQUAL = 14,
        NOTDEFINEDWITHVALUE = 15,
        INRANGE = 16,
        NOTLIKE = 17
    }

    public enum EnumProductType
    {
        STANDARDPRODUCT = 0,
        ASSEMBLY = 1,
        CONFIGURABLEASSEMBLY = 2,
        ASSEMBLYCOMPONENT = 3,
        MAINGROUPINGPRODUCT = 4
    }

    public enum EnumUserDiscountType
    {
        DEALER = 0,
        PERSONALDISCOUNT = 1,
        INGROUP = 2
    }

    public enum EnumPriceAdjustOrderCondition
    {
        ALWAYS = 0,
        ORDERDECREASE = 1,
        HIGHERORDERONLY = 2,
        SECONDORDERONLY = 3
    }

    public enum EnumDataFormat
    {
        XML = 0,
        JSON = 1,
        CSV = 2
    }

    /// <summary>
    /// The only member is 100, so the default of 0 names no group.
    /// </summary>
    public enum EnumObjectStateGroup
    {
        USERREQUESTS = 100
    }

    public enum EnumStateRecordType
    {
        UNDEFINED = 0,
        STATECHANGE = 1,
        DELIVERYSTATECHANGE = 2,
        PAYMENTSTATECHANGE = 3,
        CONTENTCHANGE = 4,
        PAYMENTMETHODCHANGE = 5,
        PAYMENTFEECHANGE = 6,
        REFUNDSUMCHANGE = 7
    }

    /// <summary>
    /// Members 0 to 7 repeat EnumStateRecordType with the same names and values, so a numeric cast
    /// between the two keeps the name for those codes. ASSIGNATIONCHANGE at 8 and every code from
    /// 40 up exist only here.
    /// </summary>
    public enum EnumLogRecordType
    {
        UNDEFINED = 0,
        STATECHANGE = 1,
        DELIVERYSTATECHANGE = 2,
        PAYMENTSTATECHANGE = 3,
        CONTENTCHANGE = 4,
        PAYMENTMETHODCHANGE = 5,
        PAYMENTFEECHANGE = 6,
        REFUNDSUMCHANGE = 7,
        ASSIGNATIONCHANGE = 8,

        /// <summary>
        /// Later codes are grouped in tens: the 40s hold term changes and new user requests, the
        /// 50s hold warnings, and the 60s hold restore, reactions and documents. In the 40s and
        /// 50s, TOUSER and TOADMIN differ by one, but in the 60s the TOADMIN entries take 63 and 64
        /// and the TOUSER entries take 65 and 66.
        /// </summary>
        TERMCHANGE = 40,
        NEWUSERREQUEST_TOUSER = 41,
        NEWUSERREQUEST_TOADMIN = 42,
        WARNING_TOUSER = 51,
        WARNING_TOADMIN = 52,
        POSTOPONE_RESTORED = 62,

        ADDREACTION_TOADMIN = 63,
        ADDDOCUMENT_TOADMIN = 64,
        ADDREACTION_TOUSER = 65,
        ADDDOCUMENT_TOUSER = 66
    }

    public enum EnumEetCancelOrderMode
    {
        ALWAYS = 0,
        NEVER = 1,
        UNFINISHEDPAYMENT = 2
    }

    public enum EnumEetTransferReason
    {
        UNDEFINED = 0,
        ORDERSUBMIT = 1,
        PAYMENTCHANGE = 2,
        ONLINEPAYMENTFAILED = 3,
        ORDERCANCELLED = 4,
        ORDERUNEXECUTABLE = 5,
        DELIVERYCHANGED = 6,
        CONTENTCHANGED = 7,
        ORDERNOTDELIVERED = 8,
        PAYMENTNOTACCEPTED = 9,
        TRANSFERRECORDMISSING = 10,
        OTHER = 1000
    }

    /// <summary>
    /// TEST is -1, below UNDEFINED at 0, so a test for values greater than zero excludes test
    /// transfers.
    /// </summary>
    public enum EetTransferType
    {
        TEST = -1,
        UNDEFINED = 0,
        INCOMEFORORDER = 1,
        ORDERCANCEL = 2,
        CHANGE = 3
    }

    /// <summary>
    /// Pending states are small positive numbers and SUCCESS is 100. Every failure or cancellation
    /// is negative, down to CANCELLED at -200. C# allows the trailing comma after the last member.
    /// </summary>
    public enum EetTransferRecordState
    {
        UNKNOWN = 0,
        INSERTED = 1,
        WAITING = 2,

        SUCCESS = 100,
        CREATION_FAILED = -1,
        CALL_FAILED = -2,
        INVALID_RESULT = -3,
        RESULT_MISMATCH = -4,
        CALL_TIMEOUT = -10,
        REQUEST_DENIED = -100,
        CANCELLED = -200,
    }

    public enum EnumEetInsertMethod
    {
        UNKNOWN = 0,
        AUTO = 1,
        MANUAL = 2
    }

    public enum EnumCartEquality
    {
        MINPRICE = 0,
        EXISTING_ITEMS = 1,
        PRICE = 2,
        EXACT = 3
    }

    public enum EnumPropertyType
    {
        LOGICAL = 1,
        NUMERIC = 2,
        DATETIME = 3,
        STRING = 4,
        NUMERICINTERVAL = 5,
        DATETIMEINTERVAL = 6,
        VALUELIST = 7
    }

    /// <summary>
    /// ALWAYS is 0, and the other limits are the single bits 1, 2 and 4, so they can be combined
    /// with bitwise OR without clashing.
    /// </summary>
    public enum EnumPropertyWriteLimitation
    {
        ALWAYS = 0,
        BUILTINMODE = 1,
        EXCHANGETOSERVER = 2,
        ONOBJECTCREATION = 4
    }

    public enum EnumPropertyFulltextMode
    {
        FULLTEXT = 0,
        EXACTMATCH = 1,
        STARTSWITH = 2,
        CONTAINS = 3
    }

    /// <summary>
    /// Kinds come in bands with gaps: 1 to 14, 21 to 27, 31 to 50, and SECURITY at 61. Interface,
    /// part and accessory slots come in threes at 71, 81 and 91, COMMODITY is 1000, and the ten
    /// custom kinds are 1001 to 1010.
    /// </summary>
    public enum EnumPropertyKind
    {
        COLOR = 1,
        SIZE = 2,
        PERSON = 3,
        AGE = 4,
        MINAGE = 5,
        MAXAGE = 6,
        MATERIAL = 7,
        FORMAT = 8,
        TYPE = 9,
        ANGLE = 10,
        DIAMETER = 11,
        DIAGONAL = 12,
        RESOLUTION = 13,
        DENSITY = 14,
        VOLTAGE = 21,
        ELCURRENT = 22,
        POWEROUTPUT = 23,
        POWERINPUT = 24,
        ENERGYCLASS = 25,
        FREQUENCY = 26,
        CAPACITY = 27,
        LUMINOSITY = 31,
        LIGHTCOLOR = 32,
        TEMPERATURE = 33,
        MINTEMPERATURE = 34,
        MAXTEMPERATURE = 35,
        WEIGHT = 36,
        WEIGHTCAPACITY = 37,
        DEPTH = 38,
        HEIGHT = 39,
        WIDTH = 40,
        LENGTH = 41,
        ORIENTATION = 42,
        SPEED = 43,
        PRESSURE = 44,
        FORCE = 45,
        VOLUME = 46,
        CONCENTRATION = 47,
        NOISE = 48,
        REVOLUTIONS = 49,
        DIRECTION = 50,
        SECURITY = 61,
        INTERFACE1 = 71,
        INTERFACE2 = 72,
        INTERFACE3 = 73,
        PART1 = 81,
        PART2 = 82,
        PART3 = 83,
        ACCESSORIES1 = 91,
        ACCESSORIES2 = 92,
        ACCESSORIES3 = 93,
        COMMODITY = 1000,
        CUSTOM1 = 1001,
        CUSTOM2 = 1002,
        CUSTOM3 = 1003,
        CUSTOM4 = 1004,
        CUSTOM5 = 1005,
        CUSTOM6 = 1006,
        CUSTOM7 = 1007,
        CUSTOM8 = 1008,
        CUSTOM9 = 1009,
        CUSTOM10 = 1010
    }

    public enum EnumGenericGroupType
    {
        UNDEFINED = 0,
        PACKINGBOX = 1
    }

    /// <summary>
    /// UNREAD is 0, the default of an unset value. LevelLangTextDerived's CreateNew sets INSERTED
    /// directly.
    /// </summary>
    public enum EnumSaveState
    {

        UNREAD = 0,
        INSERTED = 1,
        UPDATED = 2,
        DELETED = 3,
        FORCEDELETED = 4,
        UNCHANGED = 5
    }
    public enum EnumIncentiveType
    {
        ABSOLUTE_DISCOUNT = 0,
        RELATIVE_DISCOUNT = 1,
        FREEDELIVERY = 2
    }

    public enum EnumIntervalBorderType
    {
        NOTSET = 0,
        FLOOR = 1,
        CEILING = 2
    }

    /// <summary>
    /// Levels rise from BASIC at 1 through MERCHANT at 2 to FORCED at 3, with UNKNOWN at 0 as the
    /// default.
    /// </summary>
    public enum EnumSettingLevel
    {
        UNKNOWN = 0,
        BASIC = 1,
        MERCHANT = 2,
        FORCED = 3
    }

    /// <summary>
    /// The enum is declared internal, so code outside this assembly cannot name it.
    /// </summary>
    internal enum EnumProductDependency
    {
        NONE = 0,
        PRODUCT = 1,
        PRODUCTBASE = 2,
        ISOBJECT = 3
    }
}
