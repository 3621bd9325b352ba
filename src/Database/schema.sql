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
    bitBuiltIn bit NOT NULL DEFAULT 0,
    intIDStateHolder bigint NULL,
    intIDLogHolder bigint NULL,
    intIDDocumentHolder int NULL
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
    intDecimals int NOT NULL DEFAULT 2,
    strCode nvarchar(10) NULL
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

-- change logs of shop objects
CREATE TABLE dbo.LogHolder (
    intIDLogHolder bigint IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE dbo.ObjectLog (
    intIDObjectLog bigint IDENTITY(1,1) PRIMARY KEY,
    intIDLogHolder bigint NOT NULL,
    intLogType smallint NOT NULL,
    intRecordType smallint NOT NULL,
    intSourceType smallint NOT NULL,
    strTemplateKey nvarchar(100) NULL,
    strAddInfo nvarchar(max) NULL,
    strDetail nvarchar(max) NULL,
    strPrevValue nvarchar(max) NULL,
    strNewValue nvarchar(max) NULL,
    bitInExchange bit NOT NULL,
    datCreatedOn datetime NULL,
    intIDAccount int NULL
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

-- user requests: their people, addresses, groups, orders and currencies
CREATE TABLE dbo.PersonalDataHolder (
    intIDPersonalDataHolder int IDENTITY(1,1) PRIMARY KEY,
    intHolderType smallint NOT NULL,
    intIDOwner int NOT NULL
)
GO

CREATE TABLE dbo.AccountAddresses (
    intIDAddress int IDENTITY(1,1) PRIMARY KEY,
    strEmail nvarchar(255) NULL
)
GO

CREATE TABLE dbo.AccountGroup (
    intIDAccountGroup int IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    strName nvarchar(255) NULL,
    intType smallint NOT NULL DEFAULT 0
)
GO

CREATE TABLE dbo.GenericGroup (
    intIDGenericGroup bigint IDENTITY(1,1) PRIMARY KEY
)
GO

CREATE TABLE dbo.UserRequest (
    intIDUserRequest bigint IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intRequestNumber bigint NULL,
    intIDAccount int NULL,
    intIDPersonalDataHolder int NULL,
    intIDMainAccount int NULL,
    intIDAssignedToAccount int NULL,
    intIDAssignedAccountGroup int NULL,
    intIDGroup bigint NULL,
    intIDAddress int NULL,
    intIDOrder int NULL,
    intIDCurrency int NULL,
    numRefundSum float NULL,
    intRequestType smallint NOT NULL,
    intPeriodType smallint NOT NULL,
    intPriority smallint NOT NULL,
    datCreatedOn datetime NULL DEFAULT (GETDATE()),
    intRequestState smallint NOT NULL,
    intPrevRequestState smallint NOT NULL DEFAULT 0,
    datStateChangedOn datetime NULL,
    datApprovalStatusChangedOn datetime NULL,
    datPostponedTo datetime NULL,
    intApprovalStatus smallint NOT NULL,
    intSolutionMethod smallint NOT NULL,
    datSolutionMethodChangedOn datetime NULL,
    datTerm1 datetime NULL,
    datTerm2 datetime NULL,
    datFinalTerm datetime NULL,
    intInTermStatus smallint NOT NULL,
    datLastSentToUserOn datetime NULL,
    datLastSentToAdminOn datetime NULL,
    strUserEmail nvarchar(255) NULL,
    strTitle nvarchar(255) NULL,
    strMessage nvarchar(max) NULL,
    strDetails nvarchar(max) NULL,
    strInternalComment nvarchar(max) NULL,
    strLangCode nvarchar(10) NULL,
    strDomain nvarchar(255) NULL,
    strVerificationCode nvarchar(100) NULL,
    intClass smallint NOT NULL,
    bitIsClosed bit NOT NULL,
    datClosedOn datetime NULL,
    bitConfirmed bit NOT NULL,
    datConfirmedOn datetime NULL,
    bitSign1 bit NOT NULL,
    bitSign2 bit NOT NULL,
    bitSign3 bit NOT NULL,
    bitSign4 bit NOT NULL,
    bitSign5 bit NOT NULL,
    intSendInfo int NULL
)
GO

CREATE TABLE dbo.UserRequestReaction (
    intIDReaction bigint IDENTITY(1,1) PRIMARY KEY,
    intIDISObject int NULL,
    intIDUserRequest bigint NULL,
    intIDAuthorAccount int NULL,
    uidGuid uniqueidentifier NOT NULL,
    intIDPersonalDataHolder int NULL,
    datCreatedOn datetime NULL DEFAULT (GETDATE()),
    intReactionType smallint NOT NULL,
    bitAnswerByAuthor bit NOT NULL,
    datLastSentToUserOn datetime NULL,
    datLastSentToAdminOn datetime NULL,
    strAuthorEmail nvarchar(255) NULL,
    strTitle nvarchar(255) NULL,
    strMessage nvarchar(max) NULL,
    strDetails nvarchar(max) NULL,
    intClass smallint NOT NULL,
    bitSign1 bit NOT NULL,
    bitSign2 bit NOT NULL,
    bitSign3 bit NOT NULL,
    bitSign4 bit NOT NULL,
    bitSign5 bit NOT NULL,
    intSendInfo int NULL
)
GO

CREATE TABLE dbo.UserRequestToISObject (
    intIDRow bigint IDENTITY(1,1) PRIMARY KEY,
    intIDUserRequest bigint NOT NULL,
    intIDISObject int NOT NULL,
    intBindType smallint NOT NULL,
    datCreatedOn datetime NULL DEFAULT (GETDATE()),
    numNumber1 float NULL,
    numNumber2 float NULL,
    numNumber3 float NULL,
    strText1 nvarchar(max) NULL,
    strText2 nvarchar(max) NULL,
    strText3 nvarchar(max) NULL
)
GO

CREATE TABLE dbo.UserRequestAssignation (
    intIDRow bigint IDENTITY(1,1) PRIMARY KEY,
    intIDUserRequest bigint NOT NULL,
    intIDManagerAccount int NOT NULL,
    intAssignationType smallint NOT NULL,
    datAssignedOn datetime NULL DEFAULT (GETDATE()),
    bitInform bit NOT NULL
)
GO

-- the database stamps a change of a request's state (keeping the state before it), approval status or solution method
CREATE TRIGGER dbo.trg_UserRequest_Changes ON dbo.UserRequest AFTER UPDATE AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.UserRequest SET datStateChangedOn = GETDATE(),
        intPrevRequestState = (SELECT d.intRequestState FROM deleted d WHERE d.intIDUserRequest = UserRequest.intIDUserRequest)
        WHERE intIDUserRequest IN (SELECT i.intIDUserRequest FROM inserted i JOIN deleted d ON d.intIDUserRequest = i.intIDUserRequest WHERE i.intRequestState <> d.intRequestState)
    UPDATE dbo.UserRequest SET datApprovalStatusChangedOn = GETDATE()
        WHERE intIDUserRequest IN (SELECT i.intIDUserRequest FROM inserted i JOIN deleted d ON d.intIDUserRequest = i.intIDUserRequest WHERE i.intApprovalStatus <> d.intApprovalStatus)
    UPDATE dbo.UserRequest SET datSolutionMethodChangedOn = GETDATE()
        WHERE intIDUserRequest IN (SELECT i.intIDUserRequest FROM inserted i JOIN deleted d ON d.intIDUserRequest = i.intIDUserRequest WHERE i.intSolutionMethod <> d.intSolutionMethod)
END
GO

-- the time a notification about a request or a reaction was sent to its user or to the shop
CREATE PROCEDURE dbo.sp_write_UserRequest_LastSent @intIDUserRequest bigint, @bitToUser bit, @datTime datetime AS
BEGIN
    UPDATE dbo.UserRequest SET datLastSentToUserOn = @datTime WHERE intIDUserRequest = @intIDUserRequest AND @bitToUser = 1
    UPDATE dbo.UserRequest SET datLastSentToAdminOn = @datTime WHERE intIDUserRequest = @intIDUserRequest AND @bitToUser = 0
END
GO

CREATE PROCEDURE dbo.sp_write_UserRequestReaction_LastSent @intIDReaction bigint, @bitToUser bit, @datTime datetime AS
BEGIN
    UPDATE dbo.UserRequestReaction SET datLastSentToUserOn = @datTime WHERE intIDReaction = @intIDReaction AND @bitToUser = 1
    UPDATE dbo.UserRequestReaction SET datLastSentToAdminOn = @datTime WHERE intIDReaction = @intIDReaction AND @bitToUser = 0
END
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
    datInsertedOn datetime NULL DEFAULT (GETDATE()),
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
    datInsertedOn datetime NULL DEFAULT (GETDATE())
)
GO

-- the database stamps a change of a resource's allowance
CREATE TRIGGER dbo.trg_ExternalResource_Allowance ON dbo.ExternalResource AFTER UPDATE AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.ExternalResource SET datAllowanceChangedOn = GETDATE()
        WHERE intIDExternalResource IN (SELECT i.intIDExternalResource FROM inserted i JOIN deleted d ON d.intIDExternalResource = i.intIDExternalResource WHERE i.intAllowance <> d.intAllowance)
END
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
