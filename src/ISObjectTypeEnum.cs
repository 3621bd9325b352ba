/*
 * Numeric type codes for business objects, grouped in ranges: core shop objects from 1 with
 * CONFIGPARAM at 113, then invoicing at 200, communication at 300, user requests at 400, profile
 * and template objects from 5000, articles, parcel services, GDPR and order gift ranges.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public enum ISObjectTypeEnum
  {
    NotDefined = 0,
    ACCOUNT = 1,
    ACCOUNTGROUP,
    ROLE,
    PRODUCT,
    SUBJECT,
    FUNCTION,
    FIRM,
    ADDRESS,
    COUNTRY,
    PRICELIST,
    LANGUAGE,
    LEVEL,
    MANUFACTURER,
    CURRENCY,
    PAYMENTMETHOD,
    GLOBALSETTSECTION,
    DELIVERYMETHOD,
    PROPERTY,
    COMPONENTGROUP,
    SUPPLIER,
    VATRATE,
    DISCOUNT, // Slevy bez future-karty
    ORDER,
    ORDEREDPRODUCT,
    DECIDEDPROPERTY,
    ORDERPAYMENTMETHOD,
    ORDERDELIVERYMETHOD,
    COMPONENTOFORDEREDPRODUCT,
    PROPERTYGROUP,
    PROPERTYTEXTVALUE,
    STOREROOM,
    PACKINGBOX,
    GENERICGROUP,
    CONFIGPARAM = 113, // posledni pouzite ISObjectType

    INVOICE = 200,  // 200 je cislo objektoveho krabu pro invoicing

    COMMSERVICE = 300, // Communication module START

    USERREQUEST = 400,
    USERREQUESTREACTION = 401,

    PROFILE = 5000,
    /// <summary>
    /// SKIN is 5001 and TEMPLATEUSAGECONDITION is 5006.
    /// </summary>
    SKIN,
    /// <summary>
    /// Explicit values below are out of order, so a new member without a value takes the previous
    /// one plus one and can collide.
    /// </summary>
    SKINGROUP,
    SKINUSAGECONDITION,
    TEMPLATE,
    TEMPLATEGROUP,
    TEMPLATEUSAGECONDITION,
    SCHEMA = 5017,
    USERTEXT = 5020,
    TEXTGROUP = 5008,
    TEMPLATESET = 5015,
    IMAGESET = 5018,
    /// <summary>
    /// IMAGE follows IMAGESET, so its value is 5019.
    /// </summary>
    IMAGE,
    FILTER = 5012,
    /// <summary>
    /// SELECTCONDITIONNODE and SELECTCONDITION get 5013 and 5014, just below TEMPLATESET at 5015.
    /// </summary>
    SELECTCONDITIONNODE,
    SELECTCONDITION,
    FILTERGROUP = 5022,
    /// <summary>
    /// ORDERCONDITION and PROFILEFILTER continue from FILTERGROUP as 5023 and 5024.
    /// </summary>
    ORDERCONDITION,
    PROFILEFILTER,
    TAGGROUPS = 5021,

    ARTICLE = 8001,
    EETPROVIDER = 10001,

    PARCELSERVICE = 11001,
    /// <summary>
    /// DELIVERINGPARCEL is 11002 and DELIVERINGPARCELSET is 11003.
    /// </summary>
    DELIVERINGPARCEL,
    DELIVERINGPARCELSET,

    GDPR_LEGALTITLE = 12001,
    GDPR_PROCESSINGREASONKIND = 12002,
    GDPR_PROCESSINGREASON = 12003,

    ORDERGIFTRANGE = 13001,
  }
}
