namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
  /// <summary>
  /// Texts derived from product texts.
  /// </summary>
  public enum EnumProductTextDerivate
  {
    // [používá se v: _cspNonceLvl, XSLT/Filters/_cspNonceLvl]
    CSPNONCE = 1
  }
}
