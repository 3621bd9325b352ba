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

-- orders and their delivery methods
CREATE TABLE dbo.Orders (
    intIDOrder int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL
)
GO

CREATE TABLE dbo.Currency (
    intIDCurrency int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intDecimals int NOT NULL DEFAULT 2
)
GO

CREATE TABLE dbo.DeliveryMethod (
    intIDDeliveryMethod int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL
)
GO

CREATE TABLE dbo.OrderDeliveryMethod (
    intIDOrderDeliveryMethod int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intIDOrder int NOT NULL,
    intIDDeliveryMethod int NULL,
    strNameForCust nvarchar(255) NULL,
    strShippingCode nvarchar(100) NULL,
    strNameForMerch nvarchar(255) NULL,
    strPackagesInfo nvarchar(max) NULL,
    strIDDeliveryPoint nvarchar(100) NULL,
    strDeliveryPointName nvarchar(255) NULL,
    strDeliveryDetails nvarchar(max) NULL,
    strDeliveryOption nvarchar(max) NULL,
    numPostageVATRate float NOT NULL DEFAULT 0,
    numPackingVATRate float NOT NULL DEFAULT 0,
    numPostagePrice float NOT NULL DEFAULT 0,
    numPostagePriceWithVAT float NOT NULL DEFAULT 0,
    numPackingPrice float NOT NULL DEFAULT 0,
    numPackingPriceWithVAT float NOT NULL DEFAULT 0,
    numSumPrice float NOT NULL DEFAULT 0,
    numSumPriceWithVAT float NOT NULL DEFAULT 0,
    intDeliveryState smallint NOT NULL DEFAULT 0,
    bitOriginallyConfirmedByCustomer bit NOT NULL DEFAULT 0,
    bitDeliveryCancelled bit NOT NULL DEFAULT 0,
    datDeliveredOn datetime NULL,
    datCancelledOn datetime NULL
)
GO

-- log entries of shop objects (LogHolder)
CREATE TABLE dbo.ObjectLog (
    intIDObjectLog bigint IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NOT NULL,
    intLogType smallint NOT NULL,
    intRecordType smallint NOT NULL,
    intSourceType smallint NOT NULL,
    strTemplateKey nvarchar(100) NULL,
    strAddInfo nvarchar(max) NULL,
    strDetail nvarchar(max) NULL,
    strPrevValue nvarchar(max) NULL,
    strNewValue nvarchar(max) NULL,
    datCreatedOn datetime NOT NULL
)
GO
