/*
 * Kinds of object that hold personal data, such as orders, accounts and newsletter registrations.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumPersonalDataHolderType
  {
    UNKNOWN = 0,

    ORDER,
    ACCOUNT,
    NEWSLETTERREGISTRATION,
    DISCUSSIONMEMBER,
    DELIVERINGPARCEL,
    USERREQUEST,
    USERREQUESTREACTION
  }
}
