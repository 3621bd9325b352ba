using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Business object for one base product record; the scalar fields live in _Attributes and the
	/// per-language data sits in the lazily created collections below.
	/// </summary>
	public class ProductBase : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		private MicroCore.Catalogue.Products.ProductBaseAttributes _Attributes = new MicroCore.Catalogue.Products.ProductBaseAttributes();

		public int IDProductBase { get { return _Attributes.IDProductBase; } }

		public string CatalogueNumber
		{
			get
			{
				CheckAttributes("CatalogueNumber");
				return _Attributes.CatalogueNumber;
			}
			set
			{
				CheckAttributes();
				if (_Attributes.CatalogueNumber != value)
				{
					string prevVal = _Attributes.CatalogueNumber;

					// The previous value is taken before the write, so it still holds the old
					// catalogue number when it is stored below.
					_Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value, "CatalogueNumber");

					// The flag is raised only for a record already marked UPDATED, and it stays up
					// until a save or refresh clears it.
					if (_SaveState == EnumSaveState.UPDATED)
					{
						if (!_CatalogueNumberChanged) { _CatalogueNumberChanged = true; }
					}
					// The first value replaced is kept as the original and is not overwritten on
					// later edits, unless that first value was null or empty.
					if (String.IsNullOrEmpty(_OrigCatalogueNumber)) { _OrigCatalogueNumber = prevVal; }
					// Unlike the original, this always holds the value from just before the latest
					// change; for example, after A to B to C it is B while the original stays A.
					_PrevCatalogueNumber = prevVal;									
				}
			}
		}

		private bool _CatalogueNumberChanged = false;
		/// <summary>
		/// Je-li CatalogueNumber zmenen proti aktualni hodnote v DB (! proti puvodni hodnote nactene z DB pri zakladnim Load/SelectOne/Refresh atp.)
		/// </summary>
		public bool CatalogueNumberChanged
		{
			get
			{
				return _CatalogueNumberChanged;
			}
		}

		private string _OrigCatalogueNumber;
		/// <summary>
		/// Puvodni CatalogueNumber - tj. ten, do je aktualni trida nactena z DB / CatalogueNumber v DB se ho ve skutecnosti tyka
		/// </summary>
		public string OrigCatalogueNumber { get { return _OrigCatalogueNumber; } }

		private string _PrevCatalogueNumber;

		public string PrevCatalogueNumber { get { return _PrevCatalogueNumber; } }

		public short Type
		{
			get
			{
				CheckAttributes("Type");
				return _Attributes.Type;
			}
			set
			{
				_Attributes.Type = SetAttrribute(ref _Attributes.Type, value, "Type");
			}
		}

		/// <summary>
		/// This is a plain cast, so a stored short with no matching member comes back as an
		/// undefined enum value rather than throwing.
		/// </summary>
		public EnumProductType TypeEnum
		{
			get
			{
				return (EnumProductType) Type;
			}
			set
			{
				Type = (short) value;
			}
		}

		public short Kind
		{
			get
			{
				CheckAttributes("Kind");
				return _Attributes.Kind;
			}
			set
			{
				_Attributes.Kind = SetAttrribute(ref _Attributes.Kind, value, "Kind");
			}
		}

		/// <summary>
		/// This is a plain cast like TypeEnum, so unknown stored values pass through unchecked.
		/// </summary>
		public EnumProductKind KindEnum 
		{
			get
			{
				return (EnumProductKind)Kind;
			}
			set
			{
				Kind = (short)value;
			}
		}

		public double Guarantee
		{
			get
			{
				CheckAttributes("Guarantee");
				return _Attributes.Guarantee;
			}
			set
			{
				_Attributes.Guarantee = SetAttrribute(ref _Attributes.Guarantee, value, "Guarantee");
			}
		}

		public double DeliveryTime
		{
			get
			{
				CheckAttributes("DeliveryTime");
				return _Attributes.DeliveryTime;
			}
			set
			{
				_Attributes.DeliveryTime = SetAttrribute(ref _Attributes.DeliveryTime, value, "DeliveryTime");
			}
		}

		public double PiecesInPackage
		{
			get
			{
				CheckAttributes("PiecesInPackage");
				return _Attributes.PiecesInPackage;
			}
			set
			{
				_Attributes.PiecesInPackage = SetAttrribute(ref _Attributes.PiecesInPackage, value, "PiecesInPackage");
			}
		}

		public bool AlwaysSeparatePack
		{
			get
			{
				CheckAttributes("AlwaysSeparatePack");
				return _Attributes.AlwaysSeparatePack;
			}
			set
			{
				_Attributes.AlwaysSeparatePack = SetAttrribute(ref _Attributes.AlwaysSeparatePack, value, "AlwaysSeparatePack");
			}
		}

		public bool AllInOnePack
		{
			get
			{
				CheckAttributes("AllInOnePack");
				return _Attributes.AllInOnePack;
			}
			set
			{
				_Attributes.AllInOnePack = SetAttrribute(ref _Attributes.AllInOnePack, value, "AllInOnePack");
			}
		}

		[ExchangeAttrs(true)] 
		public DateTime Date1
		{
			get
			{
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set
			{
				_Attributes.Date1 = SetAttrribute(ref _Attributes.Date1, value, "Date1");
			}
		}

		[ExchangeAttrs(true)] 
		public DateTime Date2
		{
			get
			{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set
			{
				_Attributes.Date2 = SetAttrribute(ref _Attributes.Date2, value, "Date2");
			}
		}

		[ExchangeAttrs(true)] 
		public DateTime Date3
		{
			get
			{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set
			{
				_Attributes.Date3 = SetAttrribute(ref _Attributes.Date3, value, "Date3");
			}
		}

		[ExchangeAttrs(true)] 
		public double Number1
		{
			get
			{
				CheckAttributes("Number1");
				return _Attributes.Number1;
			}
			set
			{
				// The cast keeps the assignment typed as double whatever the return type of
				// SetAttrribute is.
				_Attributes.Number1 = (double)SetAttrribute(ref _Attributes.Number1, value, "Number1");
			}
		}

		[ExchangeAttrs(true)] 
		public double Number2
		{
			get
			{
				CheckAttributes("Number2");
				return _Attributes.Number2;
			}
			set
			{
				_Attributes.Number2 = (double)SetAttrribute(ref _Attributes.Number2, value, "Number2");
			}
		}

		[ExchangeAttrs(true)] 
		public double Number3
		{
			get
			{
				CheckAttributes("Number3");
				return _Attributes.Number3;
			}
			set
			{
				_Attributes.Number3 = (double)SetAttrribute(ref _Attributes.Number3, value, "Number3");
			}
		}

		[ExchangeAttrs(true)] 
		public double Number4
		{
			get
			{
				CheckAttributes("Number4");
				return _Attributes.Number4;
			}
			set
			{
				_Attributes.Number4 = (double)SetAttrribute(ref _Attributes.Number4, value, "Number4");
			}
		}

		[ExchangeAttrs(true)] 
		public double Number5
		{
			get
			{
				CheckAttributes("Number5");
				return _Attributes.Number5;
			}
			set
			{
				_Attributes.Number5 = (double)SetAttrribute(ref _Attributes.Number5, value, "Number5");
			}
		}

		private ProductBaseLangAttrsCollection _ProductBaseLangAttrs;

		public ProductBaseLangAttrsCollection ProductBaseLangAttrs
		{
			get
			{
				// The getter only creates an empty collection and does not read items; use
				// LoadProductBaseLangAttrsAsync to create and read it in one step.
				if (_ProductBaseLangAttrs == null) _ProductBaseLangAttrs = new ProductBaseLangAttrsCollectionForProductBase(_BusinessCore, "ProductBaseLangAttrs", this);
				return _ProductBaseLangAttrs;
			}
			set
			{
				_ProductBaseLangAttrs = value;
			}
		}

		public async System.Threading.Tasks.Task LoadProductBaseLangAttrsAsync()
		{
			// Items are read only when the collection is created here; if the getter has already
			// created it, no read happens.
			if (_ProductBaseLangAttrs == null)
			{
				_ProductBaseLangAttrs = new ProductBaseLangAttrsCollectionForProductBase(_BusinessCore, "ProductBaseLangAttrs", this);
				await _ProductBaseLangAttrs.ReadItemsAsync(0);
			}
		}

		public async System.Threading.Tasks.Task LoadProductBaseLangDerivedTextsAsync()
		{
			// As with the language attributes, the read is skipped once AllDerivedTexts has
			// created the collection.
			if (_AllDerivedTexts == null)
			{
				_AllDerivedTexts = new ProductTexts.ProductLangTextDerivedCollectionForProductBase(_BusinessCore, "AllProductDerivedTexts", this);
				await _AllDerivedTexts.ReadItemsAsync(0);
			}
		}


		public override void DisableRemovingFromCache(bool onlyInternals)
		{
			base.DisableRemovingFromCache(onlyInternals);

			// 2006-02-03: Pokud je provadeno cteni _SelectedProductLangAttrs, pak by melo byt mozne je vlozit do cache
			if (_SelectedProductLangAttrs != null) _SelectedProductLangAttrs.DisableRemovingFromCache(false);
			// Only the language objects already created are marked, so nothing is loaded just to
			// disable their removal from the cache.
			if (_DefaultProductLangAttrs != null) _DefaultProductLangAttrs.DisableRemovingFromCache(false);
			if (_ProductBaseLangAttrs != null) _ProductBaseLangAttrs.DisableRemovingFromCache();
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);

			// Nested data is saved after the base attributes, and the change flag is cleared only
			// after every save step has finished.
			if (_SelectedProductLangAttrs != null) _SelectedProductLangAttrs.Save(CheckVersion);
			if (_ProductBaseLangAttrs != null)
			{
				// Preserved languages are restored before the collection is saved, so their
				// deletions never reach the collection save.
				if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.PreserveLanguages != null)
				{
					importPreserveLanguages();
				}
				this.ProductBaseLangAttrs.SaveCollection();
			}

			// Once saved, the database holds the new catalogue number and the flag starts again
			// from false.
			_CatalogueNumberChanged = false;
		}

		protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
		{
			await base.SaveAttrsAsync(CheckVersion);

			if (_SelectedProductLangAttrs != null) await _SelectedProductLangAttrs.SaveAsync(CheckVersion);
			if (_ProductBaseLangAttrs != null)
			{
				if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.PreserveLanguages != null)
				{
					// The restore step is synchronous and runs in the same order as in SaveAttrs.
					importPreserveLanguages();
				}
				await this.ProductBaseLangAttrs.SaveCollectionAsync(false);
			}

			_CatalogueNumberChanged = false;
		}

		/// <summary>
		/// This table is static and shared by every ProductBase instance; the concurrent dictionary
		/// keeps access from parallel requests consistent.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
		protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
		{
			return _canWriteInPropertyTable;
		}


		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();

			RegisterInnerObject(_SelectedProductLangAttrs);
			RegisterInnerCollection(_ProductBaseLangAttrs);
		}


		/// <summary>
		/// Items force-deleted by an import get their deletion reset when their language UniqueID
		/// is in the PreserveLanguages list.
		/// </summary>
		private void importPreserveLanguages()
		{
			// pokud objekt existuje, pak nemuze byt zapsan importem
			// a tim padem ani odstranen
			if (SaveState == EnumSaveState.INSERTED)
				return;

			// projdi vnorenou kolekci
			if (SaveState != EnumSaveState.DELETED && SaveState != EnumSaveState.FORCEDELETED)
			{
				// Items with a null Language are never preserved.
				foreach (ProductBaseLangAttrs item in _ProductBaseLangAttrs)
				{
					bool isInPreserveLanguages = false;
					// projdi ty syzyky jejichz jazy mame preserovat
					if (item.SaveState == EnumSaveState.FORCEDELETED && item.Language != null)
					{
						foreach (string preserveLanguage in _BusinessCore.SpecialProductImport.PreserveLanguages)
						{
							if (item.Language.UniqueID == preserveLanguage)
							{
								isInPreserveLanguages = true;
								break;
							}
						}
					}
					if (isInPreserveLanguages)
					{
						item.ResetDeleted();
					}
				}
			}
		}



		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
		
			// uprav stav objektu podle toho, co bylo zmeneno ve vnorovanych kolekcich

			state = (WriteSinglePropertyToSaveInfos(_SelectedProductLangAttrs, "SelectedProductLangAttrs") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
			// Any change in either nested object raises the overall state to UPDATED, even if the
			// record's own attributes are unchanged.
			state = (WriteCollectionToSaveInfos(_ProductBaseLangAttrs, "ProductBaseLangAttrs") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);

			return state;
		}

		private ProductBaseLangAttrs _SelectedProductLangAttrs;

		public ProductBaseLangAttrs SelectedProductLangAttrs
		{
			get
			{
				// This returns null instead of throwing when no active language is set, although
				// SetLangAttrs itself would throw in that case.
				if (_BusinessCore.ActiveLanguage == null) return null;

				// The cached object is reloaded whenever the active language differs from the one
				// it was loaded for.
				if (_SelectedProductLangAttrs == null || (_SelectedProductLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage))
					SetLangAttrs(_BusinessCore.ActiveLanguage);
				return _SelectedProductLangAttrs;
			}
			internal set
			{
				_SelectedProductLangAttrs = value;
			}
		}

		private ProductBaseLangAttrs _DefaultProductLangAttrs = null;

		public ProductBaseLangAttrs DefaultProductLangAttrs
		{
			get
			{
				// A null result is not cached, so each later read tries the load again.
				if (_DefaultProductLangAttrs == null)
					SetDefaultLangAttrs(_BusinessCore.GetDefaultLanguage());
				return _DefaultProductLangAttrs;
			}
			internal set
			{
				_DefaultProductLangAttrs = value;
			}
		}

		public ProductBaseLangAttrs GetLangAttrs(int idlanguage)
		{
			ProductBaseLangAttrs res = ProductBaseLangAttrs.FindValueByLanguage(idlanguage);

			// If the requested language has no attributes, the default language is used instead,
			// and the result can still be null.
			if (res == null)
			{
				res = ProductBaseLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
			}
			return res;
		}

		public ProductBaseLangAttrs GetLangAttrs(string langCode)
		{
			Language lang = _BusinessCore.GetLanguage(langCode);
           	// There is no fallback here and no null check on lang, so a code that does not resolve
           	// to a language fails at this point.
           	ProductBaseLangAttrs res =  ProductBaseLangAttrs.FindValueByLanguage(lang.IDLanguage);
			return res;	
		}

		public EnumSaveState GetLangAttrsState()
		{
			if (_ProductBaseLangAttrs == null) return EnumSaveState.UNCHANGED;
			else return _ProductBaseLangAttrs.GetTotalSaveState();
		}


		private void SetLangAttrs(Language language)
		{
			if (_BusinessCore.ActiveLanguage != null)
			{
				if (_SelectedProductLangAttrs == null || (_SelectedProductLangAttrs.IDLanguage != language.IDLanguage))
				{
					// 2007-03-20: nova implementace cteni atributu jazyka (pro zrychleni pomoci cache) - viz. {1534D1E5-5735-4B02-A9CB-37BB429B3730}
					string propertyName = GetThisPropertyName();
					// The nested property path is built from this object's own path; an empty path
					// means this object is the root.
					propertyName = (propertyName == string.Empty ? "SelectedProductLangAttrs" : propertyName + ".SelectedProductLangAttrs");
					if (IsExistsPropertyObjectData(propertyName)) // pokud je propertyset pripraven a nebo je dostupny kesovany objekt tak propertyset nemusi byt pripravovan
					{
						try
						{
							// 2006-03-31 added
							_SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData, propertyName);
						}
						catch (Quaretix.InShop.Misc.Exceptions.EPrimaryKeyIsNull)
						{
							_SelectedProductLangAttrs = null;
							// When the preloaded data already belongs to this language, a missing
							// key means the row does not exist, so loading by the classic path is
							// skipped.
							if (_ObjectDataLang != -1 && _ObjectDataLang == language.IDLanguage || _ObjectData.IDLanguage != -1 && _ObjectData.IDLanguage == language.IDLanguage) // v tomto pripade je nam znamo, ze null neni chybou, kdybychom to testli neudali
								return;
						}
					}
					// This is reached when no preloaded data exists, or when it held nothing for
					// this language.
					if (_SelectedProductLangAttrs == null || (_SelectedProductLangAttrs.IDLanguage != language.IDLanguage))
					{
						// nelze nacist pres propertyset, nacti si objekt klasickou cestou

						// POZOR : pozor na zakladni problem, kdy se nesnazim nacist novy objekt v pripade, kdy nacteni hazelo
						// exception "NotInserted". Ani nevim jestli ma cenu jej tam nacitat, coz jsem zmenil

						// 2006-03-30: Je mozne, pokud je zaslan propertyset k objektu ProductLang predem nepritahnout data a spoutit 'busines' sql
						// je na to jistym zpusobem dat instrukce pres {A742252D-6B03-4D8F-B08E-AB36146B90AA}
						// bohuzel pak je treba pohlidat si i, zda se SelectedProductLangAttrs naplni not null hodnotou
						// a to delam

						// PROBLEM! pokud IDProduct je -1, pak i ikdyz je pritomen nalezeny jazyk, pak je spatne provedeno SELECT
						// protoze zavislost je jen na IDProduct, ktery je v tuto chvili -1 !! To je treba vyresit v ObjectData!!!
						// {E96CDF45-BBEA-46E9-A2EC-6CF0D443E116} prozatim reseno, viz. dal
						try
						{
							// A missing or not-yet-inserted row leaves the result null instead of
							// throwing.
							_SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this, language, false); // type_selected on, because it is for presentation purpose
						}
						catch (Quaretix.InShop.Misc.Exceptions.EObjectNotInserted)
						{
							_SelectedProductLangAttrs = null;
						}
						catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
						{
							_SelectedProductLangAttrs = null;
						}
					}
				}
			}
			else
				throw new Quaretix.InShop.Misc.Exceptions.EActiveLanguageNotSet();
		}

		/// <summary>
		/// This collects the steps that led to the default-language result, and it is reset on each
		/// call.
		/// </summary>
		private string _defLangAttrsRemark = String.Empty;
		internal string DefLangAttrsRemark { get { return _defLangAttrsRemark; } }
		private void SetDefaultLangAttrs(Language language)
		{
			_defLangAttrsRemark = String.Empty;
			if (_BusinessCore.GetDefaultLanguage() != null)
			{

				if (_DefaultProductLangAttrs == null || (_DefaultProductLangAttrs.IDLanguage != language.IDLanguage))
				{
					// 2007-03-20: nova implementace cteni atributu jazyka (pro zrychleni pomoci cache) - viz. {1534D1E5-5735-4B02-A9CB-37BB429B3730}
					string propertyName = GetThisPropertyName();
					propertyName = (propertyName == string.Empty ? "DefaultProductBaseLangAttrs" : propertyName + ".DefaultProductBaseLangAttrs");
					// Unlike SetLangAttrs, a null result from the preloaded data is not retried by
					// the classic path.
					if (IsExistsPropertyObjectData(propertyName)) // pokud je propertyset pripraven a nebo je dostupny kesovany objekt tak propertyset nemusi byt pripravovan
					{
						try
						{
							// 2006-03-31 added
							_defLangAttrsRemark += "Exists in ObjectData";
							_DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData, propertyName);
						}
						catch (Quaretix.InShop.Misc.Exceptions.EPrimaryKeyIsNull)
						{
							_DefaultProductLangAttrs = null;
							_defLangAttrsRemark += ", EPrimaryKeyIsNull in ObjectData";
						}
					}
					else
					{
						// nelze nacist pres propertyset, nacti si objekt klasickou cestou

						// POZOR : pozor na zakladni problem, kdy se nesnazim nacist novy objekt v pripade, kdy nacteni hazelo
						// exception "NotInserted". Ani nevim jestli ma cenu jej tam nacitat, coz jsem zmenil

						// 2006-03-30: Je mozne, pokud je zaslan propertyset k objektu ProductLang predem nepritahnout data a spoutit 'busines' sql
						// je na to jistym zpusobem dat instrukce pres {A742252D-6B03-4D8F-B08E-AB36146B90AA}
						// bohuzel pak je treba pohlidat si i, zda se SelectedProductLangAttrs naplni not null hodnotou
						// a to delam
						try
						{
                            _defLangAttrsRemark = _defLangAttrsRemark + "NOT Exists in ObjectData, QueryName: "+_ObjectData?.QueryConfigName;
							_DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this, language, false); // type_selected on, because it is for presentation purpose
						}
						catch (Quaretix.InShop.Misc.Exceptions.EObjectNotInserted)
						{
							_defLangAttrsRemark += ", EObjectNotInserted when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + IDProductBase;
							_DefaultProductLangAttrs = null;
						}
						catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
						{
							_DefaultProductLangAttrs = null;
							_defLangAttrsRemark += ", EdbItmNotExists when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + IDProductBase;
						}
					}
				}
			}
			else
				throw new Quaretix.InShop.Misc.Exceptions.EActiveLanguageNotSet();
		}


		protected override MicroCore.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Products.ProductBase;
		}


		#region constructor

		public ProductBase(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}

		public ProductBase(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}


		internal ProductBase(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{
		}

        public ProductBase(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
        {
        }
        
		#endregion constructor



		//PROPERTIES
		//AutoFriendlyNamesChanged
		//FriendlyNamesChanged
		#region ProductBase AutoFriendlyNamesChanged, FriendlyNamesChanged

		/// <summary>
		/// Je-li true, pak je alespon jeden z atribu DefaultProductLangAttrs, SelectedLangAttrs nebo nektery ze ProductBaseLangAttrs nastaven
		/// </summary>
		public bool AutoFriendlyNamesChanged
		{
			get
			{
				bool bResult = false;
				if (_SelectedProductLangAttrs != null)
				{
					bResult = bResult || _SelectedProductLangAttrs.AutoFriendlyNameChanged;
				}
				if (_DefaultProductLangAttrs != null)
				{
					bResult = bResult || _DefaultProductLangAttrs.AutoFriendlyNameChanged;
				}
				if (!bResult && _ProductBaseLangAttrs != null)
				{
					for (int i = 0; i < _ProductBaseLangAttrs.Count; i++)
					{
						bResult = bResult || _ProductBaseLangAttrs[i].AutoFriendlyNameChanged;
						if (bResult)
						{
							break;
						}
					}
				}
				return bResult;
			}
		}

		/// <summary>
		/// Je-li true, pak je alespon jeden z atribu DefaultProductLangAttrs, SelectedLangAttrs nebo nektery ze ProductBaseLangAttrs nastaven
		/// </summary>
		public bool FriendlyNamesChanged
		{
			get
			{
				bool bResult = false;
				if (_SelectedProductLangAttrs != null)
				{
					bResult = bResult || _SelectedProductLangAttrs.FriendlyNameChanged;
				}
				if (_DefaultProductLangAttrs != null)
				{
					bResult = bResult || _DefaultProductLangAttrs.FriendlyNameChanged;
				}
				if (!bResult && _ProductBaseLangAttrs != null)
				{
					for (int i = 0; i < _ProductBaseLangAttrs.Count; i++)
					{
						bResult = bResult || _ProductBaseLangAttrs[i].FriendlyNameChanged;
						if (bResult)
						{
							break;
						}
					}
				}
				return bResult;
			}
		}
		#endregion ProductBase

        private ProductTexts.ProductLangTextDerivedCollection _AllDerivedTexts;
        private Dictionary<long, ProductTexts.ProductLangTextDerivedCollection> _DerivedTextsForVariant;

		public ProductTexts.ProductLangTextDerivedCollection AllDerivedTexts
		{
			get
			{
				if (_AllDerivedTexts == null)
				{
					_AllDerivedTexts = new ProductTexts.ProductLangTextDerivedCollectionForProductBase(_BusinessCore, "AllProductDerivedTexts", this);
				}
				return _AllDerivedTexts;
			}
		}

		/// <summary>
		/// Results are cached for each variant ID, including null results from the cast, so a
		/// variant is filtered only once per instance.
		/// </summary>
		internal ProductTexts.ProductLangTextDerivedCollection GetDerivedTexts(long idProductTextVariant)
		{
			if (_DerivedTextsForVariant == null)
			{
				_DerivedTextsForVariant = new Dictionary<long, ProductTexts.ProductLangTextDerivedCollection>();
			}
			ProductTexts.ProductLangTextDerivedCollection res;
			if (!_DerivedTextsForVariant.TryGetValue(idProductTextVariant, out res))
			{
				// The key is built with String.Format from a numeric ID, so it needs no quoting.
				res = AllDerivedTexts.SelectForKeys(new JSKeys(String.Format("IDProductTextVariant:{0}", idProductTextVariant))) as ProductTexts.ProductLangTextDerivedCollection; // zadavat keys primo v retezci je zde ok, protoze ID je z int. To neplati pro paramstring, nebot tam by to stringove hodnoty qotovar mely (nebo tak aspon plati ve vsech testech niz uvedenych)
				_DerivedTextsForVariant.Add(idProductTextVariant, res);
			}
			return res;
		}


		public override void Refresh()
		{
			base.Refresh();

			_CatalogueNumberChanged = false;
			_OrigCatalogueNumber = _PrevCatalogueNumber = null;
		}

		public override async System.Threading.Tasks.Task RefreshAsync()
		{
			await base.RefreshAsync();

			_CatalogueNumberChanged = false;
			_OrigCatalogueNumber = _PrevCatalogueNumber = null;
		}


		private static string _primaryKeyLabelLower;
		/// <summary>
		/// The label is cached in a static field shared by all instances; an empty result is not
		/// cached and is fetched again next time.
		/// </summary>
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}





		private ProductTexts.ProductLangTextSearchCollection _SearchLangTexts;

		public ProductTexts.ProductLangTextSearchCollection SearchLangTexts
		{
			get
			{
				if (_SearchLangTexts == null) {
					_SearchLangTexts = new ProductTexts.ProductLangTextSearchCollectionForProductBase(_BusinessCore, "SearchLangTexts", this);
				}
				return _SearchLangTexts;
			}
		}

		/// <summary>
		/// The new item is only added to the collection here; it is written to the database only
		/// when the collection is saved.
		/// </summary>
		public ProductTexts.ProductLangTextSearch AddSearchLangText(Language lang, ProductTexts.ProductTextVariant textsVariant)
		{
			ProductTexts.ProductLangTextSearch item = new ProductTexts.ProductLangTextSearch(_BusinessCore, this, lang, textsVariant, true);
			SearchLangTexts.Add(item);
			return item;
		}

	}
}
