using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	using Exceptions = Quaretix.InShop.Misc.Exceptions;
	using Logging = Quaretix.InShop.Misc.Logging;

	/// <summary>
	/// Zakladni objekt busyness vrstvy
	/// </summary>
	/// <remarks>
	/// Tento objekt je zakladnim kamenem busyness vrstvy. Od tohoto objektu musi byt zdedeny kazdy prvek
	/// busyness vrstvy je to take pouze jedina trida, ktera znala metodu SaveData na zakladnim BusinessCore
	/// Je navrzena jako object, ktere mohou byt ovladany pomoci ruznych EnumStates 
	/// 
	/// Trida je polomorfickou bazi pro cely Container
	/// 
	/// K hlavnim atributum patri BusinessCore (pripojeni k db)
	/// MicroCore transakce
	/// mame ulozeny PrimaryKey
	/// </remarks>
	public partial class BaseBusinessObject : Modules.IInShopItem
	{
		/// <summary>
		/// Načte a vrátí hodnotu Blob pole
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		protected System.Data.Linq.Binary LoadBlobData(string fieldName)
		{
			var procedureConfg = GetProcedure(MicroCore.EnumProcedureTypes.LoadBlob.ToString(), fieldName);
			if (procedureConfg != null)
			{
				MicroCore.RESULT_STATE result;

				var md = AssignDataToMicroCore();

				md.Data = null; // blob atributy nactem primo na pozadi, nemusim ani do objektu

				// md.Data was just set to null, so this branch always runs. The blob is read
				// straight into md and never stored in the object's loaded data.
				if (md.Data == null)
				{
					var module = Get_Module();
					var pa = new System.Data.SqlClient.SqlParameter[1];
					// With data protection on, the procedure also takes the encryption flag and
					// the key name. The array grows from 1 to 3 slots so the extra parameters fit
					// after the id.
					if (_Config.IsDataProtection)
						pa = new System.Data.SqlClient.SqlParameter[3];
					string idName = this.GetPrimaryKeyLabel();
					pa[0] = new System.Data.SqlClient.SqlParameter(idName, PrimaryKey);
					if (_Config.IsDataProtection)
					{
						pa[1] = new System.Data.SqlClient.SqlParameter("bitEncryptData", _BusinessCore.IsDataEncrypted);
						pa[2] = new System.Data.SqlClient.SqlParameter("strKeyName", "PersonalDataKey");
					}
					bool isKeyOpened = false;
					string keyName = "PersonalDataKey";
					string certName = "PersonalDataCert";
					// The key is opened only when the session reads encrypted data and protection
					// is on. isKeyOpened makes sure the finally block closes only a key that this
					// call opened.
					if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection)
					{
						_BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
						isKeyOpened = true;
					}
					try
					{
						result = module.ReadObjectByParams(ref md, procedureConfg.SqlName, pa);
						if (result != MicroCore.RESULT_STATE.OK)
						{
							Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
							ex.Data.Add("id", PrimaryKey.ToString());
							ex.Data.Add("ProcedureName", procedureConfg.SqlName);
							ex.Data.Add("IDColumn", idName);
							ex.Data.Add("FieldName", fieldName);

							ex.Data.Add("result", result.ToString());
							throw ex;
						}
						// A result is returned only when the first row's first value is a byte
						// array. Anything else, including an empty or missing blob, gives null.
						if (md.Data is System.Collections.ArrayList && (((ArrayList)md.Data)[0] as byte[]) != null)
							return new System.Data.Linq.Binary(((ArrayList)md.Data)[0] as byte[]);
						else
							return null;
					}
					finally
					{
						if (isKeyOpened)
							_BusinessCore.CloseKey(keyName);
					}
				}
			}
			// Null is returned without any error when no LoadBlob procedure is configured for this
			// field.
			return null;
		}

		/// <summary>
		/// metoda podimplementuje chovani pro zapisovani Blob Dat,
		/// jeji reseni je trochu nestastne, protoze ocekava predpis stored Procedury a tu sestavuje
		/// nevime, zda je to ten nejlepsi zpusob, protoze nevime,kterou proceduru chceme pouzit??
		/// v busyness vrstve, je z tohoto dale vysledovan predek pro file object! a ten jiz predepsana jmena
		/// procedur a jejich prirazeni musi mit, ve formatu dle dalsiho komentare (sjednotit)
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="hashFieldName"></param>
		/// <param name="lengthFieldName"></param>
		/// <param name="data"></param>
		/// <param name="hashCode"></param>
		protected void WriteBlobData(string fieldName, string hashFieldName, string lengthFieldName, byte[] data, long hashCode)
		{
			// When no SaveBlob procedure is configured for the field, nothing is written and no
			// error is raised.
			var procedureConfg = GetProcedure(MicroCore.EnumProcedureTypes.SaveBlob.ToString(), fieldName);
			if (procedureConfg != null)
			{
				MicroCore.RESULT_STATE result;

				var md = AssignDataToMicroCore();

				md.Data = null; // blob atributy nactem primo na pozadi, nemusim ani do objektu

				if (md.Data == null)
				{
					var module = Get_Module();
					var pa = new System.Data.SqlClient.SqlParameter[4];
					if (_Config.IsDataProtection)
						pa = new System.Data.SqlClient.SqlParameter[6];
					string idName = this.GetPrimaryKeyLabel();
					pa[0] = new System.Data.SqlClient.SqlParameter(idName, PrimaryKey);
					pa[1] = new System.Data.SqlClient.SqlParameter(fieldName, data);
					pa[2] = new System.Data.SqlClient.SqlParameter(hashFieldName, hashCode);
					// data must not be null, because its Length is passed as the length parameter.
					pa[3] = new System.Data.SqlClient.SqlParameter(lengthFieldName, data.Length);
					if (_Config.IsDataProtection)
					{
						pa[4] = new System.Data.SqlClient.SqlParameter("bitEncryptData", _BusinessCore.IsDataEncrypted);
						pa[5] = new System.Data.SqlClient.SqlParameter("strKeyName", "PersonalDataKey");
					}
					bool isKeyOpened = false;
					string keyName = "PersonalDataKey";
					string certName = "PersonalDataCert";
					// The key must stay open for the whole ExecuteRequest call and is closed in
					// finally even if the call throws.
					if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection)
					{
						_BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
						isKeyOpened = true;
					}

					try
					{
						result = module.ExecuteRequest(procedureConfg.SqlName, pa);
						if (result != MicroCore.RESULT_STATE.OK)
						{
							// The failing result is turned into an exception and tagged with the
							// id, procedure, column and field, so the failed call can be traced
							// from the log.
							Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
							ex.Data.Add("id", PrimaryKey.ToString());
							ex.Data.Add("ProcedureName", procedureConfg.SqlName);
							ex.Data.Add("IDColumn", idName);
							ex.Data.Add("FieldName", fieldName);

							ex.Data.Add("result", result.ToString());
							throw ex;
						}
					}
					finally
					{
						if (isKeyOpened)
							_BusinessCore.CloseKey(keyName);
					}
				}
			}
		}

		private string GetGuidColumnName()
		{
			var conf = this.GetConfig();
			return conf.GetGuidColumnName();
		}

		/// <summary>
		/// Signs as deleted.
		/// </summary>
		/// <param name="ForceDelete">if set to <c>true</c> [force delete].</param>
		/// <returns></returns>
		public virtual bool SignedAsDeleted(bool ForceDelete)
		{
			// PrepareForUpdate runs before the state change so that deletion goes through the
			// normal update path. FORCEDELETED and DELETED are the only two deleted states.
			PrepareForUpdate();
			if (ForceDelete)
				_SaveState = EnumSaveState.FORCEDELETED;
			else
				_SaveState = EnumSaveState.DELETED;

			return true;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is signed as deleted.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is signed as deleted; otherwise, <c>false</c>.
		/// </value>
		public bool IsSignedAsDeleted
		{
			get
			{
				return _SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED;
			}
		}

		/// <summary>
		/// Resets the deleted.
		/// </summary>
		public void ResetDeleted()
		{
			// Only the deleted states are reset. Any other pending state, such as INSERTED or
			// UPDATED, is left as it is.
			if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
				_SaveState = EnumSaveState.UNCHANGED;
		}

		/// <summary>
		/// Delegate zachycujici zmenu stavu na objektu
		/// </summary>
		/// <param name="indexPosition"></param>
		public delegate void ChangeStateHandler(int indexPosition);

		/// <summary>
		/// Událost na změnu stavu objektu
		/// </summary>
		public event ChangeStateHandler OnSave;

		/// <summary>
		/// Metoda vraci MicroCore modulu, ktery ma pouzit
		/// takto je dana moznost, v derivovanych tridach vracet prislusny modul
		/// </summary>
		/// <returns></returns>
		protected virtual MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		/// <summary>
		/// Metoda preda busyness objektu data z mocro objektu
		/// </summary>
		/// <param name="inData"></param>
		protected void AssignDataFromMicroCore(MicroCore.BaseData inData)
		{
			_ErrorOnDataLoaded = false;
			_ObjectData = inData.Data;
			_ObjectDataLang = inData.IDLanguage;
			// The prefix comes from the table marked "this" or with an empty property. It must be
			// set before AssignDataFromObjectData, which builds column names from _lPrefix.
			_Prefix = GetDataPrefix(inData);
			_lPrefix = _Prefix.ToLower();
			AssignDataFromObjectData(inData.Data);
		}

		/// <summary>
		/// Gets the data prefix.
		/// </summary>
		/// <param name="inData">The in data.</param>
		/// <returns></returns>
		protected static string GetDataPrefix(MicroCore.BaseData inData)
		{
			string prefix = "";
			// The first matching table wins. If none matches, the prefix is empty and columns are
			// looked up unprefixed.
			for (int i = 0; i < inData.Data.Tables.Count; i++)
			{
				if (inData.Data.Tables[i].Property.CompareTo("this") == 0 || inData.Data.Tables[i].Property.CompareTo(string.Empty) == 0)
				{
					prefix = inData.Data.Tables[i].Prefix;
					break;
				}
			}
			return prefix;
		}

		/// <summary>
		/// Metoda preda micro objektu nasledny sql prikaz k provedeni
		/// </summary>
		/// <returns></returns>
		protected MicroCore.BaseData AssignDataToMicroCore()
		{
			MicroCore.BaseData md = new MicroCore.BaseData();

			md.Attributes = Attributes;
			return md;
		}

		/// <summary>
		/// Metoda prochazi pole prislusnyh objektu a preda jim prislusna data
		/// </summary>
		/// <param name="prefix">predpis tabulky</param>
		/// <param name="data">Data, ktera se prenesou</param>
		/// <param name="property">Nazev vlastnosti v DataObjektu</param>
		private void GetValueFromDataObject(string prefix, string property, MicroCore.ObjectData data)
		{
			Type type = Attributes.GetType();
			FieldInfo fInfo = type.GetField(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			if (fInfo == null)
				throw new Exceptions.EConfigMissing(string.Format(@"Missing definition of field {0}", property));

			if (_Config == null)
				_Config = this.GetConfig();

			if (_Config == null)
				throw new Exceptions.EConfigMissing(@"Missing definition of PrimaryKey " + this.GetType().Name);

			BusinessConfig.MappedColumn m = _Config.FindColumn(property);

			if (m == null)
			{
				_ErrorOnDataLoaded = true;
				throw new Exceptions.EAttributesMissing(@"Missing " + property + " Attribute in Config File. MappedColumn not found");
			}

			try
			{
				// An empty prefix adds no underscore. For example "ord" becomes "ord_" and is then
				// joined with the column's lowercase name.
				string prfx = (prefix == string.Empty) ? prefix : prefix + "_";
				prfx = prfx.ToLower();

				int colNumber;
				if (data.ColumnMapping.TryGetValue(prfx + m.LName, out colNumber) == false)
					throw new Exceptions.EAttributesMissing(@"Missing " + property + " Attribute in RecordSet for class " + this.GetType().Name);

				SetAttributeValue(fInfo, data[colNumber]);
			}
			catch (Exceptions.EAttributesMissing)
			{
				throw;
			}
			catch (Exception e)
			{
				_BusinessCore.MicroCore.WriteError(e, 1);
				_ErrorOnDataLoaded = true;
				throw new Exceptions.EAttributesMissing(@"Missing " + property + " Attribute in RecordSet", e);
			}
		}

		/// <summary>
		/// Gets the attribute fields.
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerable<FieldInfo> GetAttributeFields()
		{
			Type type = Attributes.GetType();
			var fields = type.GetFields();
			return fields;
		}

		/// <summary>
		/// Napočítá pozice jednotlivých atributů ve výsledkové datové tabulce.
		/// Předpokládáme, že dopředu nevíme, jaké célý jsou v ní obsazeny.
		/// </summary>
		internal static int GetAttributeColumnIndex(BusinessConfig.BusinessObjectConfig confg, MicroCore.ObjectData inObjectData, string ParentPropertyName, string attributeName)
		{
			Int32 colNumber = -1;
			BusinessConfig.MappedColumn mCol = null;
			string prfx = String.Empty;
			string lattributename = attributeName.ToLower();
			bool withprfx = false;
			String parentPropertyName = String.Empty;
			if (ParentPropertyName != null)
				parentPropertyName = ParentPropertyName.ToLower();

			if (!String.IsNullOrEmpty(parentPropertyName))
			{
				prfx = parentPropertyName + "_";
				withprfx = true;
			}
			// The starred key ("*" plus the lowercase prefix and attribute) is a cache entry
			// written by this method and by AssignDataFromObjectData. It cannot clash with a real
			// column name.
			string colName = "*" + prfx + lattributename;
			if (!inObjectData.ColumnMapping.TryGetValue(colName, out colNumber))
			{
				mCol = confg.FindLowercaseColumn(lattributename);
				if (mCol == null)
				{
					throw new Exceptions.EAttributesMissing(@"Missing " + attributeName + " Attribute in Config File");
				}
				string cName;
				if (withprfx)
					cName = prfx + mCol.LName;
				else
					cName = mCol.LName;
				if (inObjectData.ColumnMapping.TryGetValue(cName, out colNumber))
				{
					// This Add has no duplicate check and no lock. Two callers resolving the same
					// name on one ObjectData at the same time can both reach it, and then Add
					// throws.
					inObjectData.ColumnMapping.Add(colName, colNumber);
					return colNumber;
				}
				else
					return -1;
			}
			else
				return colNumber;
		}

		/// <summary>
		/// Metoda prochazi pole prislusnyh objektu a preda jim prislusna data
		/// </summary>
		/// <param name="inObjectData">Data, ktera se prenesou</param>
		protected virtual void AssignDataFromObjectData(MicroCore.ObjectData inObjectData)
		{
			if (_Config == null)
				_Config = this.GetConfig();

			string rFieldName = string.Empty;
			string prfx = string.Empty;

			Type type = null;

			IEnumerable<FieldInfo> fInfos = null;
			fInfos = GetAttributeFields();
			// A derived GetAttributeFields may return null. The method then falls back to all
			// public fields of Attributes.
			if (fInfos == null)
			{
				type = Attributes.GetType();
				fInfos = type.GetFields();
			}
			Int32 colNumber = -1;
			Int32 colNumberDec = -1;
			prfx = _lPrefix;
			bool withprfx = false;
			if (prfx != string.Empty)
			{
				prfx += "_";
				withprfx = true;
			}
			BusinessConfig.BusinessObjectConfig cnf = null;
			bool hasDecryptedFields = false;
			bool decfieldsEnabled = false;
			if (_BusinessCore.IsDataEncrypted && _Config.UsesDataEncryption)
			{
				// Decrypted values are read only when the session reads encrypted data, the
				// object's config uses encryption, and the row has a "bitencrypted" column that is
				// true. Otherwise the plain column is used.
				if (inObjectData.ColumnMapping.ContainsKey(prfx + "bitencrypted"))
				{
					decfieldsEnabled = true;
					int bitEncryptedPosition = inObjectData.ColumnMapping[prfx + "bitencrypted"];
					bool bitEncrypted = Convert.ToBoolean(inObjectData[bitEncryptedPosition]);
					if (bitEncrypted)
						hasDecryptedFields = true;
				}
			}

			foreach (FieldInfo fInfo in fInfos)
			{
				colNumber = -1;
				colNumberDec = -1;
				rFieldName = fInfo.Name;

				FieldInfo fInfoBase = fInfo;
				string fieldLName;
				// An EnhFieldInfo carries its own lowercase name and the real field to set. The
				// value is always written through the source field.
				if (fInfo is EnhFieldInfo)
				{
					fieldLName = ((EnhFieldInfo)(fInfo)).LName;
					fInfoBase = ((EnhFieldInfo)fInfo).Source;
				}
				else
					fieldLName = fInfo.GetFieldLName();
				BusinessConfig.MappedColumn mCol = null;
				// provedeme zpracovani s pouzitim Column Mapping
				string colName = "*" + prfx + fieldLName;
				string colNameDec = string.Empty;
				if (decfieldsEnabled)
					colNameDec = colName + "_dec";
				if (inObjectData.ColumnMapping.TryGetValue(colName, out colNumber) == false)
					colNumber = -1;

				if (hasDecryptedFields)
					if (inObjectData.ColumnMapping.TryGetValue(colNameDec, out colNumberDec) == false)
						colNumberDec = -1;

				//zde se resi specialni pripady, dohledani prefixu (opet z configu).. na vysku 

				if (colNumber < 0)
				{
					if (cnf == null)
					{
						cnf = this.GetConfig();
					}
					mCol = cnf.FindLowercaseColumn(fieldLName);
					if (mCol == null)
					{
						_ErrorOnDataLoaded = true;
						throw new Exceptions.EAttributesMissing(@"Missing " + rFieldName + " Attribute in Config File for class " + this.GetType().Name + ", Query: " + inObjectData.QueryConfigName);
					}

					string prefixedLName;
					string decprefixedLName = string.Empty;
					if (withprfx)
						prefixedLName = prfx + mCol.LName;
					else
						prefixedLName = mCol.LName;
					if (decfieldsEnabled)
					{
						if (inObjectData.ColumnMapping.ContainsKey(prefixedLName + "_decrypted"))
						{
							decprefixedLName = prefixedLName + "_decrypted";
							if (inObjectData.ColumnMapping.TryGetValue(decprefixedLName, out colNumberDec) == false)
								colNumberDec = -1;
						}
					}
					if (inObjectData.ColumnMapping.TryGetValue(prefixedLName, out colNumber) == false)
					{
						colNumber = -1;
					}
					else
					{
						// The ColumnMapping dictionary is shared by every object filled from the
						// same result set, so additions are locked and checked for duplicates;
						// without the ContainsKey check a second object would make Add throw.
						lock (inObjectData.ColumnMapping)
						{
							if (!inObjectData.ColumnMapping.ContainsKey(colName))
								inObjectData.ColumnMapping.Add(colName, colNumber);
							if (decfieldsEnabled && colNumberDec > -1)
							{
								if (!inObjectData.ColumnMapping.ContainsKey(colNameDec))
									inObjectData.ColumnMapping.Add(colNameDec, colNumberDec);
							}
						}
					}
				}

				try
				{
					if (colNumber < 0)
					{
						System.Diagnostics.Debug.Assert(mCol != null, "Chyba: mCol je prazdny");
						// A missing column is an error only when it is not optional and is either
						// required or the query is not a short-data query. Otherwise the field is
						// given its empty value.
						if (!mCol.IsOptional && (mCol.Required || !inObjectData.OnlyShortData))
						{
							if (this is ISObject)
								throw new Exception(string.Format("ColumnMapping does not contain {0} in isobject query: [{1} {2}]", prfx + mCol.Name, inObjectData.QueryConfigName, inObjectData.TablesToStr()));
							else
								throw new Exception(string.Format("ColumnMapping does not contain {0} in object {1}, query: {2}",
									prfx + mCol.Name, this.GetType().Name, inObjectData.QueryConfigName));
						}
						colNumber = -1;
					}
					if (colNumber > -1)
					{
						Object colData = null;
						// A decrypted column is preferred, but if it is null or DBNull the method
						// falls back to the plain column. A row that is flagged encrypted but has
						// no decrypted value still gets loaded.
						if (hasDecryptedFields && colNumberDec != -1)
							colData = inObjectData[colNumberDec];

						if (!hasDecryptedFields || colData == null || colData == DBNull.Value)
							colData = inObjectData[colNumber];

						// When mCol was not resolved earlier because the starred cache hit, it is
						// looked up now for DB nulls in Int32 and Int64 nullable fields, so
						// optional handling can still apply.
						if (mCol == null && (colData == DBNull.Value || colData == null) &&
							(fInfoBase.FieldType == typeof(Nullable<Int64>) || fInfoBase.FieldType == typeof(Nullable<Int32>)))
						{
							//pokud se blbe podle mColLName najde mCol, refreshneme ji
							if (cnf == null)
								cnf = this.GetConfig();
							mCol = cnf.FindLowercaseColumn(fieldLName);
						}
						if (mCol != null && mCol.IsOptional)
							SetOptionalAttributeValue(fInfoBase, colData, true);
						else
							SetAttributeValue(fInfoBase, colData);
					}
					else
					{
						if (mCol.IsOptional)
							SetOptionalAttributeValue(fInfoBase, null, false);
						else
							SetAttributeValue(fInfoBase, null);
					}

				}
				catch (Exception e)
				{
					// The original error and the wrapped one are both written to the log. The
					// wrapped one adds the query, the column counts and the column list.
					_BusinessCore.MicroCore.WriteError(e, 1);
					_ErrorOnDataLoaded = true;
					string val = string.Format("query:{3}; fields:{0}; mappings:{1}; columns:{2}", inObjectData.Count, inObjectData.ColumnMapping.Count, inObjectData.ColumnsToStr(), inObjectData.QueryConfigName);
					var ctype = this.GetType().ToString();
					Exception baseEx = new Exceptions.EAttributesMissing("Missing " + rFieldName + "Attribute in RecordSet For Object " + ctype + " (" + inObjectData.TablesToStr() + ")\n" + val);
					_BusinessCore.MicroCore.WriteError(baseEx, 1);
					throw baseEx;
				}
			}
			// The object is marked UNCHANGED only after every field has loaded. Any exception
			// above leaves the previous state in place.
			_SaveState = EnumSaveState.UNCHANGED;
		}

		/// <summary>
		/// Compares the specified compare object.
		/// </summary>
		/// <param name="CompareObject">The compare object.</param>
		/// <returns></returns>
		public virtual bool Compare(BaseBusinessObject CompareObject)
		{
			if (CompareObject == this)
				return true;
			else if (CompareObject == null)
				return false;
			else if (CompareObject.GetType() != this.GetType())
					return false;
			else
			{
				{
					// Two distinct instances are equal only when they have the same type and the
					// same key, and that key is not Int32.MinValue. Unsaved objects therefore
					// never match each other.
					if (!(CompareObject.PrimaryKey == int.MinValue))
					{
						if (CompareObject.PrimaryKey == this.PrimaryKey)
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Compares the primary key objects.
		/// </summary>
		/// <param name="CompareObject">The compare object.</param>
		protected virtual void ComparePrimaryKeyObjects(BaseBusinessObject CompareObject)
		{
			if (_Config == null)
				_Config = this.GetConfig();

			AssignObjects();

			FieldInfo fInfo;

			foreach (var mcol in _Config.MappedColumns)
			{
				if (mcol.IsPrimaryKey && mcol.AssocPropertyByForeignKey != string.Empty)
				{
					fInfo = this.Attributes.GetType().GetField(mcol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

					// Primary-key parts that come from an associated object must already be
					// assigned. Int32.MinValue here means they were not, and an exception is
					// thrown.
					if ((Int32)fInfo.GetValue(this.Attributes) == Int32.MinValue)
					{
						throw new Exceptions.EPrimaryObjectsNotAssigned(fInfo.Name);
					}
				}
			}
		}

		protected virtual void SetAttributeValue(FieldInfo fInfo, object colData)
		{
			// A value counts as empty only when it is null or DBNull. Int32 and string values
			// never take this branch, whatever they hold.
			if (!(colData is System.Int32)
					&& !(colData is string)
						&& (colData == DBNull.Value || colData == null))
			{
				if (fInfo.FieldType == typeof(Nullable<Int64>)
						|| fInfo.FieldType == typeof(Nullable<Int32>)
							|| fInfo.FieldType == typeof(Nullable<bool>)
							|| fInfo.FieldType == typeof(Nullable<DateTime>)
								|| fInfo.FieldType == typeof(Nullable<Int16>)
								|| fInfo.FieldType == typeof(Nullable<double>))
				{
					fInfo.SetValue(Attributes, null);
				}
				else
				{
					switch (Type.GetTypeCode(fInfo.FieldType))
					{
						// Empty Int32 and Int64 fields both get Int32.MinValue, which the rest of
						// the class treats as "no key". Compare and ComparePrimaryKeyObjects test
						// for this value.
						case TypeCode.Int32:
						case TypeCode.Int64:
							// Int32.MinValue is boxed as an Int32; FieldInfo.SetValue widens it
							// for an Int64 field.
							fInfo.SetValue(Attributes, Int32.MinValue);
							break;
						case TypeCode.Int16:
							fInfo.SetValue(Attributes, (Int16)0);
							break;
						case TypeCode.DateTime:
							fInfo.SetValue(Attributes, DatabaseLayer.DBEngine.DATETIME_NULL_VALUE);
							break;
						case TypeCode.String:
							fInfo.SetValue(Attributes, String.Empty);
							break;
						case TypeCode.Boolean:
							fInfo.SetValue(Attributes, false);
							break;
					}
				}
			}
			else
			{
				// bol musi byt vyresen specialne, protoze fakticke DBNULL je pouze jedna hodnota
				// v tom pripade (required=0, defValue = 0), bych ho zustavava rozpoznat
				if (fInfo.FieldType == typeof(Nullable<Boolean>))
				{
					// A Nullable<bool> field keeps the real database value, so false and "not set"
					// stay different. This cast expects colData to be a boxed bool.
					Nullable<Boolean> nval = new Nullable<Boolean>((bool)colData);
					fInfo.SetValue(Attributes, nval);
				}
				else
				{
					Object newVal = colData;

					if (colData != null)
					{
						Type baseType = fInfo.FieldType;
						// A nullable field type is unwrapped so that, for example, an Int64 column
						// value is converted to Int32 for an int? field.
						if (Nullable.GetUnderlyingType(baseType) is Type)
							baseType = Nullable.GetUnderlyingType(baseType);
						if (colData.GetType() != baseType)
						{
							//probublo srovnani typu pro nullable Int32 a Int32
							newVal = Convert.ChangeType(colData, baseType);
						}
					}
					fInfo.SetValue(Attributes, newVal);
				}
			}
		}

		/// <summary>
		/// solves settings for optional attribute fields
		/// </summary>
		/// <param name="fInfo"></param>
		/// <param name="colData"></param>
		/// <param name="nullIsValid"></param>
		protected virtual void SetOptionalAttributeValue(FieldInfo fInfo, object colData, bool nullIsValid)
		{
			if (!(colData is System.Int32)
					&& !(colData is string)
						&& (colData == DBNull.Value || colData == null))
			{
				// For optional nullable integer fields, nullIsValid separates "column present but
				// DB null" (stored as Int32.MinValue) from "column absent" (stored as null).
				if (fInfo.FieldType == typeof(Nullable<Int64>) || fInfo.FieldType == typeof(Nullable<Int32>))
				{
					if (nullIsValid)
					{
						if (fInfo.FieldType == typeof(Nullable<Int64>))
							fInfo.SetValue(Attributes, Convert.ToInt64(Int32.MinValue));
						else
							fInfo.SetValue(Attributes, Int32.MinValue);
					}
					else
						fInfo.SetValue(Attributes, null);
					return;
				}
			}
			// jineho typu nez Nullable pro INT a probehlo, dosetnu hodnotu...
			SetAttributeValue(fInfo, colData);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="Name">The name.</param>
		/// <param name="NewValue">The new value.</param>
		/// <exception cref="Quaretix.InShop.Misc.Exceptions.EObjectIsNull"></exception>
		public virtual void SetValue(String Name, Object NewValue)
		{
			char[] sep = { '.' };
			String[] fNames = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

			string prName = String.Empty;
			object PreviousO = this;
			PropertyInfo lastPropInfo = null;
			object O = null;
			for (int i = 0; i < fNames.Length; i++)
			{
				prName = fNames[i].Trim();
				// The property info is looked up on the object reached so far.
				lastPropInfo = this.GetPropertyInfo(PreviousO, prName);
				if (i == fNames.Length - 1)
				{
					// The last path segment is written on the object reached so far.
					SetPInfoValue(lastPropInfo, PreviousO, NewValue, null);

				}
				else
				{
					O = null;
					if (this.GetPropertyInfo(PreviousO, prName) != null)
						O = GetObject(PreviousO, prName);

					if (O == null)
						throw new Exceptions.EObjectIsNull(prName);

					PreviousO = O;
				}
			}
		}

		/// <summary>
		/// Returns the value of a property given by a dot separated path.
		/// </summary>
		/// <param name="Name">Dot separated path to the property.</param>
		/// <returns>Value of the property</returns>
		public virtual Object GetValue(String Name)
		{
			var beforetoper = DateTime.Now;

			char[] sep = { '.' };
			string[] fNames = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

			string prName = string.Empty;
			object PreviousO = this;
			object O = null;
			for (int i = 0; i < fNames.Length; i++)
			{
				prName = fNames[i].Trim();
				int itemIndex = -1;
				string strItemIndex = string.Empty;
				// A trailing "[n]" selects by integer index. When it is not a number, such as
				// "[abc]", the text is passed to a string indexer.
				if (prName.EndsWith("]"))
				{
					itemIndex = GetIndexFromPropertyName(ref prName);
					if (itemIndex == -1)
						strItemIndex = GetStrIndexFromPropertyName(ref prName);
				}
				if (this.GetPropertyInfo(PreviousO, prName) != null)
				{
					O = GetObject(PreviousO, prName);

					if (O is Modules.InShopCollection &&
						(itemIndex != -1 || (!String.IsNullOrEmpty(strItemIndex))))
					{
						Modules.InShopCollection col = (O as Modules.InShopCollection);
						// An index outside 0 to Count-1 ends the path with null instead of
						// throwing.
						if (itemIndex > -1 && itemIndex < col.Count)
							O = col[itemIndex];
						else if (!String.IsNullOrEmpty(strItemIndex) && col.Count > 0)
						{
							var indexer = col.GetType().GetProperty("Item", new Type[] { typeof(string) });
							if (indexer != null)
							{
								O = indexer.GetValue(col, new object[] { strItemIndex });
							}
						}
						else
							O = null;
					}
					else if (O != null && !String.IsNullOrEmpty(strItemIndex))
					{
						var indexer = O.GetType().GetProperty("Item", new Type[] { typeof(string) });
						if (indexer != null)
						{
							O = indexer.GetValue(O, new object[] { strItemIndex });
						}
					}
				}
				else
				{
					//pokud je to CBO a nema property s danym nazvem, tak se mrkne, jestli maji omezeni
					if (PreviousO is BaseBusinessObject)
					{
						var pbbo = PreviousO as BaseBusinessObject;
						// When the property is missing, a constraint with the same name is
						// returned at once and the rest of the path is ignored.
						if (pbbo.HasConstraint(prName))
							return pbbo.GetConstraintValue(prName);
					}
					O = null;
					if (prName.ToLower().StartsWith("constraint:") && PreviousO is BaseBusinessObject)
					{
						// 11 is the length of "constraint:", so "constraint:Size" looks up "Size".
						string constraintName = prName.Substring(11);
						var pbbo = PreviousO as BaseBusinessObject;
						O = pbbo.GetConstraintValue(constraintName);
					}
				}

				if (O == null)
				{
					//konec cesty nevede k hodnote
					break;
				}
				PreviousO = O;
			}
			var Milliseconds = DateTime.Now - beforetoper;
			// Lookups slower than 100 ms are logged with the path and the elapsed time.
			if (Milliseconds.TotalMilliseconds > 100)
				LogEvaluateTag(Name, Milliseconds.TotalMilliseconds);
			return O;
		}

		/// <summary>
		/// Gets the index from property name.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		private static string GetStrIndexFromPropertyName(ref string property)
		{
			int idx = property.IndexOf('[');
			if (idx == -1 || !property.EndsWith("]"))
				return string.Empty;
			else
			{
				string itemIndex = property.Substring(idx);
				string baseProperty = property.Substring(0, idx);
				// This strips the surrounding brackets: "Items[abc]" gives "abc" and leaves
				// "Items" in property.
				itemIndex = itemIndex.Substring(1, itemIndex.Length - 2);
				property = baseProperty;
				return itemIndex;
			}

		}

		/// <summary>
		/// Gets the file index from property name.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		private static int GetIndexFromPropertyName(ref string property)
		{
			int idx = property.IndexOf('[');
			if (idx == -1 || !property.EndsWith("]"))
				return -1;
			else
			{
				string itemIndex = property.Substring(idx);
				string baseProperty = property.Substring(0, idx);
				itemIndex = itemIndex.Substring(1, itemIndex.Length - 2);
				int intIndex = -1;
				// The base property name is trimmed only when the index parses. Otherwise the name
				// is left whole for GetStrIndexFromPropertyName.
				if (Int32.TryParse(itemIndex, out intIndex))
					property = baseProperty;
				else
					intIndex = -1;
				return intIndex;
			}
		}

		/// <summary>
		/// Gets the property information ex - returns false if error
		/// </summary>
		/// <param name="Name">The name.</param>
		/// <returns></returns>
		public PropertyInfo GetPropertyInfoEx(String Name)
		{
			char[] sep = { '.' };
			String[] fNames = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

			string prName = String.Empty;
			Type PreviousType = this.GetType();
			PropertyInfo pInfo = null;
			for (int i = 0; i < fNames.Length; i++)
			{
				prName = fNames[i].Trim();
				pInfo = GetPropertyInfoEx(PreviousType, prName);

				if (pInfo == null)
				{
					//konec cesty nevede k hodnote
					break;
				}
				PreviousType = pInfo.PropertyType;
			}
			return pInfo;
		}

		/// <summary>
		/// Gets the property information ex - returns false if error.
		/// </summary>
		/// <param name="ParentObject">The parent object.</param>
		/// <param name="Name">The name.</param>
		/// <returns></returns>
		public PropertyInfo GetPropertyInfoEx(Type ParentObject, String Name)
		{
			try
			{
				return ParentObject.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			}
			catch (Exception ex)
			{
				ex.Data.Add("Type", ParentObject.Name);
				ex.Data.Add("PropertyName", Name);
				throw;
			}
		}

		/// <summary>
		/// Log time of evaluation of current tag
		/// </summary>
		/// <param name="Name">Name of a tag</param>
		/// <param name="msec">miliseconds spent on evaluation</param>
		private void LogEvaluateTag(string Name, double msec)
		{
			Logging.MessageLogRequest req = new Logging.MessageLogRequest(LOG_PRIORITY_OF_TAG, "Function GetValue: " + Name + " : total time:" + msec.ToString());
			req.LogFileID = Logging.LogFileIdentifier.INSHOP_FATAL_ERROR;
			req.RequestType = Logging.LogRequestType.ADD_MESSAGE;
			req.UserID = _BusinessCore.UserSession.IDAccount;
			this._BusinessCore.LogModule.WriteMessage(req);
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <param name="parentType">The parent type.</param>
		/// <param name="Name">The name.</param>
		/// <returns></returns>
		public static Type GetPropertyType(Type parentType, String Name)
		{
			char[] sep = { '.' };
			String[] fNames = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

			string prName = String.Empty;
			Type O = null;

			for (int i = 0; i < fNames.Length; i++)
			{
				prName = fNames[i].Trim();
				O = GetPropertyTypeIn(parentType, prName);

				if (O == null)
				{
					//konec cesty nevede k hodnote
					break;
				}
				parentType = O;
			}

			return O;
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <param name="parentType">The parent type.</param>
		/// <param name="Name">The name.</param>
		/// <returns></returns>
		public static Type GetPropertyTypeEx(Type parentType, String Name)
		{
			char[] sep = { '.' };
			String[] fNames = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

			string prName = String.Empty;
			Type resultType = null;

			for (int i = 0; i < fNames.Length; i++)
			{
				prName = fNames[i].Trim();
				resultType = GetPropertyTypeInEx(parentType, prName);

				if (resultType == null)
				{
					//konec cesty nevede k hodnote
					break;
				}
				parentType = resultType;
			}

			return resultType;
		}

		/// <summary>
		/// Gets the type of the property ex.
		/// pro ziskani atributu z nejakeho hlubsiho typu, je nutne ho nejdrive ziskat pokazde..
		/// je to takova smycka - jak to ziskat bez instanciace objektu
		/// </summary>
		/// <param name="ParentType">Parent Object type</param>
		/// <param name="Name">Name of the property</param>
		/// <returns></returns>
		private static Type GetPropertyTypeInEx(Type ParentType, String Name)
		{
			Type resultType = null;
			PropertyInfo PInfo = ParentType.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			if (PInfo != null)
				resultType = PInfo.PropertyType;
			else
			{
				resultType = null;
			}
			return resultType;
		}

		/// <summary>
		/// Gets the type of the property in.
		/// pro ziskani atributu z nejakeho hlubsiho typu, je nutne ho nejdrive ziskat pokazde..
		/// je to takova smycka - jak to ziskat bez instanciace objektu
		/// </summary>
		/// <param name="ParentType">Parent Object type</param>
		/// <param name="Name">Name of the property</param>
		/// <returns></returns>
		private static Type GetPropertyTypeIn(Type ParentType, String Name)
		{
			Type resultType = null;
			PropertyInfo PInfo = ParentType.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			if (PInfo != null)
				resultType = PInfo.PropertyType;
			else
			{

				// Unlike GetPropertyTypeInEx, an unknown name throws here instead of returning
				// null.
				Exception ex = new Exceptions.EPropertyNotFound();
				ex.Data.Add("ParentType", ParentType.Name);
				ex.Data.Add("Name", Name);
				throw ex;
			}
			return resultType;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="parentObject"></param>
		/// <param name="pInfo"></param>
		/// <returns></returns>
		protected object GetObject(Object parentObject, PropertyInfo pInfo)
		{
			Object O = null;
			if (pInfo != null && pInfo.CanRead)
				O = pInfo.GetValue(parentObject, null);
			return O;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="parentObject"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		protected virtual object GetObject(Object parentObject, String name)
		{
			Object O = null;
			PropertyInfo pInfo = GetPropertyInfo(parentObject, name);
			if (pInfo != null && pInfo.CanRead)
				O = pInfo.GetValue(parentObject, null);
			else
			{
				Exception ex = new Exceptions.EPropertyNotFound(name);
				ex.Data.Add("name", name);
				throw ex;
			}
			return O;
		}

		// vnitrni hodnota, je identifikatorem u kazdeho objektu, zustava pri jeho klonovani, pokud se pretipuje bude chtit uplne novou hodnotu teto statiky
		// prepsat klonovani na funkci AttachObject, ktera bude predavat i objekt a pak se bude taky zadat nove InstanceID
		System.Guid _InstanceID = System.Guid.NewGuid();
		/// <summary>
		/// Parent collection of this object
		/// </summary>
		protected BasicCollection _ParentCollection = null;
		/// <summary>
		/// Index position in Collection
		/// </summary>
		protected Int32 _CollectionIndex = Int32.MinValue;
		/// <summary>
		/// Stav v jakem se objektu nachazi
		/// </summary>
		protected EnumSaveState _SaveState = EnumSaveState.UNREAD;
		/// <summary>
		/// Last saved state of the object
		/// </summary>
		protected EnumSaveState _LastSaveState = EnumSaveState.UNREAD;
		/// <summary>
		/// Sign object as a lastly inserter
		/// </summary>
		protected bool _IsNewObject = false;
		/// <summary>
		/// Indikator, ze objekt byl BEZ nastaveni stavu vytvoren ve stavu INSERTED (tzn. loadovan)
		/// </summary>
		protected EnumSaveState? _origSaveState;

		/// <summary>
		/// Dedikovana konfigurace objektu
		/// </summary>
		/// <remarks>
		/// Odkazuje plnohodnotny element na kofigruraci daneho objektu.
		/// Sam obsahuje odkaz na configuracni centrum a odtud se taky ziskava.
		/// PRi prvnim pristupu dojde k nacteni jednotlivych configuraci a jejich inicializaci
		/// </remarks>
		private BusinessConfig.BusinessObjectConfig _Config = null;

		/// <summary>
		/// Data natahnuta z databaze
		/// </summary>
		protected MicroCore.ObjectData _ObjectData = null;
		/// <summary>
		/// Data language read in from database
		/// </summary>
		protected int _ObjectDataLang = -1;
		/// <summary>
		/// Current prefix of table
		/// </summary>
		protected string _Prefix = string.Empty;
		/// <summary>
		/// Lowercased prefix
		/// </summary>
		protected string _lPrefix = string.Empty;
		/// <summary>
		/// Podilec stromu nazev
		/// </summary>
		protected string ox = string.Empty;
		/// <summary>
		/// enables change logging for exact objects
		/// </summary>
		protected bool _logChangesEnabled = false;
		/// <summary>
		/// Data loaded with error
		/// </summary>
		private bool _ErrorOnDataLoaded = false;
		/// <summary>
		/// zakazani odstraneni ze zakladni kolekce
		/// nekdy se toto deje nezadoucne napr pri smazani po delete state a ruzne copy v kolekcich odkudud bude pozadovat te nejcerstvejsi data
		/// </summary>
		protected bool _removeFromCacheDisabled = false;
		/// <summary>
		/// indikuje probihajici SAVING
		/// dodano z toho duvodu, ze pri provadeni rekurzivnich dotazu pomoci pytani se na datum zmeny objektu,
		/// v ktere dojde k save objektu, se opet entita zparsuje, protoze se daji i updatovat jeho atributy (save the world)
		/// a datum spraveny perlem bude v dalsi smycce nastaven jako novy stav objektu
		/// </summary>
		private bool _saving = false;

		/// <summary>
		/// Seznam (kolekce) vnitřních objektů.
		/// </summary>
		protected List<BaseBusinessObject> _innerObjects = new List<BaseBusinessObject>();
		/// <summary>
		/// Seznam (kolekce) kolekcí vnitřních objektů.
		/// </summary>
		protected List<BasicCollection> _innerCollections = new List<BasicCollection>();

		bool _restoringSaveState = false;

		protected bool _IsDeleted = false;
		/// <summary>
		/// 
		/// </summary>
		private SaveInfos _SaveInfos = null;
		/// <summary>
		/// Informuje objektu o zmene
		/// </summary>
		protected SaveInfos _PropsSaveInfos = null;

		/// <summary>
		/// item identity object
		/// </summary>
		protected BaseIdentity _Identity = null;
		/// <summary>
		/// trigger of non binding property exeption
		/// </summary>
		private bool _ObjectNotValid = false;

		#region przednastrojovani - dedeni a pretezovani

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseBusinessObject"/> class.
		/// </summary>
		/// <param name="inBusinessCore">The in business core.</param>
		protected BaseBusinessObject(BusinessCore inBusinessCore)
		{
			// A newly built object starts as INSERTED. AssignDataFromObjectData later sets
			// UNCHANGED for objects loaded from the database.
			_SaveState = EnumSaveState.INSERTED;
			_BusinessCore = inBusinessCore;
			CreateAttributes();
		}

		#endregion
	}
}
