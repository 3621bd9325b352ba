using System;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// The stored fields of one business object; the public fields are filled from and written to the mapped columns.
    /// </summary>
    public abstract class BaseAttributes
    {
        public const int INT_NULL_KEY = Int32.MinValue;

        public virtual int GetPrimaryKey()
        {
            return IsLongPrimaryKey ? (int)GetLongPrimaryKey() : INT_NULL_KEY;
        }

        public virtual void SetPrimaryKey(int Value)
        {
        }

        public virtual long GetLongPrimaryKey()
        {
            return GetPrimaryKey();
        }

        public virtual void SetPrimaryKey(long Value)
        {
            SetPrimaryKey((int)Value);
        }

        public virtual bool IsLongPrimaryKey
        {
            get { return false; }
        }
    }
}
