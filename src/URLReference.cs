/*
 * Represents the file attachments of a shop object. Its nested attributes record holds the owner
 * key IDISObject, a usage code, a guid, an icon guid, a file list and a language-independence
 * flag. A lazily created collection holds the per-language file lists. The scalar getters other
 * than IDURLReference call CheckAttributes first, and the setters go through SetAttrribute.
 * SaveAttrs first takes the key of a cached ISObject when that object has one, then saves the base
 * record, then the language rows. CloneItem copies everything except Guid and merges each
 * language's files into the target's entry for that language.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A reference to files (attachments) of a shop object: its guid, its files and its icon.
    /// </summary>
    public class URLReference : BaseBusinessObject
    {
        class URLReferenceAttributes : BaseAttributes
        {
            public int IDURLReference = INT_NULL_KEY;
            public int IDISObject = INT_NULL_KEY;
            /// <summary>
            /// Usage starts at 0 and LangInDependent at true, so a new reference counts as
            /// language-independent until it is set otherwise.
            /// </summary>
            public short Usage = 0;
            public string Guid = String.Empty;
            public string IconGuid = String.Empty;
            public string FileList = String.Empty;
            public bool LangInDependent = true;

            public override int GetPrimaryKey()
            {
                return IDURLReference;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDURLReference = Value;
            }
        }

        URLReferenceAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new URLReferenceAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public URLReference(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public URLReference(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public URLReference(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDURLReference
        {
            get { return _Attributes.IDURLReference; }
        }

        public int IDISObject
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDISObject;
            }
        }

        public short Usage
        {
            get
            {
                CheckAttributes();
                return _Attributes.Usage;
            }
            set { _Attributes.Usage = SetAttrribute(ref _Attributes.Usage, value); }
        }

        public string Guid
        {
            get
            {
                CheckAttributes();
                return _Attributes.Guid;
            }
            set { _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value); }
        }

        public string IconGuid
        {
            get
            {
                CheckAttributes();
                return _Attributes.IconGuid;
            }
            set { _Attributes.IconGuid = SetAttrribute(ref _Attributes.IconGuid, value); }
        }

        public string FileList
        {
            get
            {
                CheckAttributes();
                return _Attributes.FileList;
            }
            set { _Attributes.FileList = SetAttrribute(ref _Attributes.FileList, value); }
        }

        public bool LangInDependent
        {
            get
            {
                CheckAttributes();
                return _Attributes.LangInDependent;
            }
            set { _Attributes.LangInDependent = SetAttrribute(ref _Attributes.LangInDependent, value); }
        }

        private ISObject _ISObject;
        private URLReferenceLangAttrsCollection _URLReferenceLangAttrs;

        public ISObject ISObject
        {
            // Caches the object that GetPropertyValue returns for the key IDISObject, and passes
            // that cache back in on the next read.
            get { return _ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject); }
            set
            {
                _ISObject = value;
                // The object is kept in _ISObject, so SaveAttrs can take its key later if it has
                // none yet. Setting null stores Int32.MinValue as the key. This setter uses the
                // SetAttrribute overload that also takes the column name.
                _Attributes.IDISObject = SetAttrribute(ref _Attributes.IDISObject, value == null ? Int32.MinValue : value.IDISObject, "IDISObject");
            }
        }

        public URLReferenceLangAttrsCollection URLReferenceLangAttrs
        {
            get
            {
                // The collection is created on first read, with this reference as its owner. Until
                // then SaveAttrs skips it, and RegisterInnerObjects passes the field as it stands.
                if (_URLReferenceLangAttrs == null) _URLReferenceLangAttrs = new URLReferenceLangAttrsCollection(_BusinessCore, "URLReferenceLangAttrs", this);
                return _URLReferenceLangAttrs;
            }
        }

        /// <summary>
        /// The guid stays the target's own; the files of each language are copied into the target's entry for
        /// that language.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            // Extends the omitted fields with "Guid". For example, {"Usage"} becomes {"Usage",
            // "Guid"}, and a null list becomes {"Guid"}.
            string[] omit = new string[(omitFields == null ? 0 : omitFields.Length) + 1];
            if (omitFields != null) omitFields.CopyTo(omit, 0);
            omit[omit.Length - 1] = "Guid";
            // Only this base call gets the list that includes Guid. The language rows below get
            // the caller's omitFields.
            base.CloneItem(target, omit);
            // target must be a URLReference, or this cast throws InvalidCastException.
            URLReference targetRef = (URLReference)target;
            // Reading URLReferenceLangAttrs on both objects creates either collection if it does
            // not exist yet. Target entries for languages the source lacks are left as they are.
            for (int i = 0; i < URLReferenceLangAttrs.Count; i++)
            {
                URLReferenceLangAttrs source = URLReferenceLangAttrs[i];
                // Rows are matched by language key, so a target row for the same language is
                // reused instead of duplicated. For example, source rows for languages 1 and 2 and
                // a target holding only 2 add one new row, for 1.
                URLReferenceLangAttrs targetAttrs = targetRef.URLReferenceLangAttrs.FindByLanguage(source.IDLanguage);
                if (targetAttrs == null)
                {
                    // The new row takes the source's Language object, and the internal constructor
                    // reads IDLanguage from it.
                    targetAttrs = new URLReferenceLangAttrs(_BusinessCore, source.Language);
                    targetRef.URLReferenceLangAttrs.Add(targetAttrs);
                }
                source.CloneItem(targetAttrs, omitFields);
            }
            return target;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Registers the language collection after the base registrations.
            RegisterInnerCollection(_URLReferenceLangAttrs);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // an ISObject set before its owner was saved gives its key now
            if (_ISObject != null && _ISObject.IDISObject != Int32.MinValue) _Attributes.IDISObject = _ISObject.IDISObject;
            // The key is copied before this call so it is already in the record when the base save
            // runs. The language rows are saved only after the reference itself.
            base.SaveAttrs(CheckVersion);
            // A collection that was never read, and so never created, is not saved. SaveCollection
            // gets the same CheckVersion flag as the base save.
            if (_URLReferenceLangAttrs != null) _URLReferenceLangAttrs.SaveCollection(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            // an ISObject set before its owner was saved gives its key now
            if (_ISObject != null && _ISObject.IDISObject != Int32.MinValue) _Attributes.IDISObject = _ISObject.IDISObject;
            await base.SaveAttrsAsync(CheckVersion);
            // Keeps the order of SaveAttrs, and awaits each step so the language rows are saved
            // only after the base save has finished.
            if (_URLReferenceLangAttrs != null) await _URLReferenceLangAttrs.SaveCollectionAsync(CheckVersion);
        }
    }
}
