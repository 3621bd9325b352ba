namespace Quaretix.InShop.BusinessLayer.Communication
{
  /// <summary>
  /// Type of object that holds a communication.
  /// </summary>
  public enum EnumCommHolderType
  {
    UNKNOWN = 0,
    ISOBJECT
  }

  /// <summary>
  /// Negative states are failures, 0 is unknown, and 100 is success.
  /// </summary>
  public enum EnumRequestState
  {
    FAILED_CALL = -100,
    FAILED_PREPARING = -10,
    TIMEOUT = -2,
    CANCELLED = -1,
    UNKNOWN = 0,
    INSERTED = 1,       // jako pouzivatel jsem zazadal o poslani pozadavku
    PREPARING = 2,      // v vypocetnich uvahach resim jestli je to spravny pozadavek a pripravuji si jeho smerovani
    PREPARED = 3,
    INPROGRESS = 10,
    WAITING = 11,       // pozadavek byl odeslan a ceka se na odpoved s volanim:
    SUCCESS = 100
  }

  public enum EnumRequestMethod
  {
    HTTPGET = 1,
    HTTPPOST = 2,
    SENDMAILSIMPLE = 100,
  }

  /// <summary>
  /// Phase of a communication request log entry.
  /// </summary>
  public enum EnumCommRequestLog
  {
    UNKNOWN = 0,
    SENDING = 1,
    FINISHED = 2
  }
}
