/*
 * Phases from ASSIGNED at zero through finishing by rule, expiry, consent waiting, revocation or
 * parent reason end.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumProcessingPhase
  {
    ASSIGNED = 0,
    FINISHING_BY_RULE,
    FINISHING2_BY_RULE,
    EXPIRED,

    WAITING_FOR_CONSENT,
    EXPIRED_WAITING_FOR_CONSENT,
    FINISHED_BY_CONSENT_REVOCATION,

    FINISHED_BY_PARENT_REASON_END
  }
}
