using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
  /// <summary>
  /// Object that owns personal data and its consents.
  /// </summary>
  public interface IPersonalDataOwner
  {
    PersonalDataHolder PersonalDataHolder { get; set; }

    string GetEmail();

    /// <summary>
    /// The flags add waiting and revoked consents to the check.
    /// </summary>
    bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked);
    bool HasMissingConsents();

    /// <summary>
    /// Confirms the consents for the given reason codes with a code, and records the caller's IP.
    /// </summary>
    bool ConfirmConsentRequest(string code, string[] processingReasonCodes, string fromIP);
    void MarkAsSentConsentRequests(DateTime preparingStart);
    /// <summary>
    /// Returns the generated request.
    /// </summary>
    string GenerateNewConsentRequest(string email, string[] reasonCodes, UserConsentText userConsentText);

    string UniqueID { get; }

    // GDPR: Vytvoří main personal data. Aux musí být vytvořen předtím, pokud obsahuje data.
    // Pokud je nějaký personal data chráněný proti vytvoření (nutno definovat v Metadata / DataProvider) - Tuto metodu volat z BusinessLayer, protože DataProvider bude mít tuto metodu otevřenou, jen metadata to nepovolí.
    void CreateMainPersonalDataHolder();

    /// <summary>
    /// Anonymizes the main data, the auxiliary data or both.
    /// </summary>
    bool Anonymize(EnumMainAuxData eAnonymizeDataType);

    // nastavi danen assigned reason jako existujici (finished). Neimplementovat pro assigned reasony, ktere nemaji pozadavek na právní titul
    void FinishedProcessingReason(AssignedProcessingReason assignedReason);
  }
}
