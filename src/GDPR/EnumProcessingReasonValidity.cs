/*
 * Outcomes of checking a processing reason; OK_VALID at one is the sole success, so the default
 * zero means failure.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumProcessingReasonValidity
  {
    // OK
    OK_VALID = 1,

    // FAIL
    UNKNOWN = 0,
    UNASSIGNED = 2,
    NOT_VALID = 3,
    EXPIRED = 4,

    CONSENT_MISSING = 5,
    CONSENT_NOTGIVEN = 6,
    CONSENT_NOTVERIFIED = 7,

    /// <summary>
    /// Parent-reason failures mirror the reason's own failures, plus a disallowed chain.
    /// </summary>
    PARENTREASON_DISALLOWED_CHAIN = 8,
    PARENTREASON_NOT_VALID = 9,
    PARENTREASON_EXPIRED = 10,

    PARENTREASON_CONSENT_MISSING = 11,
    PARENTREASON_CONSENT_NOTGIVEN = 12,
    PARENTREASON_CONSENT_NOTVERIFIED = 13
  }
}
