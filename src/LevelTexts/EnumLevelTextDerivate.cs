namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
  /// <summary>
  /// Texts derived from level texts.
  /// </summary>
  public enum EnumLevelTextDerivate
  {
    // [používá se v: _cspNonceLvlAction, XSLT/Filters/_cspNonceLvlAction]
    CSPNONCE = 1
  }
}
