using System;
using System.IO;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Copying the stored files of a product (pictures, attachments, icons) when it is cloned. The files lie in
    /// BusinessCore.FilesPath: pictures\{id}, files\{first char of guid}\{guid}\{file} (language files under
    /// langattrs\{language code}), icons\{key}\{icon guid}.
    /// </summary>
    public partial class Product
    {
        private string _clonePicturesPath;
        private string _cloneFilesPath;
        private string _cloneIconsPath;
        private string _lastCloneFileGuid;

        private string PrepareCloneFolder(string name)
        {
            if (string.IsNullOrEmpty(_BusinessCore.FilesPath))
                return null;
            string res = Path.Combine(_BusinessCore.FilesPath, name);
            Directory.CreateDirectory(res);
            return res;
        }

        private void CreateCloneProcedureForSingleImage()
        {
            _clonePicturesPath = PrepareCloneFolder("pictures");
        }

        private void CreateCloneProcedureForOtherFiles()
        {
            _cloneFilesPath = PrepareCloneFolder("files");
        }

        private void CreateCloneProcedureForIcon()
        {
            _cloneIconsPath = PrepareCloneFolder("icons");
        }

        /// <summary>
        /// A file kept under the same guid is its own copy and is left as it is.
        /// </summary>
        private static void CopyIfExists(string source, string target)
        {
            if (!File.Exists(source) || source == target) return;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
        }

        private string GetFileFolder(string guid)
        {
            return Path.Combine(_cloneFilesPath, guid.Substring(0, 1), guid);
        }

        /// <summary>
        /// A copy of the picture under a new id; the new id.
        /// </summary>
        private string CloneSimplePicture(string idPicture)
        {
            string res = Guid.NewGuid().ToString();
            if (_clonePicturesPath != null)
                CopyIfExists(Path.Combine(_clonePicturesPath, idPicture), Path.Combine(_clonePicturesPath, res));
            return res;
        }

        /// <summary>
        /// Copies the icon to the new icon guid, into the folder of the key.
        /// </summary>
        private void CloneIcon(string iconGuid, string newIconGuid, int key)
        {
            if (_cloneIconsPath == null) return;
            string[] found = Directory.GetFiles(_cloneIconsPath, iconGuid, SearchOption.AllDirectories);
            if (found.Length > 0)
                CopyIfExists(found[0], Path.Combine(_cloneIconsPath, key.ToString(), newIconGuid));
        }

        /// <summary>
        /// Copies a file of the source reference to the target reference; an empty target guid is the target of
        /// the file before.
        /// </summary>
        private void CloneOtherFile(string guid, string filename, string sourceGuid)
        {
            if (!string.IsNullOrEmpty(guid)) _lastCloneFileGuid = guid;
            if (_cloneFilesPath == null || string.IsNullOrEmpty(_lastCloneFileGuid) || string.IsNullOrEmpty(sourceGuid)) return;
            CopyIfExists(Path.Combine(GetFileFolder(sourceGuid), filename), Path.Combine(GetFileFolder(_lastCloneFileGuid), filename));
        }

        /// <summary>
        /// Copies the files of a language whose name (with or without extension) is the ident.
        /// </summary>
        private void CloneOtherLangFile(string guid, string ident, Language language, string sourceGuid)
        {
            if (_cloneFilesPath == null || string.IsNullOrEmpty(guid) || string.IsNullOrEmpty(sourceGuid)) return;
            string sourceFolder = Path.Combine(GetFileFolder(sourceGuid), "langattrs", language.Code);
            if (!Directory.Exists(sourceFolder)) return;
            foreach (string file in Directory.GetFiles(sourceFolder))
                if (Path.GetFileName(file) == ident || Path.GetFileNameWithoutExtension(file) == ident)
                    CopyIfExists(file, Path.Combine(GetFileFolder(guid), "langattrs", language.Code, Path.GetFileName(file)));
        }

        /// <summary>
        /// The async form of cloneProductFiles.
        /// </summary>
        private async Task cloneProductFilesAsync(Product targetProduct, URLReferenceCollection sourceProductFiles, URLReferenceCollection targetProductFiles, bool identFromFilenameWithExt, bool newGuid)
        {
            int count = await sourceProductFiles.GetCountAsync();
            for (int urlIdx = 0; urlIdx < count; urlIdx++)
            {
                URLReference source = (URLReference)await sourceProductFiles.GetObjectAsync(urlIdx);
                URLReference targetUrlRef = targetProductFiles.FindByGuid(source.Guid);
                bool urlAlreadyExists = targetUrlRef != null;
                if (!urlAlreadyExists)
                {
                    targetUrlRef = new URLReference(_BusinessCore);
                    targetUrlRef.Guid = newGuid ? Guid.NewGuid().ToString() : source.Guid;
                    targetUrlRef.ISObject = targetProduct.ISObject;
                }
                await source.CloneItemAsync(targetUrlRef, null);
                if (!urlAlreadyExists)
                    targetProductFiles.Add(targetUrlRef);

                if (!string.IsNullOrEmpty(source.IconGuid))
                {
                    targetUrlRef.IconGuid = Guid.NewGuid().ToString();
                    CloneIcon(source.IconGuid, targetUrlRef.IconGuid, Misc.General.StringUtils.GetHashCodeInvariant(targetUrlRef.Guid));
                }

                string[] separator = { ";" };
                if (!string.IsNullOrEmpty(targetUrlRef.FileList))
                {
                    string[] filenames = targetUrlRef.FileList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    for (int fileIdx = 0; fileIdx < filenames.Length; fileIdx++)
                        CloneOtherFile(fileIdx == 0 ? targetUrlRef.Guid : string.Empty, filenames[fileIdx], source.Guid);
                }

                if (!targetUrlRef.LangInDependent)
                {
                    int langCount = await targetUrlRef.URLReferenceLangAttrs.GetCountAsync();
                    for (int attrsIdx = 0; attrsIdx < langCount; attrsIdx++)
                    {
                        URLReferenceLangAttrs attrs = (URLReferenceLangAttrs)await targetUrlRef.URLReferenceLangAttrs.GetObjectAsync(attrsIdx);
                        if (string.IsNullOrEmpty(attrs.FileList)) continue;
                        foreach (string filename in attrs.FileList.Split(separator, StringSplitOptions.RemoveEmptyEntries))
                            CloneOtherLangFile(targetUrlRef.Guid, identFromFilenameWithExt ? filename : Path.GetFileNameWithoutExtension(filename), attrs.Language, source.Guid);
                    }
                }
            }
        }
    }
}
