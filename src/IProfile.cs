using System;

namespace Quaretix.InShop.BusinessLayer
{
  public interface IProfile
  {
    // Identifikátor použitý v URL kódech, které se vkládají do generovaného kódu
    int IDProfile { get; }
    // Jazyk, který? -> se vloží do template, pokud není stát na jazyk vázán
    Language DefaultLanguage { get;}

    /// <summary>
    /// Tells whether the profile allows the language with the given ID.
    /// </summary>
    bool IsLanguageEnabled (int IDLanguage);
    // vraci nejzmenenejsi objekt z celeho profilu, pro ucely caste kontroly. Nutno na miste zkontrolovat, co se hleda
    DateTime LastModification {get;}
  }
}
