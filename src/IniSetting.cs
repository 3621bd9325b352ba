/*
 * Stores named string settings in three layers: basic, merchant and forced. Each row is a
 * SettingAttrs that belongs to a SettingHolder. SettingHolder creates each layer's collection on
 * first use and merges the layers into one cached, case-insensitive dictionary in which later
 * layers override earlier ones. Its typed getters read from that dictionary and fall back to a
 * default when a value is missing or cannot be parsed. The merchant and forced setters add or
 * update rows, then either patch the cached view or drop it so it is rebuilt. Saving writes the
 * holder first and then each layer collection that was created; the holder counts as updated when
 * any layer has changes.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Holds the stored fields of one setting row, with IDRow as the primary key. int.MinValue in
    /// the ID fields means no value yet, the same marker SettingAttrs stores for a null holder.
    /// </summary>
    internal class SettingAttrsAttributes : MicroCore.BaseAttributes
    {
        public int IDRow = int.MinValue;
        public int IDSettingHolder = int.MinValue;
        /// <summary>
        /// SettingLevel keeps an EnumSettingLevel as a short; SettingAttrs casts it to and from the
        /// enum.
        /// </summary>
        public Int16 SettingLevel = 0;
        public string Name = String.Empty;
        public string Value = String.Empty;

        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }
        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }
    }

    /// <summary>
    /// One name/value setting at one level of a SettingHolder. The holder's three collections
    /// contain these rows, and the holder reads only their Name and Value when it merges the
    /// layers.
    /// </summary>
    public class SettingAttrs : BaseBusinessObject
    {
        private SettingAttrsAttributes _Attributes = new SettingAttrsAttributes();
        /// <summary>
        /// Caches the resolved holder object, while the holder ID in _Attributes is the stored
        /// link.
        /// </summary>
        private SettingHolder _SettingHolder = null;

        public SettingAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <exclude/>
        public SettingAttrs(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal SettingAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// SettingHolder uses this for new merchant, forced and cloned rows. Holder, level and
        /// holder ID are set before Name and Value, so a new row already points at its holder and
        /// layer when it is added.
        /// </summary>
        internal SettingAttrs(BusinessCore inBusinessCore, SettingHolder settingHolder, EnumSettingLevel level)
            : base(inBusinessCore)
        {
            this.SettingHolder = settingHolder;
            this._Attributes.SettingLevel = (short)level;
            this._Attributes.IDSettingHolder = settingHolder.IDSettingHolder;
        }

        /// <exclude/>
        public SettingAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <exclude/>
        public SettingAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public int IDRow
        {
            get { return this._Attributes.IDRow; }
        }

        public string Name
        {
            get
            {
                this.CheckAttributes("Name");
                return this._Attributes.Name;
            }
            set
            {
                this._Attributes.Name = SetAttrribute(ref this._Attributes.Name, value, "Name");
            }
        }

        public string Value
        {
            get
            {
                this.CheckAttributes("Value");
                return this._Attributes.Value;
            }
            set
            {
                this._Attributes.Value = SetAttrribute(ref this._Attributes.Value, value, "Value");
            }
        }

        /// <summary>
        /// Read-only here; the holder ID changes only through the SettingHolder property or the
        /// constructor that takes a holder.
        /// </summary>
        public int IDSettingHolder
        {
            get
            {
                this.CheckAttributes("IDSettingHolder");
                return this._Attributes.IDSettingHolder;
            }
        }

        public EnumSettingLevel SettingLevel
        {
            get
            {
                this.CheckAttributes("SettingLevel");
                return (EnumSettingLevel)this._Attributes.SettingLevel;
            }
            set
            {
                this.CheckAttributes("SettingLevel");
                Int16 a = this._Attributes.SettingLevel;
                this._Attributes.SettingLevel = this.SetAttrribute(ref a, (Int16)value, "SettingLevel");
            }
        }

        public SettingHolder SettingHolder
        {
            get
            {
                return this._SettingHolder = (SettingHolder)this.GetPropertyValue("SettingHolder", this._SettingHolder, this.IDSettingHolder);
            }
            // Passing a null holder stores int.MinValue as the holder ID.
            set
            {
                this._SettingHolder = (SettingHolder)this.SetProperty(this._SettingHolder, value, ref this._Attributes.IDSettingHolder, value == null ? int.MinValue : value.IDSettingHolder);
            }
        }

        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }
    }


    public class SettingHolder : BaseBusinessObject
    {
        private SettingBasicAttrsCollection _BasicAttrs;
        private SettingMerchantAttrsCollection _MerchantAttrs;
        private SettingForcedAttrsCollection _ForcedAttrs;

        /// <summary>
        /// This field has no initializer and is assigned only in CreateAttributes, so
        /// IDSettingHolder and Attributes need that override to have run.
        /// </summary>
        private SettingHolderAttributes _Attributes;
        protected override void CreateAttributes()
        {
            this._Attributes = new SettingHolderAttributes();
        }
        protected override MicroCore.BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        /// <summary>
        /// The merged view of all three layers. AllAttrs builds it on first read, SetMerchantAttr
        /// and SetForcedAttr patch it, and RemoveMerchantAttr drops it; null means not built yet.
        /// </summary>
        Dictionary<string, string> _AllAttrs = null;

        private class SettingHolderAttributes : MicroCore.BaseAttributes
        {
            public int IDSettingHolder = int.MinValue;

            public override int GetPrimaryKey()
            {
                return this.IDSettingHolder;
            }
            public override void SetPrimaryKey(int Value)
            {
                this.IDSettingHolder = Value;
            }
        }

        public SettingHolder(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <exclude/>
        public SettingHolder(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public SettingHolder(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDSettingHolder
        {
            get { return this._Attributes.GetPrimaryKey(); }
        }

        public Dictionary<string, string> AllAttrs
        {
            get
            {
                // Layers are copied in the order basic, merchant, forced, and each assignment
                // overwrites the same key, so forced beats merchant and merchant beats basic. Keys
                // compare case-insensitively: a basic 'Currency' and a merchant 'currency' end up
                // as one entry holding the merchant value.
                if (this._AllAttrs == null)
                {
                    this._AllAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    ReadBasicAttrs(ref this._AllAttrs);
                    for (int i = 0; i < this.MerchantAttrs.Count; i++)
                    {
                        this._AllAttrs[this.MerchantAttrs[i].Name] = this.MerchantAttrs[i].Value;
                    }
                    for (int i = 0; i < this.ForcedAttrs.Count; i++)
                    {
                        this._AllAttrs[this.ForcedAttrs[i].Name] = this.ForcedAttrs[i].Value;
                    }
                }
                return this._AllAttrs;
            }
        }

        private void ReadBasicAttrs(ref Dictionary<string, string> allAttrs)
        {
            // Reading the BasicAttrs property creates the basic collection if it does not exist
            // yet.
            for (int i = 0; i < this.BasicAttrs.Count; i++)
            {
                allAttrs[this.BasicAttrs[i].Name] = this.BasicAttrs[i].Value;
            }
        }

        public string[] GetAttrArray(string name)
        {
            // The value is lowercased and split on ';' with empty parts dropped, so 'A;;b;' gives
            // ['a', 'b']. A missing name gives an empty array rather than null.
            if (this.AllAttrs.ContainsKey(name))
                return this.AllAttrs[name].ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            else return new string[0];
        }

        public string GetAttr(string name)
        {
            return GetAttr(name, string.Empty);
        }

        public string GetAttr(string name, string defValue)
        {
            // A name that is present but holds null also yields defValue; an empty string is
            // returned unchanged.
            if (this.AllAttrs.ContainsKey(name))
            {
                string s = this.AllAttrs[name];
                return s == null ? defValue : s;
            }
            else 
                return defValue;
        }

        public bool GetBoolAttr(string name, bool defValue)
        {
            string v = GetAttr(name);
            // A missing or empty value gives defValue. Otherwise only '1'/'true' and '0'/'false'
            // in any letter case are recognised; 'yes', or 'true' with surrounding spaces, returns
            // defValue.
            if (string.IsNullOrEmpty(v)) return defValue;
            else
            {
                v = v.ToLower();
                if (v == "1" || v == "true")
                    return true;
                else if (v == "0" || v == "false")
                    return false;
                else return defValue;
            }
        }

        /// <summary>
        /// vraci decimal hodnotu zadaneho nastaveni; vraci defValue, kdyz neexistuje nebo nejde prevest na cislo
        /// (kvuli testum; misto GetAttr(x, defValue))
        /// </summary>
        public decimal GetDecimalAttr(string name, decimal defValue)
        {
            string v = GetAttr(name);
            if (string.IsNullOrEmpty(v)) return defValue;
            else
            {
                decimal retDouble = defValue;
                // The text goes through StaticFunctions.ConvertToDouble and is then cast to
                // decimal. Any exception from either step leaves defValue, including the
                // OverflowException the cast throws for a double outside decimal's range.
                try
                {
                    retDouble = (decimal)Quaretix.InShop.Misc.General.StaticFunctions.ConvertToDouble(v);                    
                }
                catch
                {
                    //chyba PF => nechame retDouble na defValue!
                    retDouble = defValue;
                }
                return retDouble;
            }
        }

        /// <summary>
        /// vraci double hodnotu zadaneho nastaveni; vraci defValue, kdyz neexistuje nebo nejde prevest na double
        /// (kvuli testum; misto GetAttr(x, defValue))
        /// </summary>
        public double GetDoubleAttr(string name, double defValue)
        {
            string v = GetAttr(name);
            if (string.IsNullOrEmpty(v)) return defValue;
            else
            {
                double retDouble = defValue;
                // double.TryParse uses the current culture, so the decimal separator follows it.
                // On failure TryParse sets retDouble to 0, which is why defValue is returned
                // explicitly instead of retDouble.
                if (!double.TryParse(v, out retDouble))
                    return defValue;
                else
                    return retDouble;
            }            
        }

        /// <summary>
        /// Nastavi obchodnikovo nastaveni hodnotou value na uroven obchodnika
        /// </summary>
        public void SetMerchantAttr(string name, double value)
        {
            // The 'r' round-trip format writes enough digits for GetDoubleAttr to parse back the
            // same double under the same culture. For example, 1.0/3 is stored with all of its
            // digits, not as a rounded short form.
            this.SetMerchantAttr(name, value.ToString("r"));
        }

        public void SetMerchantAttr(string name, bool value)
        {
            // Writes '1' or '0', which are forms GetBoolAttr recognises.
            if (value)
                this.SetMerchantAttr(name, "1");
            else
                this.SetMerchantAttr(name, "0");
        }

        public void SetMerchantAttr(string name, string value)
        {
            // An existing merchant row with this name is reused and only its Value changes;
            // otherwise a new row is created at MERCHANT level with this holder as owner.
            SettingAttrs item = this.MerchantAttrs.FindByName(name);
            if (item != null)
                item.Value = value;
            else
            {
                item = new SettingAttrs(this._BusinessCore, this, EnumSettingLevel.MERCHANT);
                item.Name = name;
                item.Value = value;
                this.MerchantAttrs.Add(item);
            }
            // The cached merged view is patched only if it has already been built and no forced
            // value hides the merchant one. Otherwise it is built fresh on next read.
            if (this._AllAttrs != null && this.ForcedAttrs.FindByName(name) == null)
            {
                this._AllAttrs[name] = value;
            }
        }

        public void RemoveMerchantAttr(string name)
        {
            SettingAttrs item = this.MerchantAttrs.FindByName(name);
            // The entry is removed from the merchant collection and the merged cache is dropped, so
            // that a basic or forced value of the name shows again.
            this.MerchantAttrs.Remove(item);
            if (_AllAttrs != null)
                this._AllAttrs = null;
        }

        public void SetForcedAttr(string name, string value)
        {
            // As with merchant values, an existing forced row is reused, and a new row is created
            // only when FindByName returns null.
            SettingAttrs item = this.ForcedAttrs.FindByName(name);
            if (item != null)
                item.Value = value;
            else
            {
                item = new SettingAttrs(this._BusinessCore, this, EnumSettingLevel.FORCED);
                item.Name = name;
                item.Value = value;
                this.ForcedAttrs.Add(item);
            }
            // A forced value is the top layer, so an already built merged view takes it as it is.
            if (this._AllAttrs != null)
                this._AllAttrs[name] = value;
        }

        /// <summary>
        /// Each layer collection is created on first read with this holder as its owner. Assigning
        /// a collection replaces it and leaves an already built AllAttrs unchanged.
        /// </summary>
        [ExchangeAttrs(true, "SettingHolder")]
        public SettingBasicAttrsCollection BasicAttrs
        {
            get
            {
                if (this._BasicAttrs == null)
                {
                    this._BasicAttrs = new SettingBasicAttrsCollection(this._BusinessCore, "SettingBasicAttrs", this);
                }
                return this._BasicAttrs;
            }
            set
            {
                this._BasicAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder")]
        public SettingMerchantAttrsCollection MerchantAttrs
        {
            get
            {
                if (this._MerchantAttrs == null)
                {
                    this._MerchantAttrs = new SettingMerchantAttrsCollection(this._BusinessCore, "SettingMerchantAttrs", this);
                }
                return this._MerchantAttrs;
            }
            set
            {
                this._MerchantAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder")] 
        public SettingForcedAttrsCollection ForcedAttrs
        {
            get
            {
                if (this._ForcedAttrs == null)
                {
                    this._ForcedAttrs = new SettingForcedAttrsCollection(this._BusinessCore, "SettingForcedAttrs", this);
                }
                return this._ForcedAttrs;
            }
            set
            {
                this._ForcedAttrs = value;
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The holder's own fields are saved before the layers. A layer whose field is still
            // null was never read or assigned, has nothing to write, and is skipped.
            base.SaveAttrs(CheckVersion);
            if (this._BasicAttrs != null) this._BasicAttrs.SaveCollection(CheckVersion);
            if (this._MerchantAttrs != null) this._MerchantAttrs.SaveCollection(CheckVersion);
            if (this._ForcedAttrs != null) this._ForcedAttrs.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState iResult = base.GetPropertiesState();
            // Each layer writes its save info. If any layer reports something other than UNCHANGED
            // the holder becomes UPDATED; otherwise the base state stands.
            iResult = (this.WriteCollectionToSaveInfos(this._BasicAttrs, "BasicAttrs") == EnumSaveState.UNCHANGED) ? iResult : EnumSaveState.UPDATED;
            iResult = (this.WriteCollectionToSaveInfos(this._MerchantAttrs, "MerchantAttrs") == EnumSaveState.UNCHANGED) ? iResult : EnumSaveState.UPDATED;
            iResult = (this.WriteCollectionToSaveInfos(this._ForcedAttrs, "ForcedAttrs") == EnumSaveState.UNCHANGED) ? iResult : EnumSaveState.UPDATED;
            return iResult;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Registers the three layer fields as they are right now, without creating any that
            // have not been read.
            this.RegisterInnerCollection(this._BasicAttrs);
            this.RegisterInnerCollection(this._MerchantAttrs);
            this.RegisterInnerCollection(this._ForcedAttrs);
        }

        /// <summary>
        /// Provede vychozi kopirovani objektu protiheho zadanemu target objektu.
        /// Provadi vychozi kopirovani objektu protiheho, pote vytvori novou collection-holder-attributes 
        /// a prida je target objektu a pomoci teto kolekce CloneItem
        /// </summary>
        /// <param name="target"></param>
        /// <param name="omitFields">pole nazvu atributu, ktere se nemaji kopirovat (jmeno pro jakoukoliv tridu, jmeno tridy pro konkretni tridu)</param>
        /// <returns>vraci referenci na target</returns>
        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            base.CloneItem(target, omitFields);
            // target must be a SettingHolder, because dest is used below without a null check.
            SettingHolder dest = target as SettingHolder;
            // Basic and merchant rows are copied into new rows created on dest with the matching
            // level; forced rows are not copied by this method. Each new row is added to dest
            // before CloneItem fills in its fields from the source row.
            for (int i = 0; i < this.BasicAttrs.Count; i++)
            {
                SettingAttrs p = this.BasicAttrs[i];
                SettingAttrs n = new SettingAttrs(this._BusinessCore, dest, EnumSettingLevel.BASIC);
                dest.BasicAttrs.Add(n);
                p.CloneItem(n);
            }
            for (int i = 0; i < this.MerchantAttrs.Count; i++)
            {
                SettingAttrs p = this.MerchantAttrs[i];
                SettingAttrs n = new SettingAttrs(this._BusinessCore, dest, EnumSettingLevel.MERCHANT);
                dest.MerchantAttrs.Add(n);
                p.CloneItem(n);
            }
            return target;
        }
    }
}
