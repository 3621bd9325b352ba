namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
  /// <summary>
  /// Negative values are errors and CANCELLED is 100; keep these values in step with
  /// EnumDeliveringParcelState.
  /// </summary>
  public enum EnumDeliveringParcelSetState
  {
    ERROR_PARSING_RESPONSE = -3, // Response couldn't be parsed
    ERROR_SENDING = -2,          // An error occured when the request has been sent
    ERROR_IN_DATA = -1,          // Error in data before submission was detected
    UNKNOWN = 0,
    PREPARED = 1,                // Prepared to be submmited
    ORDERED = 2,                 // Submitted successfully
    CANCELLED = 100              // Cancelled by DeliveringParcelSet provider
  }
}
