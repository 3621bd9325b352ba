namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// File-name and download settings used when product files are stored.
  /// </summary>
  public interface IFilenameComparer 
  {
    bool DownloadProductFiles {get;}
    string DownloadProductFilesDomains {get;}
    string DownloadProductFilesExts {get;}
    string GetMapPicturePath (string path);

    string GetMapPicturePath();
    /// <summary>
    /// Builds a file name from an object identifier and a source URL.
    /// </summary>
    string CreateFilename(string ObjectIdent, string Url);
    // Returns true if found, GetParam("filename") contains filename without extension
    // Extension contains Extension separated by ;, when no file is found returns
    // formated new filename for later upload
    bool CheckFile(string Filename, string Extension, string FileFullPath, out string ExistingFilename);
    // Metoda, která umí rozhodnout, zda hodnotu lze změnit       
    // Vrací nově nastavenou hodnotu v daném objektu       
    // Pokud nemůže změnit, tak vyhazuje exception       
    object ChangePropertyValue(object obj, string propName, object newValue);
  }
}
