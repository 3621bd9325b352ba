using System;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the shop objects that have an ISObject record: a new object has a new record (with its UniqueID),
    /// stored when the object is first saved.
    /// </summary>
    public abstract partial class ISObjectBase : BaseBusinessObject
    {
        private int _NewISObjectType = Int32.MinValue;
        private ISObject _ISObject;

        protected ISObjectBase()
        {
        }

        protected ISObjectBase(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
            _NewISObjectType = isObjectType;
            _ISObject = new ISObject(inBusinessCore, isObjectType, null);
        }

        protected ISObjectBase(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        protected ISObjectBase(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        protected ISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected ISObjectBase(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        protected ISObjectBase(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// The object of the type with the external ID; a missing one throws EdbItmNotExists when asked to,
        /// else a new object with that external ID and nest is made.
        /// </summary>
        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(inBusinessCore)
        {
            _NewISObjectType = isObjectType;
            try
            {
                ISObject isObject = new ISObject(inBusinessCore, isObjectType, inExternalID, NestID, true);
                LoadByForeignKeys(new[] { "IDISObject" }, new object[] { isObject.IDISObject });
                _ISObject = isObject;
            }
            catch (EdbItmNotExists)
            {
                if (InvokeErrorOnMissing) throw;
                _ISObject = new ISObject(inBusinessCore, isObjectType, inExternalID, NestID);
            }
        }

        protected virtual ISObjectBaseAttributes ISObjectAttributes
        {
            get { return (ISObjectBaseAttributes)Attributes; }
        }

        public int IDISObject
        {
            get { CheckAttributes(); return ISObjectAttributes.IDISObject; }
        }

        public ISObject ISObject
        {
            get
            {
                // a new object has only the record that EnsureISObject prepared, if any
                if (IDISObject == Int32.MinValue) return _ISObject;
                return (ISObject)(_ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject));
            }
        }

        public virtual string UniqueID
        {
            get { return ISObject != null ? ISObject.UniqueID : null; }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            ISObject deleted = BeforeSave();
            base.SaveAttrs(CheckVersion);
            AfterSave(deleted);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            ISObject deleted = BeforeSave();
            await base.SaveAttrsAsync(CheckVersion);
            AfterSave(deleted);
        }

        /// <summary>
        /// Gives a new object its ISObject record; returns the record of an object that is being deleted.
        /// </summary>
        private ISObject BeforeSave()
        {
            if (_SaveState == EnumSaveState.INSERTED && ISObjectAttributes.IDISObject == Int32.MinValue)
            {
                ISObject isObject = _ISObject ?? new ISObject(_BusinessCore, _NewISObjectType, null);
                isObject.Save();
                ISObjectAttributes.IDISObject = isObject.IDISObject;
                _ISObject = isObject;
            }
            else if (_ISObject != null)
                _ISObject.Save();
            return IsSignedAsDeleted ? ISObject : null;
        }

        private void AfterSave(ISObject deleted)
        {
            if (deleted != null && _IsDeleted)
            {
                deleted.IsDeleted = true;
                deleted.Save();
            }
        }
    }
}
