/*
 * Describes a communication service by code, name, class name and assembly name, built on
 * ISObjectBaseWithSetting. The values live in a private attributes class derived from
 * ISObjectBaseWithSettingAttributes. That instance is reached both through the base Attributes
 * property and through the typed MyAttributes view. Each of the four text getters calls
 * CheckAttributes with its name before reading, and each setter routes through SetAttrribute.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.Communication
{
    public class CommService : ISObjectBaseWithSetting
    {
        CommServiceAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new CommServiceAttributes();
        }

        /// <summary>
        /// Typed view of the same instance that Attributes returns, so the properties can reach the
        /// service fields without a cast.
        /// </summary>
        private CommServiceAttributes MyAttributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Metoda vrati atributy, ktere jsou specificke pro tuto tridu
        /// </summary>
        /// <returns></returns>
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Only delegates to the base save; no inner objects of the service are saved here.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        private class CommServiceAttributes : ISObjectBaseWithSettingAttributes
        {
            /// <summary>
            /// int.MinValue marks a service that has no key yet; the text fields start empty.
            /// </summary>
            public int   IDCommService = int.MinValue;
            public string Code        = string.Empty;
            public string Name = string.Empty;
            public string ClassName   = string.Empty;
            public string Assembly    = string.Empty;

            public override int GetPrimaryKey()
            {
                return IDCommService;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDCommService = Value;
            }
        }

        /// <summary>
        /// The constructors that create a new service, find one by code or find one by external ID
        /// all pass the same value 300 to the base; the key and data constructors do not.
        /// </summary>
        public CommService(BusinessCore core) : base(300, core) { }
        public CommService(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) { }
        public CommService(BusinessCore core, string code) : base(300, core, code) { }
        public CommService(BusinessCore core, ObjectData data, string Property) : base(core, data, Property) { }
        /// <summary>
        /// inExternalID, NestID and InvokeErrorOnMissing are passed through to the base unchanged.
        /// </summary>
        public CommService(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base (300, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
        public int IDCommService
        {
            get
            {
                // The key getter reads the field without CheckAttributes, unlike the other
                // getters.
                return this.MyAttributes.GetPrimaryKey();
            }
        }

        /// <summary>
        /// Code of communication service
        /// </summary>
        public string Code
        {
            get
            {
                CheckAttributes("Code");
                return MyAttributes.Code;
            }
            set
            {
                MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value);
            }
        }

        /// <summary>
        /// Name of communication service
        /// </summary>
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return MyAttributes.Name;
            }
            set
            {
                MyAttributes.Name = SetAttrribute(ref MyAttributes.Name, value);
            }
        }

        /// <summary>
        /// Name of class in assembly
        /// </summary>
        public string ClassName
        {
            get
            {
                CheckAttributes("ClassName");
                return MyAttributes.ClassName;
            }
            set
            {
                MyAttributes.ClassName = SetAttrribute(ref MyAttributes.ClassName, value);
            }
        }

        /// <summary>
        /// Name of assembly including extension
        /// </summary>
        public string Assembly
        {
            get
            {
                CheckAttributes("Assembly");
                return MyAttributes.Assembly;
            }
            set
            {
                MyAttributes.Assembly = SetAttrribute(ref MyAttributes.Assembly, value);
            }
        }
        
    }
}
