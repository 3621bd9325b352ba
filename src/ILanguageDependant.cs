/*
 * Object with per-language attributes that can add a set for a new language.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface ILanguageDependant
  {
    BaseBusinessObject AddNewLanguageAttrs(Language inLanguage);
    BasicCollection LanguageAttrs { get; }
  }
}
