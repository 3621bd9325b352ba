/*
 * Events at which personal data is entered, mostly paired by end customer versus firm; UNKNOWN is
 * zero.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum DataInputEventEnum
  {
    UNKNOWN = 0,

    REGISTRATION_ENDCUSTOMER,
    REGISTRATION_FIRM,

    ORDER_UNREGISTERED,
    ORDER_REGISTERED,

    AUTOREGISTRATION_ENDCUSTOMER,
    AUTOREGISTRATION_FIRM,

    EDIT_ENDCUSTOMER,
    EDIT_FIRM,

    NEWSTAKING_REGISTRATION,
    NEWSTAKING_UNREGISTRATION,

    USERLOGIN,
  }
}
