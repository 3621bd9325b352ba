namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
  /// <summary>
  /// Level text fields; values are stored as integers, so never renumber them.
  /// </summary>
  public enum EnumLevelTextField
  {
    ALLFIELDS = 0,
    NAME = 1,
    ENHANCEDNAME = 2,
    KEYWORDS = 3,
    DESCRIPTION = 4,
    ENHANCEDDESCRIPTION = 5,
    TITLE = 6,
    PAGEDESCRIPTION = 7,
    TEXT1 = 8,
    TEXT2 = 9,
    TEXT3 = 10,
    TEXT4 = 11,
    TEXT5 = 12,

    /* HOLE: Přetypováváme na INT pro sražení s production DB */

    FRIENDLYNAME = 18,
    AUTOFRIENDLYNAME = 19,
    OLDURL = 20
  }
}
