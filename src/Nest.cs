/*
 * Business object for a nest. It is loaded by primary key, taken from a query row under a property
 * name, or found by its Code through LoadByForeignKeys. Its fields live in the private
 * NestAttributes, whose key is IDNest.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A place the shop runs in, by its code (the server is "SERVER").
    /// </summary>
    public class Nest : BaseBusinessObject
    {
        class NestAttributes : BaseAttributes
        {
            public int IDNest = INT_NULL_KEY;
            public string Code = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDNest;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDNest = Value;
            }
        }

        NestAttributes _Attributes;

        /// <summary>
        /// Creates the attributes only once, so a second call keeps values already loaded.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new NestAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Nest(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Nest(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal Nest(BusinessCore inBusinessCore, string code)
            : base(inBusinessCore)
        {
            // Looks the nest up by the Code column instead of by key, with the code as the one
            // matching value.
            LoadByForeignKeys(new[] { "Code" }, new object[] { code });
        }

        public int IDNest
        {
            // Unlike Code, reads the field without calling CheckAttributes first.
            get { return _Attributes.IDNest; }
        }

        public string Code
        {
            get
            {
                CheckAttributes();
                return _Attributes.Code;
            }
        }
    }
}
