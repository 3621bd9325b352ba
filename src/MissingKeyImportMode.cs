namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// What an import does with a record whose key is not found.
  /// </summary>
  public enum MissingKeyImportMode
  {
    ERROR,   // Závažná chyba
    REPORT,  // Neimportuj a zaloguj
    IGNORE,  // Ignoruj bez zalogování
    CREATENEW, // Přidávej nové záznamy
  }
}
