namespace Quaretix.InShop.BusinessLayer
{
  /**
  Rozhraní pro sekce které pracují s obrázky
  */
  internal interface ISectionWithPictures
  {
    // Vrací informace o obrázcích přítomných v sekci
    PictureInfo[] GetPictureInfos();
    // Vrací GUID obrázku načteného v sekci
    string GetPictureGuid(string Property);
    // Nastavuje GUID obrázku načteného v sekci
    void SetPictureGuid(string Property, string guid);
    // Vrací TYPE obrázku načteného v sekci
    int GetPictureType(string Property);
    // Vrací SUBLEVEL obrázku načteného v sekci
    int GetPictureSubLevel(string Property);
    // Vrací LEVEL obrázku načteného v sekci
    int GetPictureLevel(string Property);
  }
}
