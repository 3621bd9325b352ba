namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
  /// <summary>
  /// Negative values are errors; they match the values of the parcel set states.
  /// </summary>
  public enum EnumDeliveringParcelState
  {
    ERROR_PARSING_RESPONSE = -3, // Response couldn't be parsed
    ERROR_SENDING = -2,          // An error occured when the request has been sent
    ERROR_IN_DATA = -1,          // Error in data before submission was detected
    UNKNOWN = 0,
    PREPARED = 1,                // Prepared to be submmited
    REGISTERED = 2               // Registered successfully
  }
}
