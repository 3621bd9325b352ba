using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The states, change log and documents of a shop object, kept by the holders of its ISObject record.
    /// </summary>
    public abstract partial class ISObjectBase
    {
        /// <summary>
        /// The documents of the object; null while it has no document holder.
        /// </summary>
        public DocumentCollection Documents
        {
            get
            {
                DocumentHolder holder = ISObject != null ? ISObject.DocumentHolder : null;
                if (holder == null) return null;
                holder.Owner = this;
                return holder.Documents;
            }
        }

        /// <summary>
        /// Gives the object a change log when it has none; the log is stored with the object.
        /// </summary>
        public void EnsureLogHolder()
        {
            EnsureISObject();
            if (ISObject.LogHolder == null)
                ISObject.LogHolder = new LogHolder(_BusinessCore);
        }

        /// <summary>
        /// The stored state of the key as T (the types StateHolder reads), or defValue when it has none.
        /// </summary>
        public T GetState<T>(EnumObjectStateGroup group, string keyCode, T defValue)
        {
            StateHolder holder = ISObject != null ? ISObject.StateHolder : null;
            if (holder == null) return defValue;
            MethodInfo read = typeof(StateHolder).GetMethod("GetState", new[] { typeof(EnumObjectStateGroup), typeof(string), typeof(T) });
            return (T)read.Invoke(holder, new object[] { group, keyCode, defValue });
        }

        /// <summary>
        /// A flag of the object; false when it was never set.
        /// </summary>
        public bool GetState(EnumObjectStateGroup group, string keyCode)
        {
            return GetState<bool>(group, keyCode, false);
        }

        /// <summary>
        /// Sets the state of the key (stored by SaveStates or with the object); the types are those StateHolder writes.
        /// </summary>
        public void SetState<T>(EnumObjectStateGroup group, string keyCode, T value)
        {
            EnsureISObject();
            if (ISObject.StateHolder == null)
                ISObject.StateHolder = new StateHolder(_BusinessCore);
            MethodInfo write = typeof(StateHolder).GetMethod("SetState", new[] { typeof(EnumObjectStateGroup), typeof(string), typeof(T) });
            write.Invoke(ISObject.StateHolder, new object[] { group, keyCode, value });
        }

        /// <summary>
        /// Stores the states set since the last save.
        /// </summary>
        public void SaveStates()
        {
            if (ISObject != null)
                ISObject.Save();
        }

        /// <summary>
        /// A new object gets its record in memory, stored when the object is first saved.
        /// </summary>
        private void EnsureISObject()
        {
            if (ISObject == null && IDISObject == Int32.MinValue)
                _ISObject = new ISObject(_BusinessCore, _NewISObjectType, null);
        }

        /// <summary>
        /// Takes over attributes read elsewhere; the classes take the block of their own type.
        /// </summary>
        protected virtual void SetObjectAttributes(ObjectAttributes objAttrs)
        {
        }
    }
}
