using System;
using System.Data.Linq;
using System.IO;
using System.Security.Cryptography;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    #region collection
    /// <summary>
	/// Kolekce objektu Document, urcena k pouziti primo v BusinessVrstve 
	/// </summary>	
	public class DocumentCollection : BasicCollection
	{					
		/// <summary>
		/// Vytvori instanci kolekce
		/// </summary>
		/// <param name="core">Reference na BusinessCore</param>
        /// <param name="name">Jmeno kolekce; zadava se na prvni urovni, pak je prebirano</param>
        public DocumentCollection(BusinessCore core, string name)
			: base(core, name)
		{
		}

	/// <summary>
		/// Vytvori instanci kolekce jakou je soucasti parent objektu
		/// </summary>		
		/// <param name="inpBusinessCore">Reference na busniess core</param>
		/// <param name="inpName" type="string">
		///     <para>Jmeno kolekce do ktere se bude pridavat</para>
		/// </param>
		/// <param name="owner">Reference na owner</param>
		internal DocumentCollection(BusinessCore inpBusinessCore, string inpName, DocumentHolder owner)
			: base(inpBusinessCore, inpName, owner)
		{ 
		}

		/// <summary>
		/// Vytvori instanci typove specifické kolekce jejíž správc je zadaný collection
		/// </summary>
		/// <param name="inParentCollection">Reference na parent kolekci</param>
		public DocumentCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}

		/// <summary>
		/// Vraci Document na pozici index
		/// </summary>
		public Document this[int index]
		{
			get
			{
				return (Document)GetObject(index);
			}
		}

        /// <summary>
        /// Vyhleda Document podle jeho kodu (case insensitive)
        /// </summary>
        /// <param name="code">Kód Documentu</param>
        /// <returns>Vraci Document, pokud je nalezen, jinak null</returns>
        public Document FindByCode(string code)
        {
            // Codes compare ignoring case under the current culture. The first match wins.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Code.Equals(code, StringComparison.CurrentCultureIgnoreCase)) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Vyhleda Document podle jeho Guidu
        /// </summary>
        /// <param name="guid">Guid Documentu</param>
        /// <returns>Vraci Document, pokud je nalezen, jinak null</returns>
        public Document FindByGuid(Guid guid)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Guid.Equals(guid))
                    return this[i];
            }
            return null;
        }
	}

	/// <exclude/>
	/// <summary>
	/// Kolekce objektu Document,
	/// </summary>	
	public class DocumentCollectionForDocumentHolder : DocumentCollection
	{
        /// <summary>
        /// Vytvori instanci kolekce
        /// </summary>
        /// <param name="core">Reference na BusinessCore</param>
        /// <param name="name">Jmeno kolekce; zadava se na prvni urovni, pak je prebirano</param>
        internal DocumentCollectionForDocumentHolder(BusinessCore core, string name)
			: base(core, name)
		{
		}

		/// <summary>
		/// Vytvori instanci kolekce jakou je soucasti parent objektu
		/// </summary>		
		/// <param name="inpBusinessCore">Reference na busniess core</param>
		/// <param name="inpName" type="string">
		///     <para>Jmeno kolekce do ktere se bude pridavat</para>
		/// </param>
		/// <param name="owner">Reference na owner</param>
		public DocumentCollectionForDocumentHolder(BusinessCore inpBusinessCore, string inpName, DocumentHolder owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}

		/// <summary>
		/// Vytvori instanci typove specifické kolekce jejíž správc je zadaný collection
		/// </summary>
		/// <param name="inParentCollection">Reference na parent kolekci</param>
		public DocumentCollectionForDocumentHolder(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}
	}

    #endregion collection

    #region identifier object
    /// <summary>
    /// Document represents an any document / imgage / object (i.e. always single blob object)
    /// </summary>
    public class Document : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        #region attributes definition
        private class DocumentAttributes : BaseAttributes
        {
            public int IDDocument = int.MinValue;
            public int IDDocumentHolder = int.MinValue;
            public Guid Guid = Guid.Empty;
            public short Usage = 0;
            public string Code = string.Empty;
            public string Name = string.Empty;
            public string Mimetype = string.Empty;
            public long DataLength = 0;
            public Int64 DataHash = 0;
            public int ImgWidth = int.MinValue;
            public int ImgHeight = int.MinValue;
            public DateTime VideoLength = DBEngine.DATETIME_NULL_VALUE;
            public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            public bool ExchangeEnabled = false;
            public bool DeleteDisabled = false;
            public bool Sign1 = false;
            public bool Sign2 = false;
            public bool Sign3 = false;
            public string Text1 = string.Empty;
            public string Text2 = string.Empty;
            public string Text3 = string.Empty;
            public double Number1 = int.MinValue;
            public double Number2 = int.MinValue;
            public double Number3 = int.MinValue;
            public string LangCode = string.Empty;

            public override int GetPrimaryKey()
            {
                return this.IDDocument;
            }
            public override void SetPrimaryKey(int Value)
            {
                this.IDDocument = Value;
            }
        }

        #endregion

        #region public properties
        
        /// <summary>
		/// Primarni klic v DB
		/// </summary>
        public int IDDocument
        {
            get { return this._Attributes.IDDocument; }
        }

        /// <summary>
		/// Odkaz na DocumentHolder na jehoz IDDocumentHolder tato instance odkazuje
		/// </summary>
        public int IDDocumentHolder
        {
            get
            {
                this.CheckAttributes();
                return this._Attributes.IDDocumentHolder;
            }
            set
            {
                this._Attributes.IDDocumentHolder = SetAttrribute(ref this._Attributes.IDDocumentHolder, value, "IDDocumentHolder");
            }
        }

        /// <summary>
		/// Kod dokumentu
		/// </summary>
        public string Code
        {
            get
            {
                this.CheckAttributes();
                return this._Attributes.Code;
            }
            set
            {
                this._Attributes.Code = SetAttrribute(ref this._Attributes.Code, value, "Code");
            }
        }

        /// <summary>
        /// Guid dokumentu
        /// </summary>
        public Guid Guid
        {
            get
            {
                CheckAttributes();
                return this._Attributes.Guid;
            }
            set
            {
                this._Attributes.Guid = SetAttrribute(ref this._Attributes.Guid, value, "Guid");
            }
        }

        /// <summary>
        /// jmeno
        /// </summary>
        public string Name
        {
            get
            {
                this.CheckAttributes();
                return this._Attributes.Name;
            }
            set
            {
                this._Attributes.Name = SetAttrribute(ref this._Attributes.Name, value, "Name");
            }
        }

        /// <summary>
		/// Mimetype of the data stream
		/// </summary>
		public string Mimetype
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Mimetype;
			}
			set
			{
				this._Attributes.Mimetype = SetAttrribute(ref this._Attributes.Mimetype, value, "Mimetype");
			}
		}

		/// <summary>
		/// Lang code
		/// </summary>
		public string LangCode
        {
			get
			{
				CheckAttributes();
				return this._Attributes.LangCode;
			}
			set
			{
				this._Attributes.LangCode = SetAttrribute(ref this._Attributes.LangCode, value, "LangCode");
			}
		}

		/// <summary>
		/// priznak pouziti dokumentu; 1 = ikona
		/// </summary>
		public short Usage
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Usage;
			}
			set
			{
				this._Attributes.Usage = SetAttrribute(ref this._Attributes.Usage, value, "Usage");
			}
		}

		/// <summary>
		/// velikost data streamu v bytech
		/// </summary>
        public Int64 DataLength
        {
			get
			{
				CheckAttributes();
				return this._Attributes.DataLength;
			}
			private set
			{
				this._Attributes.DataLength = SetAttrribute(ref this._Attributes.DataLength, value, "DataLength");
			}
		}
		
		/// <summary>
		/// HASH data streamu
		/// </summary>
        public Int64 DataHash
        {
			get
			{
				CheckAttributes();
				return this._Attributes.DataHash;
			}
			private set
			{
				this._Attributes.DataHash = SetAttrribute(ref this._Attributes.DataHash, value, "DataHash");
			}
		}

		/// <summary> 
		/// sirka obrazku - pouziva se pro graficke soubory
		/// </summary>
		public int ImgWidth
        {
			get
			{
				CheckAttributes();
				return this._Attributes.ImgWidth;
			}
			set
			{
				this._Attributes.ImgWidth = SetAttrribute(ref this._Attributes.ImgWidth, value, "ImgWidth");
			}
		}

		/// <summary> 
		/// vyska obrazku - pouziva se pro graficke soubory
		/// </summary>
		public int ImgHeight
        {
			get
			{
				CheckAttributes();
				return this._Attributes.ImgHeight;
			}
			set
			{
				this._Attributes.ImgHeight = SetAttrribute(ref this._Attributes.ImgHeight, value, "ImgHeight");
			}
		}
		
		/// <summary>
		/// delka videa - pouziva se pro video soubory
		/// </summary>
		public DateTime VideoLength
        {
			get
			{
				CheckAttributes();
				return this._Attributes.VideoLength;
			}
			set
			{
				this._Attributes.VideoLength = SetAttrribute(ref this._Attributes.VideoLength, value, "VideoLength");
			}
		}

		/// <summary>
        /// datum a cas vytvoreni dokumentu
		/// </summary>
		public DateTime InsertedOn
        {
			get
			{
				CheckAttributes();
				return this._Attributes.InsertedOn;
			}
			set
			{
				this._Attributes.InsertedOn = SetAttrribute(ref this._Attributes.InsertedOn, value, "InsertedOn");
			}
		}

        /// <summary>
        /// datum a cas provedeni zmen
        /// </summary>
        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes();
                return this._Attributes.ChangedOn;
            }
            set
            {
                this._Attributes.ChangedOn = SetAttrribute(ref this._Attributes.ChangedOn, value, "ChangedOn");
            }
        }
        /// <summary>
		/// priznak ci dokument existuje v export/import adresari, tj. bude se exportovat
		/// </summary>
		public bool ExchangeEnabled
        {
			get
			{
				CheckAttributes();
				return this._Attributes.ExchangeEnabled;
			}
			set
			{
				this._Attributes.ExchangeEnabled = SetAttrribute(ref this._Attributes.ExchangeEnabled, value, "ExchangeEnabled");
			}
		}
		
		/// <summary>
		/// priznak ci dokument nelze smazat
		/// </summary>
		public bool DeleteDisabled
        {
			get
			{
				CheckAttributes();
				return this._Attributes.DeleteDisabled;
			}
			set
			{
				this._Attributes.DeleteDisabled = SetAttrribute(ref this._Attributes.DeleteDisabled, value, "DeleteDisabled");
			}
		}
		
		/// <summary>
		/// Flag1
		/// </summary>
		public bool Sign1
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Sign1;
			}
			set
			{
				this._Attributes.Sign1 = SetAttrribute(ref this._Attributes.Sign1, value, "Sign1");
			}
		}
		/// <summary>
		/// Flag2
		/// </summary>
		public bool Sign2
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Sign2;
			}
			set
			{
				this._Attributes.Sign2 = SetAttrribute(ref this._Attributes.Sign2, value, "Sign2");
			}
		}
		/// <summary>
		/// Flag3
		/// </summary>
		public bool Sign3
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Sign3;
			}
			set
			{
				this._Attributes.Sign3 = SetAttrribute(ref this._Attributes.Sign3, value, "Sign3");
			}
		}
		/// <summary>
		/// Text1
		/// </summary>
		public string Text1
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Text1;
			}
			set
			{
				this._Attributes.Text1 = SetAttrribute(ref this._Attributes.Text1, value, "Text1");
			}
		}
		/// <summary>
		/// Text2
		/// </summary>
		public string Text2
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Text2;
			}
			set
			{
				this._Attributes.Text2 = SetAttrribute(ref this._Attributes.Text2, value, "Text2");
			}
		}
		/// <summary>
		/// Text3
		/// </summary>
		public string Text3
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Text3;
			}
			set
			{
				this._Attributes.Text3 = SetAttrribute(ref this._Attributes.Text3, value, "Text3");
			}
		}
		/// <summary>
		/// Number1
		/// </summary>
		public double Number1
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Number1;
			}
			set
			{
				this._Attributes.Number1 = SetAttrribute(ref this._Attributes.Number1, value, "Number1");
			}
		}
		/// <summary>
		/// Number2
		/// </summary>
		public double Number2
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Number2;
			}
			set
			{
				this._Attributes.Number2 = SetAttrribute(ref this._Attributes.Number2, value, "Number2");
			}
		}
		/// <summary>
		/// Number3
		/// </summary>
		public double Number3
        {
			get
			{
				CheckAttributes();
				return this._Attributes.Number3;
			}
			set
			{
				this._Attributes.Number3 = SetAttrribute(ref this._Attributes.Number3, value, "Number3");
			}
		}

        /// <summary>
        /// obsah bloboveho sloupce; obsah je auto-magicky lazy-loadovan behem cteni do jmene tridy
        /// </summary>
        public Binary Data
        {
            get
            {
                // Blob content is loaded on first read, except for a new, unsaved document, which
                // has no stored row to load from.
                if (!this._dataLoaded && !(this._SaveState == EnumSaveState.INSERTED)) this.LoadBlobData();
                return this._blobData;
            }
            set
            {
                // Assigning an equal value does nothing, so hash, length and timestamps only move
                // on a real change.
                if (this._blobData == null || !this._blobData.Equals(value))
                {
                    this._dataLoaded = true;
                    this._blobData = value;
					this._blobDataChanged = true;
                    byte[] data = this._blobData == null ? new byte[0] : this._blobData.ToArray();
					// Hash and length are always recomputed from the new bytes, which is why their
					// setters are private.
					this.DataHash = evalHashCode(data);
					this.DataLength = data.Length;
                    // A new document stamps InsertedOn, while an existing one stamps ChangedOn.
                    if (!(this._SaveState == EnumSaveState.INSERTED)) this.ChangedOn = DateTime.Now; else this.InsertedOn = DateTime.Now;
                }
            }
        }

        /// <exclude/>
        private Binary _blobData;

        /// <exclude/>
        private bool _dataLoaded = false;

        /// <exclude/>
        private bool _blobDataChanged = false;

        /// <summary>
        /// Dava informaci, zda byl komponent Data nastaven do jine hodnoty. 
        /// </summary>
        public bool IsDataChanged { get { return this._blobDataChanged; } }

        /// <exclude/>
        public static Int64 evalHashCode(byte[] aData)
        {
            // Null or empty content gets Int64.MinValue as its hash instead of an MD5 value.
            if (aData == null || aData.Length == 0)
                return Int64.MinValue;
            else
            {
                return getMD5Hash(aData);
            }
        }

        /// <exclude/>
        private static Int64 getMD5Hash(byte[] arr)
        {
            // MD5 gives 16 bytes, so the result is bytes 0–7 XOR bytes 8–15 read as two
            // little-endian Int64 values. The shorter and longer branches do not apply to a
            // 16-byte digest.
            using (MD5 md5 = MD5.Create())
            {
                byte[] mdbuf = md5.ComputeHash(arr);
                if (mdbuf.Length >= 4 && mdbuf.Length < 8) { Int32 i = BitConverter.ToInt32(mdbuf, 0); return i; }
                Int64 md1 = BitConverter.ToInt64(mdbuf, 0);
                if (mdbuf.Length < 16) return md1;
                Int64 md2 = BitConverter.ToInt64(mdbuf, 8);
                Int64 value = md1 ^ md2;
                if (mdbuf.Length >= 24)
                {
                    Int64 md3 = BitConverter.ToInt64(mdbuf, 16);
                    value = value ^ md3;
                }
                return value;
            }
        }

        /// <exclude/>
        private static Int64 getMD5Hash(byte[] arr, int startIndex, int count)
        {
            // Same folding as above, applied to a slice of the array.
            using (MD5 md5 = MD5.Create())
            {
                byte[] mdbuf = md5.ComputeHash(arr, startIndex, count);
                if (mdbuf.Length >= 4 && mdbuf.Length < 8) { Int32 i = BitConverter.ToInt32(mdbuf, 0); return i; }
                Int64 md1 = BitConverter.ToInt64(mdbuf, 0);
                if (mdbuf.Length < 16) return md1;
                Int64 md2 = BitConverter.ToInt64(mdbuf, 8);
                Int64 value = md1 ^ md2;
                if (mdbuf.Length >= 24)
                {
                    Int64 md3 = BitConverter.ToInt64(mdbuf, 16);
                    value = value ^ md3;
                }
                return value;
            }
        }

        /// <summary>
        /// Vlastnik Documentu
        /// </summary>
        public BaseBusinessObject Owner { get; set; }

        /// <summary>
        /// Absolutni URL pro pristup k webove prezentaci dokumentu
        /// </summary>
        public string Url
        {
            get
            {
                // An address exists only when the owner is an ISObjectBase. For any other owner,
                // or none, this returns null.
                if (this.Owner is ISObjectBase)
                {
                    String uri = "~/scripts/GetObjectDocument.aspx?docid={0}&objectuid={1}&objecttype={2}";
                    ISObjectBase o = (this.Owner as ISObjectBase);
                    uri = String.Format(uri, this.Guid.ToString(), o.UniqueID, (ISObjectTypeEnum)o.ISObject.IDISObjectType);
                    // Objects reachable by access code carry it as the extra "check" parameter.
                    if (o is IAccessibleWithCode)
                    {
                        IAccessibleWithCode oAcc = (o as IAccessibleWithCode);
                        uri += String.Format("&check={0}", oAcc.AccessCode);
                    }
                    // Turns the app-relative "~/" path into an absolute address.
                    uri = _BusinessCore.UrlPath.GetAbsoluteUrl(uri);
                    return uri;
                }
                else
                    return null;
            }
        }
        #endregion
        #region private methods
        private void LoadBlobData()
        {
            this._blobData = LoadBlobData("blobData");
        }

        private void SaveBlobData()
        {
            // Content, hash and length are written together so the stored hash always matches the
            // stored bytes; cleared content is stored empty.
            WriteBlobData("blobData", "intDataHash", "intDataLength", this._blobData == null ? new byte[0] : this._blobData.ToArray(), this.DataHash);
            this._blobDataChanged = false;
        }
        #endregion
        private DocumentAttributes _Attributes = new DocumentAttributes();

        /// <summary>
        /// Vytvori instanci noveho dokumentu
        /// </summary>
        /// <param name="inBusinessCore">BusinessCore</param>
        public Document(BusinessCore inBusinessCore)
        {
            this._BusinessCore = inBusinessCore;
            this._Attributes = new DocumentAttributes();
            // Every new document gets a fresh Guid and starts as INSERTED, so Data is not
            // lazy-loaded for it.
            this._Attributes.Guid = Guid.NewGuid();
            this._SaveState = EnumSaveState.INSERTED;
        }

        /// <exclude/>
        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        /// <exclude/>
        public Document(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <exclude/>
        public Document(BusinessCore inBusinessCore, int inIDDocument)
            : base(inBusinessCore, inIDDocument)
        {
        }

        /// <summary>
        /// Vytvori instanci noveho dokumentu a nacte data z db
        /// </summary>
        /// <param name="inBusinessCore">BusinessCore</param>
        /// <param name="guid">guid dokumentu</param>
        public Document(BusinessCore inBusinessCore, Guid guid)
        {
            this._BusinessCore = inBusinessCore;
            this._Attributes = new DocumentAttributes();

            // Fills the attributes from the stored row with this Guid.
            LoadByGuid(guid);
        }

        #region properties (only for document holder)
        /// <summary>
        /// Document holder
        /// </summary>
        public DocumentHolder DocumentHolder
        {
            get { return this._DocumentHolder = (DocumentHolder)GetPropertyValue("DocumentHolder", _DocumentHolder, IDDocumentHolder); }
            // Setting the holder also rewrites IDDocumentHolder, using int.MinValue when the
            // holder is null.
            set { this._DocumentHolder = (DocumentHolder)SetProperty(this._DocumentHolder, value, ref this._Attributes.IDDocumentHolder, value == null ? int.MinValue : value.IDDocumentHolder, "DocumentHolder"); }
        }
        private DocumentHolder _DocumentHolder;
        #endregion

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // Attributes are saved first and the blob afterwards, only when Data was assigned
            // since the last save.
            if (this._blobDataChanged) this.SaveBlobData();
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            if (this._blobDataChanged) this.SaveBlobData();
        }
    }
    #endregion
    #region document holder

    /// <summary>
    /// Represent document holder - usually an owner of other documents records
    /// </summary>
    public class DocumentHolder : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        #region definition attributes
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
        #endregion
        #region public properties
        /// <summary>
		/// Primarni klic v DB
		/// </summary>
		public int IDDocumentHolder
        {
            get { return this._Attributes.IDDocumentHolder; }
        }           

        /// <summary>
        /// Vlastnik Documentu
        /// </summary>
        public BaseBusinessObject Owner { get; set; }

        /// <summary>
        /// Obsahuje documenty, ktere patri DocumentHolderu (dokument jeste musi mit nastaven owner)
        /// </summary>
        public DocumentCollection Documents
        {
            get
            {
                
                if (this._Documents == null)
                {
                    this._Documents = new DocumentCollectionForDocumentHolder(this._BusinessCore, "DocumentsForDocumentHolder", this);
                    // Loaded documents inherit this holder's Owner, which the Url property needs.
                    for (int i = 0; i < _Documents.Count; i++)
                    {
                        _Documents[i].Owner = Owner; // kazdy dokument musi mit nastaven parent objekt
                    }
                }
                return this._Documents;
            }            
        }
        private DocumentCollection _Documents;
        #endregion
        private DocumentHolderAttributes _Attributes = new DocumentHolderAttributes();
        /// <summary>
        /// Vytvori instanci noveho dokumentholderu
        /// </summary>
        /// <param name="inBusinessCore">BusinessCore</param>
        public DocumentHolder(BusinessCore inBusinessCore)
        {
            this._BusinessCore = inBusinessCore;
            this._Attributes = new DocumentHolderAttributes();
            this._SaveState = EnumSaveState.INSERTED;
        }
        /// <exclude/>
        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        /// <exclude/>
        public DocumentHolder(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <exclude/>
        public DocumentHolder(BusinessCore inBusinessCore, int inIDDocumentHolder)
        {
            this._BusinessCore = inBusinessCore;
            this._Attributes = new DocumentHolderAttributes();
            this._Attributes.IDDocumentHolder = inIDDocumentHolder;
            // Only the key is set here. The other fields are read later, which UNREAD signals.
            this._SaveState = EnumSaveState.UNREAD;
        }

        /// <summary>
        /// Vytvori a priradi do Documents novy document a vrati na ne referenci
        /// </summary>
        /// <param name="code">Kod dokumentu</param>
        /// <param name="name">Nazev souboru</param>
        /// <param name="usage">Typ dokumentu</param>
        /// <param name="mimetype">Mimetype dokumentu</param>
        /// <param name="exchangeEnabled">Priznak zda se dokument ma nebo nema importovat</param>
        /// <param name="data">Data z dokumentem</param>
        /// <returns></returns>
        public Document AddDocument(string code, string name, Int16 usage, string mimetype, bool exchangeEnabled, System.Data.Linq.Binary data)
        {
            Document doc = new Document(this._BusinessCore);
            // The holder is set before Data, so the document is already linked when the hash and
            // timestamp are computed.
            doc.DocumentHolder = this;
            doc.Code = code;
            doc.Name = name;
            doc.Data = data;
            doc.Usage = usage;
            doc.Mimetype = mimetype;
            doc.ExchangeEnabled = exchangeEnabled;
            this.Documents.Add(doc);
            // Owner is copied after adding so the new document can build its Url like loaded ones.
            doc.Owner = Owner; // kazdy dokument musi mit nastaven parent objekt
            return doc;            
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // Documents are saved only if the collection was ever accessed, and always after the
            // holder row.
            if (this._Documents != null)
            {
                this._Documents.SaveCollection(CheckVersion);
            }
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            if (this._Documents != null)
            {
                await this._Documents.SaveCollectionAsync(CheckVersion);
            }
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState iResult = base.GetPropertiesState();
            // Any change in the documents marks the holder as changed.
            iResult = (this.WriteCollectionToSaveInfos(this._Documents, "Documents") == EnumSaveState.UNCHANGED) ? iResult : EnumSaveState.UPDATED;
            return iResult;
        }
    }
    #endregion
}
