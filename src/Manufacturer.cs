/*
 * A manufacturer keeps its own id, name, logo path, logo picture id and link in a
 * ManufacturerAttributes record, while language-specific texts come through the LangISObjectBase
 * base, where a language record is optional. Each property reads or writes that record. The
 * picture methods route the "logo" property to Logo and IDLogo and pass any files property to the
 * base. ReUpdateFilePaths normalizes the logo path and saves, and PictureExists asks a stored
 * procedure whether a named picture of a given type exists for this manufacturer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.MicroCore;
using System.IO;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attribute record of a manufacturer; its primary key is IDManufacturer, and the string fields
    /// start empty rather than null.
    /// </summary>
    internal class ManufacturerAttributes : LangISObjectBaseAttributes
    {
        public int IDManufacturer;

        public override int GetPrimaryKey()
        {
            return IDManufacturer;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDManufacturer = Value;
        }

        public string Name = String.Empty;
        public string Logo = String.Empty;
        public string IDLogo = String.Empty;
        public string Link = String.Empty;

    }

    public class Manufacturer : LangISObjectBase
    {
        public int IDManufacturer
        {
            get
            {
                return this._Attributes.IDManufacturer;
            }
        }

        /// <summary>
        /// Always reports true; the setter passes true to the base whatever value is given.
        /// </summary>
        protected override bool IsLanguageAttrsOptional { get => true; set => base.IsLanguageAttrsOptional = true; }


        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return this._Attributes.Name;
            }
            set
            {
                // This Name hides the base Name; LangName below reaches the base one.
                this._Attributes.Name = (string)this.SetAttrribute(ref this._Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// přesměrování společného názvu sloužího k lokalizaci atributů
        /// </summary>
        public string LangName
        {
            get => base.Name;
            set => base.Name = value;
        }


        [ExchangeAttrs(true)]
        public string Logo
        {
            get
            {
                CheckAttributes("Logo");
                return this._Attributes.Logo;
            }
            set
            {
                this._Attributes.Logo = (string)this.SetAttrribute(ref this._Attributes.Logo, value, "Logo");
            }
        }

        [ExchangeAttrs(true)]
        public string IDLogo
        {
            get
            {
                CheckAttributes("IDLogo");
                return this._Attributes.IDLogo;
            }
            set
            {
                this._Attributes.IDLogo = (string)this.SetAttrribute(ref this._Attributes.IDLogo, value, "IDLogo");
            }
        }

        [ExchangeAttrs(true)]
        public string Link
        {
            get
            {
                CheckAttributes("Link");
                return this._Attributes.Link;
            }
            set
            {
                this._Attributes.Link = (string)this.SetAttrribute(ref this._Attributes.Link, value, "Link");
            }
        }

        /// <summary>
        /// Created with the object; SetObjectAttributes can replace it with a record supplied from
        /// outside.
        /// </summary>
        private ManufacturerAttributes _Attributes = new ManufacturerAttributes();

        /// <summary>
        /// Lower-case because the picture methods compare against Property.ToLower(), so "Logo" and
        /// "LOGO" both match.
        /// </summary>
        private const string LOGO_PROPERTY = "logo";
        public Manufacturer()
        {
        }

        public Manufacturer(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Manufacturer(BusinessCore inBusinessCore, String inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((short)ISObjectTypeEnum.MANUFACTURER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public Manufacturer(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Manufacturer(BusinessCore core, ObjectAttributes attrs)
            : base(core, attrs)
        {
        }

        public Manufacturer(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.MANUFACTURER, inBusinessCore)
        {
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return this._Attributes;
            }
        }

        /// <summary>
        /// Counts matching pictures for this manufacturer's primary key; any result above zero
        /// means the picture exists.
        /// </summary>
        public bool PictureExists(string Name, short PictureType)
        {
            SqlParameter[] aParams = new SqlParameter[]
    {
     new SqlParameter("@intIDManufacturer", this.PrimaryKey),
     new SqlParameter("@strPictureName", Name),
     new SqlParameter("@intPictureType", PictureType)
    };

            return Convert.ToInt32(this._BusinessCore.DBEngineMod.ExecuteScalar("sp_manufacturerpicture_exists", aParams)) > 0;
        }

        /// <summary>
        /// Rewrites Logo only when it is non-empty, but saves in every case.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if (!String.IsNullOrEmpty(this.Logo))
                this.Logo = Manufacturer.ReUpdatePath(this.Logo, AbsolutePath);
            this.Save();
        }

        /// <summary>
        /// http and https URLs are returned unchanged, and a rooted path is reduced to its file
        /// name. A relative path is reduced only if the file exists under AbsolutePath; otherwise
        /// it is returned as given. E.g. "C:\img\a.png" gives "a.png". OldPath must not be null.
        /// </summary>
        public static string ReUpdatePath(string OldPath, string AbsolutePath)
        {
            if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://"))
                return OldPath;

            if (Path.IsPathRooted(OldPath))
            {
                /*
                 * namísto celé cesty se ukládá jenom název souboru
                 * je to oèekávaný efekt, v ostatních modulech funguje stejnì
                 */

                return Path.GetFileName(OldPath);
            }
            else
            {
                //jedná se už relativní cestu, kontrola pøítomnosti souboru
                if (File.Exists(Path.Combine(AbsolutePath, OldPath)))
                    return Path.GetFileName(OldPath);
            }

            return OldPath;
        }

        /// <summary>
        /// Files properties go to the base; "logo" in any case returns IDLogo, and every other name
        /// returns an empty string.
        /// </summary>
        public override string GetPictureGuid(string Property)
        {
            if (this.IsFilesProp(Property))
                return base.GetPictureGuid(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return this.IDLogo;
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Same routing as GetPictureGuid.
        /// </summary>
        public override async Task<string> GetPictureGuidAsync(string Property)
        {
            if (this.IsFilesProp(Property))
                return await base.GetPictureGuidAsync(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return this.IDLogo;
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Files properties go to the base; "logo" sets IDLogo, and any other name is ignored.
        /// </summary>
        public override void SetPictureGuid(string Property, string guid)
        {
            if (this.IsFilesProp(Property))
                base.SetPictureGuid(Property, guid);

            else
                switch (Property.ToLower())
                {
                    case LOGO_PROPERTY:
                        this.IDLogo = guid;
                        break;
                }
        }
        /// <summary>
        /// Same routing as SetPictureGuid.
        /// </summary>
        public override async Task SetPictureGuidAsync(string Property, string guid)
        {
            if (this.IsFilesProp(Property))
                await base.SetPictureGuidAsync(Property, guid);

            else
                switch (Property.ToLower())
                {
                    case LOGO_PROPERTY:
                        this.IDLogo = guid;
                        break;
                }
        }

        /// <summary>
        /// "logo" maps to MANUFACTURERLOGO and unknown names to UNDEFINED, unless the base handles
        /// it as a files property.
        /// </summary>
        public override int GetPictureType(string Property)
        {
            if (this.IsFilesProp(Property))
                return base.GetPictureType(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return (int)EnumPictures.MANUFACTURERLOGO;
                default:
                    return (int)EnumPictures.UNDEFINED;
            }
        }

        /// <summary>
        /// Appends a logo entry after the base entries when no source is given or the source
        /// includes the SELF flag; the entry is added even when Logo is empty.
        /// </summary>
        public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
        {
            PictureInfo[] retInfos = base.GetPictureInfos(source);
            if (!source.HasValue || (source.Value & EnumPictureInfoSource.SELF) == EnumPictureInfoSource.SELF)
            {
                PictureInfo pi = new PictureInfo();
                pi.Path = this.Logo;
                pi.PictureID = this.IDLogo;
                pi.Property = "Logo";
                pi.ObjectDef = @"Catalogue\Manufacturers";
                pi.ExternalID = this.ISObject.ExternalID;
                pi.IDISObjectType = this.ISObject.IDISObjectType;

                if (retInfos == null || retInfos.Length == 0)
                    return new PictureInfo[] { pi };
                else
                {
                    List<PictureInfo> res = new List<PictureInfo>();
                    res.AddRange(retInfos);
                    res.Add(pi);
                    return res.ToArray();
                }
            }
            else
                return retInfos;
        }

        /// <summary>
        /// Static, so the label is shared by all manufacturers; an empty base result is recomputed
        /// on each call.
        /// </summary>
        static string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Runs CheckAttributes before handing out the record.
        /// </summary>
        public BaseAttributes GetAttributes()
        {
            CheckAttributes();
            return Attributes;
        }

        /// <summary>
        /// Takes the record only when it is a ManufacturerAttributes, and calls the base only when
        /// there are children, so without children the base never sees objAttrs.
        /// </summary>
        protected override void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            if (objAttrs != null && objAttrs.Attributes is ManufacturerAttributes)
                _Attributes = objAttrs.Attributes as ManufacturerAttributes;
            if (objAttrs != null && objAttrs.children != null && objAttrs.children.Count > 0)
                base.SetObjectAttributes(objAttrs);
        }

        /// <summary>
        /// Returns false only when there is no logo, no description and no GPSR info.
        /// </summary>
        public bool HasDetails()
        {
            if (String.IsNullOrEmpty(this.Logo) && String.IsNullOrEmpty(this.Description) && GPSRInfos.Count == 0)
                return false;
            return true;
        }
    }
}
