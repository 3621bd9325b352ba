using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

// The members of Document, DocumentCollection and DocumentHolder that the user requests read, until
// Document.cs joins the build (settings/documents issue); the full classes there replace these.
namespace Quaretix.InShop.BusinessLayer
{
    public class DocumentCollection : BasicCollection
    {
        public DocumentCollection(BusinessCore core, string name)
            : base(core, name)
        {
        }

        internal DocumentCollection(BusinessCore inpBusinessCore, string inpName, DocumentHolder owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }

        public DocumentCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public Document this[int index]
        {
            get { return (Document)GetObject(index); }
        }
    }

    public class Document : BaseBusinessObject
    {
        private class DocumentAttributes : BaseAttributes
        {
            public int IDDocument = int.MinValue;
            public int IDDocumentHolder = int.MinValue;
            public short Usage = 0;
            public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;

            public override int GetPrimaryKey()
            {
                return this.IDDocument;
            }

            public override void SetPrimaryKey(int Value)
            {
                this.IDDocument = Value;
            }
        }

        private DocumentAttributes _Attributes = new DocumentAttributes();

        public Document(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        public int IDDocument
        {
            get { return this._Attributes.IDDocument; }
        }

        public short Usage
        {
            get { this.CheckAttributes(); return this._Attributes.Usage; }
        }

        public DateTime InsertedOn
        {
            get { this.CheckAttributes(); return this._Attributes.InsertedOn; }
        }

        public BaseBusinessObject Owner { get; set; }
    }

    public class DocumentHolder : BaseBusinessObject
    {
        private class DocumentHolderAttributes : BaseAttributes
        {
            public int IDDocumentHolder = int.MinValue;

            public override int GetPrimaryKey()
            {
                return this.IDDocumentHolder;
            }

            public override void SetPrimaryKey(int Value)
            {
                this.IDDocumentHolder = Value;
            }
        }

        private DocumentHolderAttributes _Attributes = new DocumentHolderAttributes();
        private DocumentCollection _Documents;

        public DocumentHolder(BusinessCore inBusinessCore, int inIDDocumentHolder)
            : base(inBusinessCore, inIDDocumentHolder)
        {
        }

        public DocumentHolder(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        public int IDDocumentHolder
        {
            get { return this._Attributes.IDDocumentHolder; }
        }

        public BaseBusinessObject Owner { get; set; }

        public DocumentCollection Documents
        {
            get
            {
                if (this._Documents == null)
                {
                    this._Documents = new DocumentCollection(this._BusinessCore, "DocumentsForDocumentHolder", this);
                    for (int i = 0; i < _Documents.Count; i++)
                        _Documents[i].Owner = Owner;
                }
                return this._Documents;
            }
        }
    }
}
