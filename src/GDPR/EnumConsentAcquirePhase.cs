/*
 * Consent acquisition phases; positive values advance toward ACQUIRED at 100, and negatives mark
 * revocation or cancellation.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumConsentAcquirePhase
  {
    UNKNOWN = 0,
    NOT_INSERTED = 1,
    INSERTED_UNVERIFIED = 2,
    PREPARED_FOR_SEND_VERIFICATION = 3,
    WAITING_FOR_VERIFICATION = 4,
    WAITING_EXPIRED = 5,
    REVOKED = -1,
    CANCELLED = -2,
    ACQUIRED = 100
  }
}
