using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// Převede kolekci filtrů na běžný sestavitelný friendly URL řetězec a obráceně (pomocí metod z BusinessCore)
  /// </summary>
  public interface IFriendlyFilterTranslator
  {
    /// <summary>
    /// Výrobce, nastavené pouze z URL (s ID)
    /// </summary>
    List<int> ManufacturerIDs { get; set;}

    /// <summary>
    /// Vytvoří URL pro danou úroveň
    /// </summary>
    /// <returns>URL, nebo null pokud nemá URL část</returns>
    string CreateFriendlyUrl(int idLevel);

    /// <summary>
    /// Nastaví parametrické filtry
    /// </summary>
    void SetParamFilters(List<ParamValueFilter> filters);

    /// <summary>
    /// Nastaví flag filtry
    /// </summary>
    void SetFlagFilters(EnumFlagFilter[] flagFilters);
  }
}
