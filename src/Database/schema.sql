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
