-- Tables, procedures and rows of the business layer (T-SQL).

CREATE TABLE dbo.Account (
    intIDAccount int IDENTITY(1,1) PRIMARY KEY,
    strCompanyID nvarchar(50) NULL,
    strInvoiceCompanyId nvarchar(50) NULL,
    strContactCompanyId nvarchar(50) NULL,
    strContactEmail nvarchar(255) NULL,
    strInvoiceEmail nvarchar(255) NULL,
    bitIsDisabled bit NULL
)
GO

CREATE TABLE dbo.ISObject (
    intIDISObject int IDENTITY(1,1) PRIMARY KEY,
    intIDISObjectType int NOT NULL,
    strUniqueID nvarchar(100) NOT NULL,
    strExternalID nvarchar(255) NULL,
    intIDNest int NULL,
    bitIsDeleted bit NOT NULL DEFAULT 0,
    bitBuiltIn bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.Language (
    intIDLanguage int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    strCode nvarchar(10) NOT NULL
)
GO

CREATE TABLE dbo.Nest (
    intIDNest int IDENTITY(1,1) PRIMARY KEY,
    strCode nvarchar(50) NOT NULL
)
GO

CREATE TABLE dbo.PriceList (
    intIDPriceList int IDENTITY(1,1) PRIMARY KEY,
    strExternalID nvarchar(100) NULL
)
GO

CREATE TABLE dbo.FinalProductPrices (
    intIDProduct int NOT NULL,
    intIDPriceList int NOT NULL,
    decPrice decimal(18,4) NULL
)
GO

CREATE TABLE dbo.FinalProductPartPrices (
    intIDProduct int NOT NULL,
    intIDPriceList int NOT NULL,
    decPrice decimal(18,4) NULL
)
GO

CREATE TABLE dbo.ISObjectChangeLog (
    intIDRow bigint IDENTITY(1,1) PRIMARY KEY,
    datChangedOn datetime NOT NULL,
    intChangeType int NOT NULL,
    intIDNest int NOT NULL,
    intIDAccount int NOT NULL,
    strMessage nvarchar(max) NOT NULL,
    strDetails nvarchar(max) NOT NULL,
    strUpdatedProperties nvarchar(max) NOT NULL,
    intSourceType smallint NOT NULL,
    strPCName nvarchar(100) NOT NULL,
    strPCUser nvarchar(100) NOT NULL,
    bitInExchange bit NOT NULL
)
GO

CREATE TABLE dbo.ProductTextVariant (
    intIDProductTextVariant bigint IDENTITY(1,1) PRIMARY KEY,
    intVariantType smallint NOT NULL,
    datCreatedOn datetime NULL
)
GO

CREATE TABLE dbo.LevelTextVariant (
    intIDLevelTextVariant bigint IDENTITY(1,1) PRIMARY KEY,
    intVariantType smallint NOT NULL,
    datCreatedOn datetime NULL
)
GO

CREATE TABLE dbo.StateHolder (
    intIDStateHolder bigint IDENTITY(1,1) PRIMARY KEY,
    datCreatedOn datetime NULL
)
GO

CREATE TABLE dbo.ObjectStateKey (
    intIDStateKey bigint IDENTITY(1,1) PRIMARY KEY,
    uidGuid uniqueidentifier NOT NULL,
    intStateGroup smallint NOT NULL,
    strKeyCode nvarchar(100) NOT NULL,
    strDataType nvarchar(100) NULL,
    datCreatedTime datetime NULL,
    intIDAccount int NULL
)
GO

CREATE TABLE dbo.ObjectStateValue (
    intIDStateValue bigint IDENTITY(1,1) PRIMARY KEY,
    intIDStateHolder bigint NOT NULL,
    intIDStateKey bigint NOT NULL,
    strStringValue nvarchar(max) NULL,
    bitBoolValue bit NULL,
    intIntValue bigint NULL,
    numNumValue float NULL,
    datCreatedTime datetime NULL,
    datUpdatedTime datetime NULL,
    intIDAccount int NULL
)
GO

-- the main text variants (key 1)
INSERT INTO dbo.ProductTextVariant (intVariantType, datCreatedOn) VALUES (1, GETDATE())
GO
INSERT INTO dbo.LevelTextVariant (intVariantType, datCreatedOn) VALUES (1, GETDATE())
GO
INSERT INTO dbo.Nest (strCode) VALUES (N'SERVER')
GO

-- Products, their bound data, discounts, licence restrictions and profiles

CREATE TABLE dbo.ProductBase (
    intIDProductBase int IDENTITY(1,1) PRIMARY KEY,
    strCatalogueNumber nvarchar(100) NULL,
    intType smallint NOT NULL DEFAULT 0,
    intKind smallint NOT NULL DEFAULT 0,
    numGuarantee float NULL,
    numDeliveryTime float NULL,
    numPiecesInPackage float NULL,
    bitAlwaysSeparatePack bit NOT NULL DEFAULT 0,
    bitAllInOnePack bit NOT NULL DEFAULT 0,
    datDate1 datetime NULL,
    datDate2 datetime NULL,
    datDate3 datetime NULL,
    numNumber1 float NULL,
    numNumber2 float NULL,
    numNumber3 float NULL,
    numNumber4 float NULL,
    numNumber5 float NULL
)
GO

CREATE TABLE dbo.ProductBaseLangAttrs (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDLanguage int NOT NULL,
    intIDProductBase int NOT NULL,
    strName nvarchar(255) NULL,
    strEnhancedName nvarchar(255) NULL,
    strFriendlyName nvarchar(255) NULL,
    strAutoFriendlyName nvarchar(255) NULL,
    strOldUrl nvarchar(1000) NULL,
    strTitle nvarchar(255) NULL,
    strPageDescription nvarchar(1000) NULL,
    strKeywords nvarchar(1000) NULL,
    strDescription nvarchar(max) NULL,
    strEnhancedDescription nvarchar(max) NULL,
    bitDisabled bit NOT NULL DEFAULT 0,
    strText1 nvarchar(max) NULL,
    strText2 nvarchar(max) NULL,
    strText3 nvarchar(max) NULL,
    strText4 nvarchar(max) NULL,
    strText5 nvarchar(max) NULL,
    strText6 nvarchar(max) NULL,
    strText7 nvarchar(max) NULL,
    strText8 nvarchar(max) NULL,
    strText9 nvarchar(max) NULL,
    strText10 nvarchar(max) NULL
)
GO

CREATE TABLE dbo.Product (
    intIDProduct int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intIDSettingHolder int NULL,
    intIDProductBase int NULL,
    strPicture nvarchar(255) NULL,
    strIDPicture nvarchar(50) NULL,
    strThumbnail nvarchar(255) NULL,
    strIDThumbnail nvarchar(50) NULL,
    intType smallint NOT NULL DEFAULT 0,
    bitForbidden bit NULL,
    numSettlingExtraPay float NULL,
    numAuthorExtraPay float NULL,
    numUserExtraPay1 float NULL,
    numUserExtraPay2 float NULL,
    numUserExtraPay3 float NULL
)
GO

CREATE TABLE dbo.Currency (
    intIDCurrency int IDENTITY(1,1) PRIMARY KEY,
    strCode nvarchar(10) NOT NULL
)
GO

CREATE TABLE dbo.Price (
    intIDPrice int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDCurrency int NOT NULL,
    intIDPriceList int NOT NULL,
    intMinAmount int NOT NULL DEFAULT 0,
    numValue float NULL
)
GO

CREATE TABLE dbo.Property (
    intIDProperty int IDENTITY(1,1) PRIMARY KEY,
    strName nvarchar(255) NULL
)
GO

CREATE TABLE dbo.ProductPropertyRefinement (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDProperty int NOT NULL,
    strValue nvarchar(1000) NULL,
    bitSelectable bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.Level (
    intIDLevel int IDENTITY(1,1) PRIMARY KEY,
    strCode nvarchar(100) NULL
)
GO

CREATE TABLE dbo.Inlevels (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDLevel int NOT NULL,
    intPosition int NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.Storeroom (
    intIDStoreroom int IDENTITY(1,1) PRIMARY KEY,
    strName nvarchar(255) NULL
)
GO

CREATE TABLE dbo.ProductInStoreroom (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDStoreroom int NOT NULL,
    numAmount float NULL
)
GO

CREATE TABLE dbo.CoupledProduct (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDBandedProduct int NOT NULL,
    intSignificance smallint NOT NULL
)
GO

CREATE TABLE dbo.ComponentGroup (
    intIDComponentGroup int IDENTITY(1,1) PRIMARY KEY,
    strName nvarchar(255) NULL
)
GO

CREATE TABLE dbo.ComponentGroupForProduct (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDComponentGroup int NOT NULL,
    intMinCount int NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.ComponentOfProduct (
    intIDComponentOfProduct int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    numAmount float NULL
)
GO

CREATE TABLE dbo.ComponentForProductCompGroup (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDComponentGroupForProduct int NOT NULL,
    intIDComponentOfProduct int NOT NULL,
    intPosition int NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.URLReference (
    intIDURLReference int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intUsage smallint NOT NULL DEFAULT 0,
    strGuid nvarchar(50) NULL,
    strIconGuid nvarchar(50) NULL,
    strFileList nvarchar(max) NULL,
    bitLangInDependent bit NOT NULL DEFAULT 1
)
GO

CREATE TABLE dbo.URLReferenceLangAttrs (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDURLReference int NOT NULL,
    intIDLanguage int NOT NULL,
    strFileList nvarchar(max) NULL
)
GO

CREATE TABLE dbo.ExternalService (
    intIDExternalService int IDENTITY(1,1) PRIMARY KEY,
    strName nvarchar(255) NULL
)
GO

CREATE TABLE dbo.ExternalCategory (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProduct int NOT NULL,
    intIDExternalService int NOT NULL,
    strCategoryName nvarchar(1000) NULL
)
GO

CREATE TABLE dbo.Discount (
    intIDDiscount int IDENTITY(1,1) PRIMARY KEY,
    intDiscountType smallint NOT NULL,
    numValue float NULL,
    intRole smallint NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.ProductInDiscount (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDDiscount int NOT NULL,
    intIDProduct int NOT NULL
)
GO

CREATE TABLE dbo.LanguageDependant (
    intIDLanguageDependant int IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE dbo.LanguageDependantText (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDLanguageDependant int NOT NULL,
    intIDLanguage int NOT NULL,
    strName nvarchar(255) NULL,
    strDescription nvarchar(max) NULL
)
GO

CREATE TABLE dbo.ISObjectInfo (
    intIDISObjectInfo int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NOT NULL,
    intInfoType int NOT NULL,
    strText nvarchar(max) NULL
)
GO

CREATE TABLE dbo.Manufacturer (
    intIDManufacturer int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intIDLanguageDependant int NULL,
    strName nvarchar(255) NULL,
    strLogo nvarchar(255) NULL,
    strIDLogo nvarchar(50) NULL,
    strLink nvarchar(1000) NULL
)
GO

CREATE TABLE dbo.AccountGroup (
    intIDAccountGroup int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    strName nvarchar(255) NULL,
    intType smallint NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.PaymentMethod (
    intIDPaymentMethod int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    strName nvarchar(255) NULL,
    bitUsageEnabled bit NOT NULL DEFAULT 1,
    bitInheritedFromBuiltIn bit NOT NULL DEFAULT 0,
    intIDParentPayment int NULL
)
GO

CREATE TABLE dbo.Profile (
    intIDProfile int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    strName nvarchar(255) NULL
)
GO

CREATE TABLE dbo.ProfileLanguage (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDProfile int NOT NULL,
    intIDLanguage int NOT NULL,
    bitIsDefault bit NOT NULL DEFAULT 0
)
GO

-- the licence restrictions: name and value (none stored means no limit)
CREATE TABLE dbo.Restriction (
    strName nvarchar(50) NOT NULL PRIMARY KEY,
    strValue nvarchar(max) NULL
)
GO

-- whether a manufacturer has a picture of the name and type (the logo is type 1)
CREATE PROCEDURE dbo.sp_manufacturerpicture_exists
    @intIDManufacturer int,
    @strPictureName nvarchar(255),
    @intPictureType smallint
AS
BEGIN
    SELECT COUNT(*) FROM Manufacturer WHERE intIDManufacturer = @intIDManufacturer AND @intPictureType = 1 AND strLogo = @strPictureName
END
GO

-- Product and level texts per language: search texts, derived texts and text changes

CREATE TABLE dbo.ProductLangTextSearch (
    intIDLangTextSearch bigint IDENTITY(1,1) PRIMARY KEY,
    intIDProductBase int NOT NULL,
    intIDLanguage int NOT NULL,
    intIDProductTextVariant bigint NOT NULL,
    strName nvarchar(255) NULL,
    strEnhancedName nvarchar(255) NULL,
    strKeywords nvarchar(1000) NULL,
    strDescription nvarchar(max) NULL,
    strEnhancedDescription nvarchar(max) NULL,
    strFriendlyName nvarchar(255) NULL,
    strAutoFriendlyName nvarchar(255) NULL,
    strTitle nvarchar(255) NULL,
    strPageDescription nvarchar(1000) NULL,
    strText1 nvarchar(max) NULL,
    strText2 nvarchar(max) NULL,
    strText3 nvarchar(max) NULL,
    strText4 nvarchar(max) NULL,
    strText5 nvarchar(max) NULL,
    strText6 nvarchar(max) NULL,
    strText7 nvarchar(max) NULL,
    strText8 nvarchar(max) NULL,
    strText9 nvarchar(max) NULL,
    strText10 nvarchar(max) NULL,
    strOldUrl nvarchar(1000) NULL,
    datInsertedOn datetime NULL,
    datChangedOn datetime NULL
)
GO

CREATE TABLE dbo.ProductLangTextDerived (
    intIDLangTextDerived bigint IDENTITY(1,1) PRIMARY KEY,
    intIDProductBase int NOT NULL,
    intIDLanguage int NOT NULL,
    intIDProductTextVariant bigint NOT NULL,
    intDerivateType smallint NOT NULL,
    intIDTextField smallint NOT NULL,
    strTextValue nvarchar(max) NULL,
    datChangedOn datetime NULL
)
GO

CREATE TABLE dbo.ProductLangTextChange (
    intIDRow bigint IDENTITY(1,1) PRIMARY KEY,
    intIDProductBase int NOT NULL,
    intIDLanguage int NOT NULL,
    intIDProductTextVariant bigint NOT NULL,
    intChangeType smallint NOT NULL,
    intIDTextField smallint NOT NULL,
    datChangedOn datetime NULL
)
GO

CREATE TABLE dbo.LevelLangAttrs (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDLevel int NOT NULL,
    intIDLanguage int NOT NULL,
    strName nvarchar(255) NULL,
    strKeywords nvarchar(1000) NULL,
    strBanner nvarchar(255) NULL,
    strIDBanner nvarchar(50) NULL,
    bitDisabled bit NOT NULL DEFAULT 0,
    strDescription nvarchar(max) NULL,
    strEnhancedDescription nvarchar(max) NULL,
    strAutoFriendlyName nvarchar(255) NULL,
    strOldUrl nvarchar(1000) NULL,
    strFriendlyName nvarchar(255) NULL,
    strTitle nvarchar(255) NULL,
    strPageDescription nvarchar(1000) NULL,
    strText1 nvarchar(max) NULL,
    strText2 nvarchar(max) NULL,
    strText3 nvarchar(max) NULL,
    strText4 nvarchar(max) NULL,
    strText5 nvarchar(max) NULL
)
GO

CREATE TABLE dbo.LevelLangTextDerived (
    intIDLangTextDerived bigint IDENTITY(1,1) PRIMARY KEY,
    intIDLevel int NOT NULL,
    intIDLanguage int NOT NULL,
    intIDLevelTextVariant bigint NOT NULL,
    intDerivateType smallint NOT NULL,
    intIDTextField smallint NOT NULL,
    strTextValue nvarchar(max) NULL,
    datChangedOn datetime NULL
)
GO

-- the texts of a level in a language
CREATE PROCEDURE dbo.sp_levellangattrs_bybindobjects
    @intIDLevel int,
    @intIDLanguage int
AS
BEGIN
    SELECT * FROM LevelLangAttrs WHERE intIDLevel = @intIDLevel AND intIDLanguage = @intIDLanguage
END
GO
