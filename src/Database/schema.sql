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

-- settings, documents, external resources and communication

CREATE TABLE dbo.SettingHolder (
    intIDSettingHolder int IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE dbo.SettingAttrs (
    intIDRow int IDENTITY(1,1) PRIMARY KEY,
    intIDSettingHolder int NOT NULL,
    intSettingLevel smallint NOT NULL,
    strName nvarchar(255) NOT NULL,
    strValue nvarchar(max) NULL
)
GO

CREATE TABLE dbo.DocumentHolder (
    intIDDocumentHolder int IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE dbo.Document (
    intIDDocument int IDENTITY(1,1) PRIMARY KEY,
    intIDDocumentHolder int NULL,
    uidGuid uniqueidentifier NOT NULL,
    intUsage smallint NOT NULL,
    strCode nvarchar(100) NULL,
    strName nvarchar(255) NULL,
    strMimetype nvarchar(100) NULL,
    intDataLength bigint NULL,
    intDataHash bigint NULL,
    intImgWidth int NULL,
    intImgHeight int NULL,
    datVideoLength datetime NULL,
    datInsertedOn datetime NULL,
    datChangedOn datetime NULL,
    bitExchangeEnabled bit NOT NULL,
    bitDeleteDisabled bit NOT NULL,
    bitSign1 bit NOT NULL,
    bitSign2 bit NOT NULL,
    bitSign3 bit NOT NULL,
    strText1 nvarchar(max) NULL,
    strText2 nvarchar(max) NULL,
    strText3 nvarchar(max) NULL,
    numNumber1 float NULL,
    numNumber2 float NULL,
    numNumber3 float NULL,
    strLangCode nvarchar(10) NULL,
    blobData varbinary(max) NULL
)
GO

CREATE PROCEDURE dbo.sp_Document_LoadBlob @intIDDocument int
AS
BEGIN
    SELECT blobData FROM dbo.Document WHERE intIDDocument = @intIDDocument
END
GO

CREATE PROCEDURE dbo.sp_Document_SaveBlob @intIDDocument int, @blobData varbinary(max), @intDataHash bigint, @intDataLength bigint
AS
BEGIN
    UPDATE dbo.Document SET blobData = @blobData, intDataHash = @intDataHash, intDataLength = @intDataLength WHERE intIDDocument = @intIDDocument
END
GO

CREATE TABLE dbo.ExternalResource (
    intIDExternalResource bigint IDENTITY(1,1) PRIMARY KEY,
    intIDParentResource bigint NULL,
    strUrl nvarchar(2000) NOT NULL,
    strSourceData nvarchar(max) NULL,
    intResourceType smallint NOT NULL,
    intUrlType smallint NOT NULL,
    intAllowance smallint NOT NULL,
    intInputMethod smallint NOT NULL,
    bitProtected bit NOT NULL,
    datInsertedOn datetime NULL,
    datAllowanceChangedOn datetime NULL,
    datLastUsedOn datetime NULL
)
GO

CREATE TABLE dbo.ExternalResourceUsage (
    intIDUsage bigint IDENTITY(1,1) PRIMARY KEY,
    intIDExternalResource bigint NOT NULL,
    intUsageType smallint NOT NULL,
    intIDISObjectType int NULL,
    strUniqueID nvarchar(100) NULL,
    strPath nvarchar(1000) NULL,
    datInsertedOn datetime NULL
)
GO

-- A new child resource was added under its parent: the parent's other children of the same type whose URL
-- begins with the child's URL move under the child.
CREATE PROCEDURE dbo.sp_move_ExternalResources @intIDTargetResource bigint
AS
BEGIN
    DECLARE @intIDParent bigint
    DECLARE @intResourceType smallint
    DECLARE @strUrl nvarchar(2000)
    SELECT @intIDParent = intIDParentResource, @intResourceType = intResourceType, @strUrl = strUrl
        FROM dbo.ExternalResource WHERE intIDExternalResource = @intIDTargetResource
    UPDATE dbo.ExternalResource SET intIDParentResource = @intIDTargetResource
        WHERE intIDParentResource = @intIDParent AND intResourceType = @intResourceType
        AND intIDExternalResource <> @intIDTargetResource AND LEFT(strUrl, LEN(@strUrl)) = @strUrl
END
GO

CREATE TABLE dbo.CommHolder (
    intIDCommHolder int IDENTITY(1,1) PRIMARY KEY,
    intHolderType smallint NOT NULL
)
GO

CREATE TABLE dbo.CommRequest (
    intIDCommRequest int IDENTITY(1,1) PRIMARY KEY,
    intIDCommHolder int NULL
)
GO

CREATE TABLE dbo.CommRequestLog (
    intIDCommRequestLog int IDENTITY(1,1) PRIMARY KEY,
    intIDCommRequest int NULL,
    uidGuid uniqueidentifier NOT NULL,
    intType smallint NOT NULL,
    datCreatedOn datetime NULL,
    datFinishedOn datetime NULL,
    strMessage nvarchar(max) NULL,
    strDetails nvarchar(max) NULL
)
GO

CREATE TABLE dbo.CommService (
    intIDCommService int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intIDSettingHolder int NULL,
    strCode nvarchar(50) NOT NULL,
    strName nvarchar(255) NULL,
    strClassName nvarchar(255) NULL,
    strAssembly nvarchar(255) NULL
)
GO
