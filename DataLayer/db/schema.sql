-- Back end schema in MariaDB's dialect: the tables and stored procedures the DataLayer calls.
-- Loaded by deploy/service.sh; tables are kept, procedures are replaced.

-- Customers (web shops) and their users -----------------------------------------------------

CREATE TABLE IF NOT EXISTS Customers (
    CustomerID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(200),
    CompanyName VARCHAR(200),
    ContactPerson VARCHAR(200),
    ContactNumber VARCHAR(50),
    ContactEmail VARCHAR(200),
    RegistrationNumber VARCHAR(100),
    DomainName VARCHAR(200),
    isWebShopActive BOOLEAN NOT NULL DEFAULT TRUE,
    SalesEmail VARCHAR(200),
    SupportEmail VARCHAR(200),
    Website VARCHAR(200),
    ImageName VARCHAR(200),
    VATPercentage DOUBLE
);

CREATE TABLE IF NOT EXISTS Users (
    UserID INT AUTO_INCREMENT PRIMARY KEY,
    CustomerID INT NOT NULL,
    UserName VARCHAR(200) NOT NULL,
    Name VARCHAR(200),
    FirstName VARCHAR(100),
    LastName VARCHAR(100),
    Password VARCHAR(200),
    Department VARCHAR(200),
    JobPosition VARCHAR(200),
    RoleCode VARCHAR(50),
    WorkSite VARCHAR(200),
    CurrencyID INT,
    LanguageID INT,
    CompanyName VARCHAR(200),
    PhoneNumber VARCHAR(50),
    Email VARCHAR(200),
    EmailForInvoices VARCHAR(200),
    Address VARCHAR(300),
    Address2 VARCHAR(300),
    Address3 VARCHAR(300),
    City VARCHAR(100),
    PostalCode VARCHAR(20),
    Country VARCHAR(10),
    isSameAsInvoiceAddress BOOLEAN,
    DeliveryCompanyName VARCHAR(200),
    DeliveryPhoneNumber VARCHAR(50),
    DeliveryAddress VARCHAR(300),
    DeliveryAddress2 VARCHAR(300),
    DeliveryAddress3 VARCHAR(300),
    DeliveryCity VARCHAR(100),
    DeliveryCountry VARCHAR(10),
    DeliveryEmail VARCHAR(200),
    DeliveryContactPerson VARCHAR(200),
    DeliveryPostalCode VARCHAR(20),
    DeliveryInstructions VARCHAR(500),
    VAT VARCHAR(50),
    PanNumer VARCHAR(50),
    Comment VARCHAR(1000),
    IsRequireUsersApproved BOOLEAN,
    isDeleted BOOLEAN NOT NULL DEFAULT FALSE,
    PaymentByCard BOOLEAN,
    PaymentByInvoice BOOLEAN,
    DiscountPercentage DOUBLE,
    EANNumber VARCHAR(50),
    FirstLogin BOOLEAN,
    UserType VARCHAR(5),
    DomainName VARCHAR(200),
    SupplierID INT,
    UndersupplierID INT,
    KYCStatus BOOLEAN,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- One-time codes: Kind is Email, Mobile, EmailLogin, MobileLogin, SignUpEmail or SignUpMobile;
-- Contact is the email or mobile number; sign-up codes are keyed by user name.
CREATE TABLE IF NOT EXISTS OTPs (
    OTPID INT AUTO_INCREMENT PRIMARY KEY,
    Kind VARCHAR(20) NOT NULL,
    Contact VARCHAR(200) NOT NULL,
    OTP INT NOT NULL,
    UserId INT,
    UserName VARCHAR(200),
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS Brands (
    BrandId INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(200) NOT NULL,
    Description VARCHAR(1000),
    IsActive BOOLEAN NOT NULL DEFAULT TRUE,
    ImageName VARCHAR(200),
    BrandEmailId VARCHAR(200)
);

CREATE TABLE IF NOT EXISTS UserBudgetTransactions (
    UserTransactionID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    CurrencyID INT NOT NULL,
    AmountCredit DECIMAL(18,2) NOT NULL DEFAULT 0,
    TransactionDate DATETIME NOT NULL,
    Spent VARCHAR(200),
    AssignedUserID INT NOT NULL,
    IsActive BOOLEAN NOT NULL DEFAULT TRUE,
    Balance DECIMAL(18,2) NOT NULL DEFAULT 0,
    AmountDebit DECIMAL(18,2) NOT NULL DEFAULT 0
);

-- Products, as Products.createProduct writes them ------------------------------------------

CREATE TABLE IF NOT EXISTS Currencies (
    CurrencyID INT PRIMARY KEY,
    Code VARCHAR(3) NOT NULL
);
INSERT IGNORE INTO Currencies (CurrencyID, Code) VALUES (1, 'EUR'), (2, 'USD'), (3, 'GBP'), (4, 'DKK'), (20, 'INR');

CREATE TABLE IF NOT EXISTS ProductUnits (
    ProductUnitID INT PRIMARY KEY,
    Name VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO ProductUnits (ProductUnitID, Name) VALUES (1, 'pcs'), (2, 'set'), (3, 'box'), (4, 'kg');

CREATE TABLE IF NOT EXISTS Products (
    ProductID INT AUTO_INCREMENT PRIMARY KEY,
    SupplierID INT, ProductIdManual VARCHAR(100), isImported BOOLEAN, ClonedFromProductIdManual VARCHAR(100),
    ParentProductID INT, StockParentProductID INT, UndersupplierID INT, UndersupplierProductID VARCHAR(100),
    VisibleOnLinkNetwork BOOLEAN, MinimumOrder INT, MinimumProductionOrder INT, DeliveryWeeksFrom INT, DeliveryWeeksTo INT,
    ImageName VARCHAR(200), LinkToVideo VARCHAR(500), PiecesPerUnit INT, FixedUnits BOOLEAN,
    UnitWeight DOUBLE, UnitHeight DOUBLE, UnitWidth DOUBLE, UnitDepth DOUBLE, UnitDiameter DOUBLE, UnitsPerCarton INT,
    CartonWeight DOUBLE, CartonHeight DOUBLE, CartonWidth DOUBLE, CartonDepth DOUBLE, UnitsOnPallet INT,
    CurrencyID INT, PrintPricesCurrencyID INT, VisibleDate DATETIME, DiscontinuedDate DATETIME, UpdateReminderDate DATETIME,
    AllowOrderSketch BOOLEAN, SketchPrice DECIMAL(18,4), AllowOrderSampleWithoutLogo BOOLEAN, SampleWithoutLogoPrice DECIMAL(18,4),
    SampleWithoutLogoDeliveryDays INT, AllowOrderSampleWithLogo BOOLEAN, SampleWithLogoPrice DECIMAL(18,4), SampleWithLogoDeliveryDays INT,
    InspectionFee DECIMAL(18,4), isInternalStockProduct BOOLEAN NOT NULL DEFAULT FALSE, StockBalance INT, StockBalanceAlert INT,
    OnStockFromDate DATETIME, NextShipmentDate DATETIME, NextShipmentStockBalance INT, ProductNewEndDate DATETIME,
    ProductFeaturedEndDate DATETIME, ProductHotDealEndDate DATETIME, ProductDiscountEndDate DATETIME, ProductDiscountPercentage INT,
    ChristmasGiftEndDate DATETIME, ExpressDeliveryEndDate DATETIME, NewsEndDate DATETIME, SpecialOffersEndDate DATETIME,
    isIndexedBySearchEngines BOOLEAN, ProductUnitID INT, isExpressOrderEnabled BOOLEAN, isTransportationFree BOOLEAN,
    DisableTransportationCostCalculation BOOLEAN, isTransportationHandlingCostFree BOOLEAN, TransportationOriginCountryCode VARCHAR(10),
    isVolumeItem BOOLEAN, UserID INT, isDeleted BOOLEAN NOT NULL DEFAULT FALSE, IsUpdated BOOLEAN, DefaultLogoTypeID INT,
    DefaultLogoPositionID INT, DefaultLogoMaxAreaID INT, isMarketingProduct BOOLEAN NOT NULL DEFAULT FALSE, HSCode VARCHAR(50),
    WarehouseID INT, ProductionProductID INT, SupplierFamilyCode VARCHAR(100), SupplierProductBrand VARCHAR(100),
    SupplierIntraCode VARCHAR(100), CountryOfOrigin VARCHAR(100), DisablePriceDropNotification BOOLEAN, BarCode VARCHAR(100),
    CreatedByCustomerID INT, BrandId INT, ProductsCategoryID INT, CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Rows of a product that point at another (a price, an image, ...) carry the UID that
-- Products.createProduct gave it, so the procedure can link them.

CREATE TABLE IF NOT EXISTS ProductPrices (
    ProductPriceID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    MinimumQuantity INT,
    MaximumQuantity INT,
    Price DECIMAL(18,4),
    isFixedPrice BOOLEAN,
    UID VARCHAR(36)
);

-- A print price belongs to a product price tier (ProductPriceID).

CREATE TABLE IF NOT EXISTS ProductPrintPrices (
    ProductPrintPriceID INT AUTO_INCREMENT PRIMARY KEY,
    ProductPriceID INT,
    LogoTypeID INT,
    NumberOfColors INT,
    Price DECIMAL(18,4),
    ScreenChargesCost DECIMAL(18,4),
    SetupCost DECIMAL(18,4),
    HandlingCost DECIMAL(18,4),
    HandlingCostTypeID INT,
    ToolCost DECIMAL(18,4),
    isFixedLogo BOOLEAN,
    LogoPositionID INT,
    LogoMaxAreaID INT,
    isDefault BOOLEAN,
    SupplierPrintTechniqueID INT,
    UID VARCHAR(36)
);

CREATE TABLE IF NOT EXISTS ProductPriceSupplierProfits (
    ProductPriceSupplierProfitID INT AUTO_INCREMENT PRIMARY KEY,
    ProductPriceID INT,
    CustomerID INT,
    SupplierProfitPercentage DECIMAL(18,4)
);

CREATE TABLE IF NOT EXISTS ProductPriceLinkNetworkCommissions (
    ProductPriceLinkNetworkCommissionID INT AUTO_INCREMENT PRIMARY KEY,
    ProductPriceID INT,
    CustomerID INT,
    LinkNetworkCommissionPercentage DECIMAL(18,4)
);

CREATE TABLE IF NOT EXISTS ProductPriceCustomerFees (
    ProductPriceCustomerFeeID INT AUTO_INCREMENT PRIMARY KEY,
    ProductPriceID INT,
    CustomerID INT,
    CustomerFeePercentage DECIMAL(18,4)
);

CREATE TABLE IF NOT EXISTS ProductImages (
    ProductImageID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    ImageName VARCHAR(500),
    LargeImageName VARCHAR(500),
    Position INT,
    LogoPositionID INT,
    ProductColorID INT,
    ShowInProductDetails BOOLEAN,
    UID VARCHAR(36)
);

CREATE TABLE IF NOT EXISTS ProductCertificates (
    ProductCertificateID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    FileName VARCHAR(500),
    UID VARCHAR(36)
);

CREATE TABLE IF NOT EXISTS ProductFutureStocks (
    FutureStockID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    Value INT,
    Date DATETIME,
    UID VARCHAR(36)
);

CREATE TABLE IF NOT EXISTS ProductDownloads (
    ProductDownloadID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    URL VARCHAR(500),
    UID VARCHAR(36)
);

CREATE TABLE IF NOT EXISTS ProductSizes (
    ProductID INT NOT NULL,
    ProductSizeID INT,
    MOQ INT
);

CREATE TABLE IF NOT EXISTS ProductColors (
    ProductID INT NOT NULL,
    ProductColorID INT,
    MOQ INT
);

CREATE TABLE IF NOT EXISTS ProductProperties (
    ProductID INT NOT NULL,
    ProductPropertyID INT
);

CREATE TABLE IF NOT EXISTS ProductOptions (
    ProductID INT NOT NULL,
    ProductOptionID INT,
    MOQ INT,
    isDefault BOOLEAN
);

CREATE TABLE IF NOT EXISTS ProductCategories (
    ProductID INT NOT NULL,
    CategoryID INT,
    CustomerID INT
);

CREATE TABLE IF NOT EXISTS ProductPaymentTypes (
    ProductID INT NOT NULL,
    PaymentTypeID INT
);

CREATE TABLE IF NOT EXISTS ProductPaymentTerms (
    ProductID INT NOT NULL,
    PaymentTypeID INT,
    PaymentTermID INT
);

CREATE TABLE IF NOT EXISTS ProductLanguages (
    ProductID INT NOT NULL,
    LanguageID INT
);

CREATE TABLE IF NOT EXISTS ProductAdditionalCosts (
    ProductID INT NOT NULL,
    ProductAdditionalCostID INT,
    Price DECIMAL(18,4),
    CurrencyID INT,
    ProductAdditionalCostTypeID INT,
    isOptional BOOLEAN
);

CREATE TABLE IF NOT EXISTS ProductAdditionalCostOptions (
    ProductID INT NOT NULL,
    ProductAdditionalCostOptionID INT,
    Price DECIMAL(18,4)
);

CREATE TABLE IF NOT EXISTS ProductGovernmentalCosts (
    ProductID INT NOT NULL,
    ProductGovernmentalCostID INT,
    Price DECIMAL(18,4),
    CurrencyID INT,
    ProductAdditionalCostTypeID INT,
    isOptional BOOLEAN
);

CREATE TABLE IF NOT EXISTS ProductLogoPositions (
    ProductID INT NOT NULL,
    LogoPositionID INT,
    LogoHeight DOUBLE,
    LogoWidth DOUBLE
);

CREATE TABLE IF NOT EXISTS ProductLogoMaxAreas (
    ProductID INT NOT NULL,
    LogoMaxAreaID INT
);

CREATE TABLE IF NOT EXISTS RelatedProducts (
    ProductID INT NOT NULL,
    RelatedProductID INT
);

-- Translations of any object: ObjectType names its table, ObjectID its row.
CREATE TABLE IF NOT EXISTS Translations (
    TranslationID INT AUTO_INCREMENT PRIMARY KEY,
    LanguageID INT,
    LanguageCode VARCHAR(10),
    ObjectID INT NOT NULL,
    ObjectType VARCHAR(50) NOT NULL,
    PropertyName VARCHAR(100) NOT NULL,
    PropertyValue TEXT
);

CREATE TABLE IF NOT EXISTS Suppliers (
    SupplierID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(200) NOT NULL,
    QualityLevel INT,
    TreatDeliveryWeeksAsDaysForISPs BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE IF NOT EXISTS Countries (
    Code VARCHAR(10) PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO Countries (Code, Name) VALUES ('IN', 'India'), ('CN', 'China'), ('DE', 'Germany'), ('DK', 'Denmark'), ('US', 'United States');

-- Joint production runs of a product: orders join a run until its production date, and the
-- quantity ordered so far sets the price tier.
CREATE TABLE IF NOT EXISTS ProductionLines (
    ProductionLineID INT AUTO_INCREMENT PRIMARY KEY,
    ProductID INT NOT NULL,
    ProductionDate DATETIME,
    DeliveryDate DATETIME,
    NearestDeliveryDate DATETIME,
    OrderedQuantity INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS ProductionLinePrices (
    ProductionLinePriceID INT AUTO_INCREMENT PRIMARY KEY,
    ProductionLineID INT NOT NULL,
    MinimumQuantity INT NOT NULL,
    MaximumQuantity INT NOT NULL,
    Price DECIMAL(18,4) NOT NULL
);

CREATE TABLE IF NOT EXISTS ProductionLinePrintPrices (
    ProductionLinePrintPriceID INT AUTO_INCREMENT PRIMARY KEY,
    ProductionLinePriceID INT NOT NULL,
    LogoTypeID INT NOT NULL,
    NumberOfColors INT NOT NULL,
    LogoPositionID INT,
    LogoMaxAreaID INT,
    Price DECIMAL(18,4) NOT NULL,
    isFixedLogo BOOLEAN NOT NULL DEFAULT FALSE
);

-- The logo a customer has fixed for a product in a campaign: its print price goes on the tiers.
CREATE TABLE IF NOT EXISTS CustomerProductFixedLogos (
    CustomerID INT NOT NULL,
    CampaignId INT NOT NULL,
    ProductID INT NOT NULL,
    LogoTypeID INT NOT NULL,
    NumberOfColors INT NOT NULL,
    LogoPositionID INT,
    LogoMaxAreaID INT
);

-- Customer_Products: the web shops a product is shown on (none: every shop).
CREATE TABLE IF NOT EXISTS ProductCustomers (
    ProductID INT NOT NULL, CustomerID INT NOT NULL, isApproved BOOLEAN, IsOriginalProductPublished BOOLEAN
);

-- Campaigns, rewards and the products of a campaign ---------------------------------------

CREATE TABLE IF NOT EXISTS Campaigns (
    CampaignId INT AUTO_INCREMENT PRIMARY KEY,
    CampaignName VARCHAR(200) NOT NULL,
    CampaignDesc VARCHAR(1000),
    ValidFrom DATETIME,
    ValidTo DATETIME,
    IsActive BOOLEAN NOT NULL DEFAULT TRUE,
    CreatedBy INT,
    Icon VARCHAR(200),
    UnitRate DECIMAL(18,2) NOT NULL DEFAULT 0,
    ProductType VARCHAR(100),
    Product VARCHAR(200),
    CampaignPoint INT NOT NULL DEFAULT 0,
    Aprovel VARCHAR(50),
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Reward points: a ledger of points given (IsPointAdd) or taken for a user on a campaign; rows of
-- a campaign's batch may name a user by e-mail or user name only.
CREATE TABLE IF NOT EXISTS Rewards (
    RewardId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT,
    CampaignId INT NOT NULL,
    RewardPoints INT NOT NULL,
    ExpiryDate DATETIME,
    IsActive BOOLEAN NOT NULL DEFAULT TRUE,
    Description VARCHAR(500),
    Action VARCHAR(50),
    IsPointAdd BOOLEAN NOT NULL DEFAULT TRUE,
    Email VARCHAR(200),
    UserName VARCHAR(200),
    CustomerID INT,
    Status VARCHAR(50),
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS CampaignProducts (
    CampaignProductId INT AUTO_INCREMENT PRIMARY KEY,
    CampaignId INT NOT NULL,
    ProductId INT NOT NULL,
    UserId INT,
    IsExcluded BOOLEAN NOT NULL DEFAULT FALSE,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Payments, shopping carts and promo codes ------------------------------------------------

CREATE TABLE IF NOT EXISTS PaymentInformation (
    PaymentID INT AUTO_INCREMENT PRIMARY KEY,
    OrderId VARCHAR(100), TransactionCode VARCHAR(50), Plan VARCHAR(100), TransactionCurrency VARCHAR(10),
    ClientCode VARCHAR(100), MerchantTransactionID VARCHAR(100), mmp_Transaction VARCHAR(100), Custacc VARCHAR(100),
    PGBankCode VARCHAR(50), TransactionDate DATETIME, AtomTransactionId VARCHAR(100), f_code VARCHAR(20),
    Amount DECIMAL(18,2), Surcharge DECIMAL(18,2), BankName VARCHAR(100), BankTransactionId VARCHAR(100),
    AuthStatus VARCHAR(50), TransactionStatus VARCHAR(50), TransactionMode VARCHAR(50), TransactionMessage VARCHAR(1000)
);

CREATE TABLE IF NOT EXISTS ShoppingCartItems (
    ShoppingCartItemID INT AUTO_INCREMENT PRIMARY KEY,
    ShoppingCartID VARCHAR(100) NOT NULL,
    ProductID INT,
    Quantity INT NOT NULL,
    UnitPrice DECIMAL(18,2) NOT NULL
);

CREATE TABLE IF NOT EXISTS PromoCodes (
    PromoCode VARCHAR(50) PRIMARY KEY,
    DiscountPercentage DECIMAL(5,2) NOT NULL,
    IsActive BOOLEAN NOT NULL DEFAULT TRUE,
    ValidTo DATETIME
);

-- The settings of the penny-drop (bank account) verification services.
CREATE TABLE IF NOT EXISTS PennyDropServices (
    ServiceID INT AUTO_INCREMENT PRIMARY KEY,
    ServiceName VARCHAR(100) NOT NULL,
    ServiceURL VARCHAR(500),
    IsActive BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE TABLE IF NOT EXISTS RatioMaster (
    RatioMasterId INT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO RatioMaster (RatioMasterId, Name) VALUES (1, '0 - 500'), (2, '501 - 1000'), (3, '1001 - 5000'), (4, 'Above 5000');

-- Banner and billboard requests, with their master data.
CREATE TABLE IF NOT EXISTS BillBoards (
    BillBoardId INT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO BillBoards (BillBoardId, Name) VALUES (1, 'Digital products'), (2, 'Physical products'), (3, 'Merchandise');

CREATE TABLE IF NOT EXISTS Banners (
    BannerId INT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO Banners (BannerId, Name) VALUES (1, 'Home page'), (2, 'Campaign page');

CREATE TABLE IF NOT EXISTS BannerInfo (
    BannerInfoId INT AUTO_INCREMENT PRIMARY KEY,
    Salutation VARCHAR(500),
    FirstName VARCHAR(500),
    LastName VARCHAR(500),
    CompanyName VARCHAR(500),
    Department VARCHAR(500),
    CompanyEmail VARCHAR(500),
    Mobile VARCHAR(500),
    Product1 VARCHAR(500),
    Quantity1 INT,
    Product2 VARCHAR(500),
    Quantity2 INT,
    Product3 VARCHAR(500),
    Quantity3 INT,
    Product4 VARCHAR(500),
    Quantity4 INT,
    Product5 VARCHAR(500),
    Quantity5 INT,
    LogoType VARCHAR(500),
    RequiredBy VARCHAR(500),
    DeliveryType VARCHAR(500),
    DigitalProducts VARCHAR(500),
    PhysicalProducts VARCHAR(500),
    Merchandise_CompanyLogo VARCHAR(500),
    WhiteLabelling_Program VARCHAR(500),
    AnnualBudget VARCHAR(500),
    Target_Audience VARCHAR(500),
    BrandName VARCHAR(500),
    ModelNo VARCHAR(500),
    Quantity INT,
    Target_Price VARCHAR(500),
    BillBoardId INT,
    BannerId INT,
    DigitalProductName VARCHAR(500),
    PhysicalProductName VARCHAR(500),
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

-- OTPs: a new code replaces the earlier one of the same kind for that user (or user name) ----

CREATE OR REPLACE PROCEDURE AddOTP(IN pKind VARCHAR(20), IN pContact VARCHAR(200), IN pOTP INT, IN pUserId INT, IN pUserName VARCHAR(200))
BEGIN
    DELETE FROM OTPs WHERE Kind = pKind AND (UserId <=> pUserId) AND (UserName <=> pUserName);
    INSERT INTO OTPs (Kind, Contact, OTP, UserId, UserName) VALUES (pKind, pContact, pOTP, pUserId, pUserName);
END //

CREATE OR REPLACE PROCEDURE AddEmailOTP(IN Email VARCHAR(200), IN OTP INT, IN UserId INT)
BEGIN CALL AddOTP('Email', Email, OTP, UserId, NULL); END //
CREATE OR REPLACE PROCEDURE AddMobileOTP(IN Mobile VARCHAR(50), IN OTP INT, IN UserId INT)
BEGIN CALL AddOTP('Mobile', Mobile, OTP, UserId, NULL); END //
CREATE OR REPLACE PROCEDURE AddEmailLoginOTP(IN Email VARCHAR(200), IN OTP INT, IN UserId INT)
BEGIN CALL AddOTP('EmailLogin', Email, OTP, UserId, NULL); END //
CREATE OR REPLACE PROCEDURE AddMobileLoginOTP(IN Mobile VARCHAR(50), IN OTP INT, IN UserId INT)
BEGIN CALL AddOTP('MobileLogin', Mobile, OTP, UserId, NULL); END //
CREATE OR REPLACE PROCEDURE AddSignUpEmailOTP(IN Email VARCHAR(200), IN OTP INT, IN UserName VARCHAR(200))
BEGIN CALL AddOTP('SignUpEmail', Email, OTP, NULL, UserName); END //
CREATE OR REPLACE PROCEDURE AddSignUpMobileOTP(IN Mobile VARCHAR(50), IN OTP INT, IN UserName VARCHAR(200))
BEGIN CALL AddOTP('SignUpMobile', Mobile, OTP, NULL, UserName); END //

CREATE OR REPLACE PROCEDURE ValidateEmailOTP(IN Email VARCHAR(200), IN OTP INT, IN UserId INT)
BEGIN SELECT COUNT(*) FROM OTPs o WHERE o.Kind = 'Email' AND o.Contact = Email AND o.OTP = OTP AND o.UserId = UserId; END //
CREATE OR REPLACE PROCEDURE ValidateMobileOTP(IN Mobile VARCHAR(50), IN OTP INT, IN UserId INT)
BEGIN SELECT COUNT(*) FROM OTPs o WHERE o.Kind = 'Mobile' AND o.Contact = Mobile AND o.OTP = OTP AND o.UserId = UserId; END //
CREATE OR REPLACE PROCEDURE ValidateSignUpEmailOTP(IN Email VARCHAR(200), IN OTP INT, IN UserName VARCHAR(200))
BEGIN SELECT COUNT(*) FROM OTPs o WHERE o.Kind = 'SignUpEmail' AND o.Contact = Email AND o.OTP = OTP AND o.UserName = UserName; END //
CREATE OR REPLACE PROCEDURE ValidateSignUpMobileOTP(IN Mobile VARCHAR(50), IN OTP INT, IN UserName VARCHAR(200))
BEGIN SELECT COUNT(*) FROM OTPs o WHERE o.Kind = 'SignUpMobile' AND o.Contact = Mobile AND o.OTP = OTP AND o.UserName = UserName; END //

-- Contact look-ups -------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE GetContact(IN UserName VARCHAR(200))
BEGIN
    SELECT u.UserID, u.UserName, u.Name, u.Email, u.PhoneNumber, u.CustomerID FROM Users u WHERE u.UserName = UserName AND NOT u.isDeleted;
END //

CREATE OR REPLACE PROCEDURE GetCustomerName(IN UserId INT)
BEGIN
    SELECT c.Name FROM Users u JOIN Customers c ON c.CustomerID = u.CustomerID WHERE u.UserID = UserId;
END //

CREATE OR REPLACE PROCEDURE GetCustomerNameByUserName(IN UserName VARCHAR(200))
BEGIN
    SELECT c.Name FROM Users u JOIN Customers c ON c.CustomerID = u.CustomerID WHERE u.UserName = UserName;
END //

CREATE OR REPLACE PROCEDURE GetUserNamebyEmailLogin(IN Email VARCHAR(200))
BEGIN
    SELECT u.UserName, u.UserID, u.CustomerID FROM Users u WHERE u.Email = Email AND NOT u.isDeleted;
END //

CREATE OR REPLACE PROCEDURE GetUserNamebyMobileLogin(IN Mobile VARCHAR(50), IN Domain VARCHAR(200))
BEGIN
    SELECT u.UserName, u.UserID, u.CustomerID FROM Users u JOIN Customers c ON c.CustomerID = u.CustomerID
    WHERE u.PhoneNumber = Mobile AND c.DomainName = Domain AND NOT u.isDeleted;
END //

-- Brands and companies ---------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE CreateBrand(IN BrandName VARCHAR(200), IN BrandDescription VARCHAR(1000), IN IsActive BOOLEAN, IN IsUpdate BOOLEAN, IN Image VARCHAR(200), IN BrandEmailId VARCHAR(200))
BEGIN
    IF IsUpdate THEN
        UPDATE Brands b SET b.Description = BrandDescription, b.IsActive = IsActive, b.ImageName = Image, b.BrandEmailId = BrandEmailId WHERE b.Name = BrandName;
        SELECT b.BrandId FROM Brands b WHERE b.Name = BrandName;
    ELSE
        INSERT INTO Brands (Name, Description, IsActive, ImageName, BrandEmailId) VALUES (BrandName, BrandDescription, IsActive, Image, BrandEmailId);
        SELECT LAST_INSERT_ID();
    END IF;
END //

-- A page (PageIndex from 1) of the brands.
CREATE OR REPLACE PROCEDURE GetBrands(IN PageIndex INT, IN PageSize INT)
BEGIN
    DECLARE skipped INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT b.Name, b.Description, b.IsActive, b.BrandId, b.ImageName, b.BrandEmailId FROM Brands b ORDER BY b.Name LIMIT skipped, PageSize;
END //

CREATE OR REPLACE PROCEDURE GetBrandsList(IN BrandName VARCHAR(200))
BEGIN SELECT b.Name, b.Description, b.IsActive, b.BrandId, b.ImageName, b.BrandEmailId FROM Brands b WHERE b.Name LIKE CONCAT('%', BrandName, '%') ORDER BY b.Name; END //

CREATE OR REPLACE PROCEDURE GetBrand(IN BrandId INT)
BEGIN SELECT b.Name, b.Description, b.IsActive, b.BrandId, b.ImageName, b.BrandEmailId FROM Brands b WHERE b.BrandId = BrandId; END //

-- Products per brand among a campaign's products that the user has not excluded and the
-- customer's shop shows.
CREATE OR REPLACE PROCEDURE GetBrandCount(IN UserId INT, IN CustomerId INT, IN CampignID INT)
BEGIN
    SELECT b.Name, COUNT(DISTINCT p.ProductID) AS BrandCount, b.BrandId
    FROM CampaignProducts cp
    JOIN Products p ON p.ProductID = cp.ProductId AND NOT p.isDeleted
    JOIN Brands b ON b.BrandId = p.BrandId
    WHERE cp.CampaignId = CampignID AND NOT cp.IsExcluded
      AND NOT EXISTS (SELECT 1 FROM CampaignProducts x WHERE x.CampaignId = cp.CampaignId AND x.ProductId = cp.ProductId AND x.IsExcluded AND x.UserId = UserId)
      AND (NOT EXISTS (SELECT 1 FROM ProductCustomers pc WHERE pc.ProductID = p.ProductID)
           OR EXISTS (SELECT 1 FROM ProductCustomers pc WHERE pc.ProductID = p.ProductID AND pc.CustomerID = CustomerId))
    GROUP BY b.BrandId, b.Name ORDER BY b.Name;
END //

CREATE OR REPLACE PROCEDURE GetCompany(IN CompanyName VARCHAR(200))
BEGIN
    SELECT c.CompanyName, c.Name, c.CustomerID, c.ContactPerson, c.ContactNumber, c.ContactEmail, c.RegistrationNumber, c.DomainName,
           c.isWebShopActive, c.SalesEmail, c.SupportEmail, c.Website, c.ImageName
    FROM Customers c WHERE c.CompanyName LIKE CONCAT('%', CompanyName, '%') ORDER BY c.CompanyName;
END //

-- User budget transactions -----------------------------------------------------------------

CREATE OR REPLACE PROCEDURE UserBudgetTransactions_Get(IN UserID INT)
BEGIN
    SELECT t.UserTransactionID, t.UserID, t.CurrencyID, t.AmountCredit, t.TransactionDate, t.Spent, t.AssignedUserID, t.IsActive, t.Balance, t.AmountDebit
    FROM UserBudgetTransactions t WHERE t.UserID = UserID ORDER BY t.UserTransactionID;
END //

CREATE OR REPLACE PROCEDURE InsertUserBudgetTransaction(IN UserID INT, IN CurrencyID INT, IN AmountCredit DECIMAL(18,2), IN TransactionDate DATETIME,
    IN Spent VARCHAR(200), IN AssignedUserID INT, IN IsActive BOOLEAN, IN Balance DECIMAL(18,2), IN AmountDebit DECIMAL(18,2), OUT ReturnVal INT)
BEGIN
    INSERT INTO UserBudgetTransactions (UserID, CurrencyID, AmountCredit, TransactionDate, Spent, AssignedUserID, IsActive, Balance, AmountDebit)
    VALUES (UserID, CurrencyID, AmountCredit, TransactionDate, Spent, AssignedUserID, IsActive, Balance, AmountDebit);
    SET ReturnVal = 0;
END //

-- Payments ----------------------------------------------------------------------------------

-- Records a gateway payment; a transaction id that is already recorded is refused with a message.
CREATE OR REPLACE PROCEDURE InsertPaymentInformation(IN OrderId VARCHAR(100), IN TransactionCode VARCHAR(50), IN plan VARCHAR(100),
    IN TransactionCurrency VARCHAR(10), IN ClientCode VARCHAR(100), IN MerchantTransactionID VARCHAR(100), IN mmp_Transaction VARCHAR(100),
    IN Custacc VARCHAR(100), IN PGBankCode VARCHAR(50), IN TransactionDate DATETIME, IN AtomTransactionId VARCHAR(100), IN f_code VARCHAR(20),
    IN Amount DECIMAL(18,2), IN Surcharge DECIMAL(18,2), IN BankName VARCHAR(100), IN BankTransactionId VARCHAR(100), IN AuthStatus VARCHAR(50),
    IN TransactionStatus VARCHAR(50), IN TransactionMode VARCHAR(50), IN TransactionMessage VARCHAR(1000), OUT ErrorMessage VARCHAR(1000))
BEGIN
    IF MerchantTransactionID IS NOT NULL AND EXISTS (SELECT 1 FROM PaymentInformation p WHERE p.MerchantTransactionID = MerchantTransactionID) THEN
        SET ErrorMessage = 'This transaction is already recorded.';
    ELSE
        SET ErrorMessage = NULL;
        INSERT INTO PaymentInformation (OrderId, TransactionCode, Plan, TransactionCurrency, ClientCode, MerchantTransactionID, mmp_Transaction,
            Custacc, PGBankCode, TransactionDate, AtomTransactionId, f_code, Amount, Surcharge, BankName, BankTransactionId, AuthStatus,
            TransactionStatus, TransactionMode, TransactionMessage)
        VALUES (OrderId, TransactionCode, plan, TransactionCurrency, ClientCode, MerchantTransactionID, mmp_Transaction,
            Custacc, PGBankCode, TransactionDate, AtomTransactionId, f_code, Amount, Surcharge, BankName, BankTransactionId, AuthStatus,
            TransactionStatus, TransactionMode, TransactionMessage);
    END IF;
END //

-- The gateway's status code (f_code) of the order's latest payment, found by order id or client code.
CREATE OR REPLACE PROCEDURE uspgetpaymentstaussp(IN OrderId VARCHAR(100))
BEGIN
    SELECT p.f_code FROM PaymentInformation p WHERE p.OrderId = OrderId OR p.ClientCode = OrderId ORDER BY p.PaymentID DESC LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE GetShoppingCartbasedPrice(IN ShoppingCartID VARCHAR(100))
BEGIN
    SELECT SUM(i.Quantity * i.UnitPrice) FROM ShoppingCartItems i WHERE i.ShoppingCartID = ShoppingCartID;
END //

-- The cart's price less the discount of an active promo code that has not run out.
CREATE OR REPLACE PROCEDURE GetFeeAfterPromoCode(IN ShoppingCartID VARCHAR(100), IN PromoCode VARCHAR(50))
BEGIN
    DECLARE discount DECIMAL(5,2) DEFAULT 0;
    SELECT COALESCE(MAX(c.DiscountPercentage), 0) INTO discount FROM PromoCodes c
    WHERE c.PromoCode = PromoCode AND c.IsActive AND (c.ValidTo IS NULL OR c.ValidTo >= NOW());
    SELECT ROUND(SUM(i.Quantity * i.UnitPrice) * (100 - discount) / 100, 2) FROM ShoppingCartItems i WHERE i.ShoppingCartID = ShoppingCartID;
END //

CREATE OR REPLACE PROCEDURE GetServiceForPennyDrop()
BEGIN
    SELECT s.ServiceID, s.ServiceName, s.ServiceURL, s.IsActive FROM PennyDropServices s WHERE s.IsActive ORDER BY s.ServiceID;
END //

-- Users -------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE IsUsernameCustomerPairUnique(IN UserName VARCHAR(200), IN CustomerID INT)
BEGIN
    SELECT COUNT(*) FROM Users u WHERE u.UserName = UserName AND u.CustomerID = CustomerID AND NOT u.isDeleted;
END //

-- Stores a user; with a campaign, the user's reward points go on it. Returns the new UserID.
CREATE OR REPLACE PROCEDURE CreateUser(IN CustomerID INT,
    IN UserName VARCHAR(300),
    IN Name VARCHAR(300),
    IN FirstName VARCHAR(300),
    IN LastName VARCHAR(300),
    IN Password VARCHAR(300),
    IN Department VARCHAR(300),
    IN JobPosition VARCHAR(300),
    IN RoleCode VARCHAR(300),
    IN WorkSite VARCHAR(300),
    IN CurrencyID INT,
    IN LanguageID INT,
    IN CompanyName VARCHAR(300),
    IN PhoneNumber VARCHAR(300),
    IN Email VARCHAR(300),
    IN EmailForInvoices VARCHAR(300),
    IN Address VARCHAR(300),
    IN Address2 VARCHAR(300),
    IN Address3 VARCHAR(300),
    IN City VARCHAR(300),
    IN PostalCode VARCHAR(300),
    IN Country VARCHAR(300),
    IN isSameAsInvoiceAddress BOOLEAN,
    IN DeliveryCompanyName VARCHAR(300),
    IN DeliveryPhoneNumber VARCHAR(300),
    IN DeliveryAddress VARCHAR(300),
    IN DeliveryAddress2 VARCHAR(300),
    IN DeliveryAddress3 VARCHAR(300),
    IN DeliveryCity VARCHAR(300),
    IN DeliveryCountry VARCHAR(300),
    IN DeliveryEmail VARCHAR(300),
    IN DeliveryContactPerson VARCHAR(300),
    IN DeliveryPostalCode VARCHAR(300),
    IN DeliveryInstructions VARCHAR(500),
    IN VAT VARCHAR(300),
    IN PanNumer VARCHAR(300),
    IN Comment VARCHAR(1000),
    IN IsRequireUsersApproved BOOLEAN,
    IN isDeleted BOOLEAN,
    IN PaymentByCard BOOLEAN,
    IN PaymentByInvoice BOOLEAN,
    IN DiscountPercentage DOUBLE,
    IN EANNumber VARCHAR(300),
    IN FirstLogin BOOLEAN,
    IN UserType VARCHAR(300),
    IN DomainName VARCHAR(300),
    IN SupplierID INT,
    IN UndersupplierID INT,
    IN KYCStatus BOOLEAN,
    IN RewardPoints DECIMAL(18,2), IN CampaignId INT)
BEGIN
    DECLARE newUserId INT;
    INSERT INTO Users (CustomerID, UserName, Name, FirstName, LastName, Password, Department, JobPosition, RoleCode, WorkSite, CurrencyID, LanguageID, CompanyName, PhoneNumber, Email, EmailForInvoices, Address, Address2, Address3, City, PostalCode, Country, isSameAsInvoiceAddress, DeliveryCompanyName, DeliveryPhoneNumber, DeliveryAddress, DeliveryAddress2, DeliveryAddress3, DeliveryCity, DeliveryCountry, DeliveryEmail, DeliveryContactPerson, DeliveryPostalCode, DeliveryInstructions, VAT, PanNumer, Comment, IsRequireUsersApproved, isDeleted, PaymentByCard, PaymentByInvoice, DiscountPercentage, EANNumber, FirstLogin, UserType, DomainName, SupplierID, UndersupplierID, KYCStatus)
    VALUES (CustomerID, UserName, Name, FirstName, LastName, Password, Department, JobPosition, RoleCode, WorkSite, CurrencyID, LanguageID, CompanyName, PhoneNumber, Email, EmailForInvoices, Address, Address2, Address3, City, PostalCode, Country, isSameAsInvoiceAddress, DeliveryCompanyName, DeliveryPhoneNumber, DeliveryAddress, DeliveryAddress2, DeliveryAddress3, DeliveryCity, DeliveryCountry, DeliveryEmail, DeliveryContactPerson, DeliveryPostalCode, DeliveryInstructions, VAT, PanNumer, Comment, IsRequireUsersApproved, isDeleted, PaymentByCard, PaymentByInvoice, DiscountPercentage, EANNumber, FirstLogin, UserType, DomainName, SupplierID, UndersupplierID, KYCStatus);
    SET newUserId = LAST_INSERT_ID();
    IF CampaignId IS NOT NULL AND RewardPoints > 0 THEN
        INSERT INTO Rewards (UserId, CampaignId, RewardPoints, ExpiryDate, IsActive, Description, Action, IsPointAdd, Email, UserName, CustomerID, Status)
        SELECT newUserId, c.CampaignId, RewardPoints, c.ValidTo, TRUE, 'Bulk user creation', 'Add', TRUE, Email, UserName, CustomerID, 'Approved'
        FROM Campaigns c WHERE c.CampaignId = CampaignId;
    END IF;
    SELECT newUserId;
END //

-- Campaigns ---------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE AddCampaign(IN CampaignName VARCHAR(200), IN CampaignDesc VARCHAR(1000), IN validFrom DATETIME, IN validTo DATETIME,
    IN IsActive BOOLEAN, IN CreatedBy INT, IN Icon VARCHAR(200), IN UnitRate DECIMAL(18,2), IN ProductType VARCHAR(100), IN Product VARCHAR(200),
    IN CampaignPoint INT, IN Aprovel VARCHAR(50))
BEGIN
    INSERT INTO Campaigns (CampaignName, CampaignDesc, ValidFrom, ValidTo, IsActive, CreatedBy, Icon, UnitRate, ProductType, Product, CampaignPoint, Aprovel)
    VALUES (CampaignName, CampaignDesc, validFrom, validTo, IsActive, CreatedBy, Icon, COALESCE(UnitRate, 0), ProductType, Product, COALESCE(CampaignPoint, 0), Aprovel);
    SELECT LAST_INSERT_ID();
END //

-- Returns 1 when the campaign exists (and is updated), else 0.
CREATE OR REPLACE PROCEDURE UpdateCampaign(IN CampaignName VARCHAR(200), IN CampaignDesc VARCHAR(1000), IN validFrom DATETIME, IN validTo DATETIME,
    IN IsActive BOOLEAN, IN CampaignId INT, IN CreatedBy INT, IN Icon VARCHAR(200), IN UnitRate DECIMAL(18,2), IN ProductType VARCHAR(100),
    IN Product VARCHAR(200), IN CampaignPoint INT, IN Aprovel VARCHAR(50))
BEGIN
    UPDATE Campaigns c SET c.CampaignName = CampaignName, c.CampaignDesc = CampaignDesc, c.ValidFrom = validFrom, c.ValidTo = validTo,
        c.IsActive = IsActive, c.CreatedBy = CreatedBy, c.Icon = Icon, c.UnitRate = COALESCE(UnitRate, 0), c.ProductType = ProductType,
        c.Product = Product, c.CampaignPoint = COALESCE(CampaignPoint, 0), c.Aprovel = Aprovel
    WHERE c.CampaignId = CampaignId;
    SELECT COUNT(*) FROM Campaigns c WHERE c.CampaignId = CampaignId;
END //

-- A page (PageIndex from 1) of the campaigns, newest first; with IsProductMap only those that have products.
CREATE OR REPLACE PROCEDURE GetCampaigns(IN PageSize INT, IN PageIndex INT, IN IsProductMap BOOLEAN)
BEGIN
    DECLARE skipped INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT c.CampaignName, c.CampaignDesc, c.ValidFrom, c.ValidTo, c.IsActive, c.CampaignId, c.Icon, c.UnitRate, c.ProductType, c.Product, c.CampaignPoint, c.Aprovel
    FROM Campaigns c
    WHERE NOT IsProductMap OR EXISTS (SELECT 1 FROM CampaignProducts cp WHERE cp.CampaignId = c.CampaignId AND NOT cp.IsExcluded)
    ORDER BY c.CampaignId DESC LIMIT skipped, PageSize;
END //

CREATE OR REPLACE PROCEDURE GetCampaignId(IN CampaignId INT)
BEGIN
    SELECT c.CampaignName, c.CampaignDesc, c.ValidFrom, c.ValidTo, c.IsActive, c.CampaignId, c.Icon, c.UnitRate, c.ProductType, c.Product, c.CampaignPoint, c.Aprovel
    FROM Campaigns c WHERE c.CampaignId = CampaignId;
END //

-- Rewards ---------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE AddRewards(IN UserId INT, IN RewardPoints INT, IN CampaignId INT, IN ExpairyDate DATETIME, IN Active BOOLEAN,
    IN `Desc` VARCHAR(500), IN Action VARCHAR(50), IN IsPointAdd BOOLEAN, IN Email VARCHAR(200), IN UserName VARCHAR(200))
BEGIN
    INSERT INTO Rewards (UserId, CampaignId, RewardPoints, ExpiryDate, IsActive, Description, Action, IsPointAdd, Email, UserName, CustomerID, Status)
    SELECT UserId, CampaignId, RewardPoints, ExpairyDate, COALESCE(Active, TRUE), `Desc`, Action, COALESCE(IsPointAdd, TRUE), Email, UserName,
        (SELECT u.CustomerID FROM Users u WHERE u.UserID = UserId), 'Approved';
    SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE AddExtraReward(IN UserId INT, IN RewardPoints INT, IN CampaignId INT, IN ExpairyDate DATETIME, IN Active BOOLEAN,
    IN `Desc` VARCHAR(500), IN Action VARCHAR(50), IN IsPointAdd BOOLEAN)
BEGIN
    INSERT INTO Rewards (UserId, CampaignId, RewardPoints, ExpiryDate, IsActive, Description, Action, IsPointAdd, Email, UserName, CustomerID, Status)
    SELECT UserId, CampaignId, RewardPoints, ExpairyDate, COALESCE(Active, TRUE), `Desc`, Action, COALESCE(IsPointAdd, TRUE), u.Email, u.UserName, u.CustomerID, 'Approved'
    FROM (SELECT 1) one LEFT JOIN Users u ON u.UserID = UserId;
    SELECT LAST_INSERT_ID();
END //

-- One row of a campaign's batch: the user is found by user name (or e-mail) on the customer.
CREATE OR REPLACE PROCEDURE AddRewardscampaign(IN RewardPoints INT, IN CampaignId INT, IN ExpairyDate DATETIME, IN Active BOOLEAN,
    IN Email VARCHAR(200), IN UserName VARCHAR(200), IN CustomerID INT, OUT ReturnVal INT)
BEGIN
    INSERT INTO Rewards (UserId, CampaignId, RewardPoints, ExpiryDate, IsActive, Description, Action, IsPointAdd, Email, UserName, CustomerID, Status)
    SELECT (SELECT MIN(u.UserID) FROM Users u WHERE u.CustomerID = CustomerID AND (u.UserName = UserName OR u.Email = Email)),
        CampaignId, RewardPoints, ExpairyDate, COALESCE(Active, TRUE), 'Campaign reward', 'Add', TRUE, Email, UserName, CustomerID, 'Approved';
    SET ReturnVal = 0;
    SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE GetRewardPointsCampaign(IN CampaignId INT)
BEGIN
    SELECT r.CampaignId, r.RewardPoints AS InitialPoint, r.Description, r.ExpiryDate, r.Email, r.UserName, r.IsActive
    FROM Rewards r WHERE r.CampaignId = CampaignId AND r.IsPointAdd ORDER BY r.RewardId;
END //

-- A user's balance per campaign: points given less points taken.
CREATE OR REPLACE PROCEDURE GetMappedRewardList(IN PageSize INT, IN PageIndex INT, IN UserId INT)
BEGIN
    DECLARE skipped INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT SUM(CASE WHEN r.IsPointAdd THEN r.RewardPoints ELSE -r.RewardPoints END) AS BalancePoints, c.CampaignDesc,
        MAX(r.ExpiryDate) AS RewardExpiredDate, c.ValidFrom AS CampaignExpiredFrom, c.ValidTo AS CampaignExpiredTo, c.CampaignId,
        r.UserId AS UserID, c.CampaignName, c.Aprovel
    FROM Rewards r JOIN Campaigns c ON c.CampaignId = r.CampaignId
    WHERE r.UserId = UserId AND r.IsActive
    GROUP BY c.CampaignId, r.UserId ORDER BY c.CampaignId DESC LIMIT skipped, PageSize;
END //

CREATE OR REPLACE PROCEDURE UserCampaign(IN UserId INT)
BEGIN
    SELECT SUM(CASE WHEN r.IsPointAdd THEN r.RewardPoints ELSE -r.RewardPoints END) AS BalancePoints, c.CampaignDesc,
        MAX(r.ExpiryDate) AS RewardExpiredDate, c.ValidFrom AS CampaignExpiredFrom, c.ValidTo AS CampaignExpiredTo, c.CampaignId,
        r.UserId AS UserID, c.CampaignName, MAX(r.RewardId) AS RewardId, c.Icon, MAX(r.Status) AS Status
    FROM Rewards r JOIN Campaigns c ON c.CampaignId = r.CampaignId
    WHERE r.UserId = UserId AND r.IsActive
    GROUP BY c.CampaignId, r.UserId ORDER BY c.CampaignId DESC;
END //

-- Campaign products: a product is linked once; a user's exclusion is a row of its own --------

CREATE OR REPLACE PROCEDURE AddCampaignProduct(IN ProductId INT, IN CampaignId INT, IN UserId INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM CampaignProducts cp WHERE cp.ProductId = ProductId AND cp.CampaignId = CampaignId AND NOT cp.IsExcluded) THEN
        INSERT INTO CampaignProducts (CampaignId, ProductId, UserId) VALUES (CampaignId, ProductId, UserId);
    END IF;
    SELECT MIN(cp.CampaignProductId) FROM CampaignProducts cp WHERE cp.ProductId = ProductId AND cp.CampaignId = CampaignId AND NOT cp.IsExcluded;
END //

CREATE OR REPLACE PROCEDURE DeleteCampaignProduct(IN ProductId INT, IN CampaignId INT, IN UserId INT)
BEGIN
    DELETE cp FROM CampaignProducts cp WHERE cp.ProductId = ProductId AND cp.CampaignId = CampaignId;
    SELECT ROW_COUNT();
END //

CREATE OR REPLACE PROCEDURE ExcludeCampaignProduct(IN ProductId INT, IN CampaignId INT, IN UserId INT)
BEGIN
    INSERT INTO CampaignProducts (CampaignId, ProductId, UserId, IsExcluded) VALUES (CampaignId, ProductId, UserId, TRUE);
    SELECT LAST_INSERT_ID();
END //

-- A page of the campaigns with the number of their products that the user has not excluded.
CREATE OR REPLACE PROCEDURE CampaignProductList(IN PageSize INT, IN PageIndex INT, IN UserId INT)
BEGIN
    DECLARE skipped INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT c.CampaignDesc, c.ValidFrom, c.ValidTo, c.CampaignId, c.CampaignName,
        (SELECT COUNT(DISTINCT cp.ProductId) FROM CampaignProducts cp WHERE cp.CampaignId = c.CampaignId AND NOT cp.IsExcluded
            AND NOT EXISTS (SELECT 1 FROM CampaignProducts x WHERE x.CampaignId = cp.CampaignId AND x.ProductId = cp.ProductId AND x.IsExcluded AND x.UserId = UserId)) AS ProductCount,
        c.Icon, c.UnitRate, c.ProductType, c.Product, c.CampaignPoint, c.Aprovel, (SELECT COUNT(*) FROM Campaigns) AS TotalCount
    FROM Campaigns c ORDER BY c.CampaignId DESC LIMIT skipped, PageSize;
END //

CREATE OR REPLACE PROCEDURE GetPriceRangeList()
BEGIN
    SELECT r.RatioMasterId, r.Name FROM RatioMaster r ORDER BY r.RatioMasterId;
END //

-- Banners -------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE CreateBanner(IN Salutation VARCHAR(500), IN FirstName VARCHAR(500), IN LastName VARCHAR(500), IN CompanyName VARCHAR(500), IN Department VARCHAR(500), IN CompanyEmail VARCHAR(500), IN Mobile VARCHAR(500), IN Product1 VARCHAR(500), IN Quantity1 INT, IN Product2 VARCHAR(500), IN Quantity2 INT, IN Product3 VARCHAR(500), IN Quantity3 INT, IN Product4 VARCHAR(500), IN Quantity4 INT, IN Product5 VARCHAR(500), IN Quantity5 INT, IN LogoType VARCHAR(500), IN RequiredBy VARCHAR(500), IN DeliveryType VARCHAR(500), IN DigitalProducts VARCHAR(500), IN PhysicalProducts VARCHAR(500), IN Merchandise_CompanyLogo VARCHAR(500), IN WhiteLabelling_Program VARCHAR(500), IN AnnualBudget VARCHAR(500), IN Target_Audience VARCHAR(500), IN BrandName VARCHAR(500), IN ModelNo VARCHAR(500), IN Quantity INT, IN Target_Price VARCHAR(500), IN BillBoardId INT, IN BannerId INT, IN DigitalProductName VARCHAR(500), IN PhysicalProductName VARCHAR(500))
BEGIN
    INSERT INTO BannerInfo (Salutation, FirstName, LastName, CompanyName, Department, CompanyEmail, Mobile, Product1, Quantity1, Product2, Quantity2, Product3, Quantity3, Product4, Quantity4, Product5, Quantity5, LogoType, RequiredBy, DeliveryType, DigitalProducts, PhysicalProducts, Merchandise_CompanyLogo, WhiteLabelling_Program, AnnualBudget, Target_Audience, BrandName, ModelNo, Quantity, Target_Price, BillBoardId, BannerId, DigitalProductName, PhysicalProductName) VALUES (Salutation, FirstName, LastName, CompanyName, Department, CompanyEmail, Mobile, Product1, Quantity1, Product2, Quantity2, Product3, Quantity3, Product4, Quantity4, Product5, Quantity5, LogoType, RequiredBy, DeliveryType, DigitalProducts, PhysicalProducts, Merchandise_CompanyLogo, WhiteLabelling_Program, AnnualBudget, Target_Audience, BrandName, ModelNo, Quantity, Target_Price, BillBoardId, BannerId, DigitalProductName, PhysicalProductName);
    SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE GetBannerMaster()
BEGIN
    SELECT b.BillBoardId, b.Name FROM BillBoards b ORDER BY b.BillBoardId;
    SELECT b.BannerId, b.Name FROM Banners b ORDER BY b.BannerId;
END //

CREATE OR REPLACE PROCEDURE GetBannerList()
BEGIN
    SELECT b.* FROM BannerInfo b ORDER BY b.BannerInfoId DESC;
END //

CREATE OR REPLACE PROCEDURE GetBanner(IN BannerInfoId INT)
BEGIN
    SELECT b.* FROM BannerInfo b WHERE b.BannerInfoId = BannerInfoId;
END //

-- Products -----------------------------------------------------------------------------------

-- Table-valued parameters arrive as JSON text of untyped columns: booleans as "True"/"False",
-- dates as DateTime.ToString() wrote them (invariant or en-US culture).
CREATE OR REPLACE FUNCTION TextToBool(t VARCHAR(50)) RETURNS BOOLEAN DETERMINISTIC
RETURN CASE WHEN t IS NULL OR t = '' THEN NULL ELSE t IN ('True', 'true', '1') END //

CREATE OR REPLACE FUNCTION TextToDate(t VARCHAR(50)) RETURNS DATETIME DETERMINISTIC
RETURN CASE WHEN t IS NULL OR t = '' THEN NULL
    WHEN t LIKE '%M' THEN STR_TO_DATE(t, '%c/%e/%Y %l:%i:%s %p')
    WHEN t LIKE '%/%' THEN STR_TO_DATE(t, '%c/%e/%Y %H:%i:%s')
    ELSE CAST(t AS DATETIME) END //

-- Stores a product with all its child rows and their translations; returns its ProductID.
CREATE OR REPLACE PROCEDURE CreateProduct(IN ProductTableParameter LONGTEXT,
    IN ProductPricesTableParameter LONGTEXT,
    IN ProductPrintPricesTableParameter LONGTEXT,
    IN ProductPrintPricesTranslationsTableParameter LONGTEXT,
    IN ProductPriceSupplierProfitsTableParameter LONGTEXT,
    IN ProductPriceLinkNetworkCommissionsTableParameter LONGTEXT,
    IN ProductPriceCustomerFeesTableParameter LONGTEXT,
    IN ProductImagesTableParameter LONGTEXT,
    IN ProductImagesTranslationsTableParameter LONGTEXT,
    IN ProductCertificatesTableParameter LONGTEXT,
    IN ProductCertificatesTranslationsTableParameter LONGTEXT,
    IN FutureStockTableParameter LONGTEXT,
    IN FutureStockTranslationsTableParameter LONGTEXT,
    IN ProductDownloadsTableParameter LONGTEXT,
    IN ProductDownloadsTranslationsTableParameter LONGTEXT,
    IN ProductSizesTableParameter LONGTEXT,
    IN ProductColorsTableParameter LONGTEXT,
    IN ProductPropertiesTableParameter LONGTEXT,
    IN ProductOptionsTableParameter LONGTEXT,
    IN ProductCustomersTableParameter LONGTEXT,
    IN ProductCategoriesTableParameter LONGTEXT,
    IN ProductPaymentTypesTableParameter LONGTEXT,
    IN ProductPaymentTermsTableParameter LONGTEXT,
    IN ProductLanguagesTableParameter LONGTEXT,
    IN ProductAdditionalCostsTableParameter LONGTEXT,
    IN ProductAdditionalCostOptionsTableParameter LONGTEXT,
    IN ProductGovernmentalCostsTableParameter LONGTEXT,
    IN ProductLogoPositionsTableParameter LONGTEXT,
    IN ProductLogoMaxAreasTableParameter LONGTEXT,
    IN RelatedProductsTableParameter LONGTEXT,
    IN TranslationsTableParameter LONGTEXT,
    IN BrandId INT, IN ProductsCategoryID INT, OUT ProductID INT)
BEGIN
    INSERT INTO Products (SupplierID, ProductIdManual, isImported, ClonedFromProductIdManual, ParentProductID, StockParentProductID, UndersupplierID, UndersupplierProductID, VisibleOnLinkNetwork, MinimumOrder, MinimumProductionOrder, DeliveryWeeksFrom, DeliveryWeeksTo, ImageName, LinkToVideo, PiecesPerUnit, FixedUnits, UnitWeight, UnitHeight, UnitWidth, UnitDepth, UnitDiameter, UnitsPerCarton, CartonWeight, CartonHeight, CartonWidth, CartonDepth, UnitsOnPallet, CurrencyID, PrintPricesCurrencyID, VisibleDate, DiscontinuedDate, UpdateReminderDate, AllowOrderSketch, SketchPrice, AllowOrderSampleWithoutLogo, SampleWithoutLogoPrice, SampleWithoutLogoDeliveryDays, AllowOrderSampleWithLogo, SampleWithLogoPrice, SampleWithLogoDeliveryDays, InspectionFee, isInternalStockProduct, StockBalance, StockBalanceAlert, OnStockFromDate, NextShipmentDate, NextShipmentStockBalance, ProductNewEndDate, ProductFeaturedEndDate, ProductHotDealEndDate, ProductDiscountEndDate, ProductDiscountPercentage, ChristmasGiftEndDate, ExpressDeliveryEndDate, NewsEndDate, SpecialOffersEndDate, isIndexedBySearchEngines, ProductUnitID, isExpressOrderEnabled, isTransportationFree, DisableTransportationCostCalculation, isTransportationHandlingCostFree, TransportationOriginCountryCode, isVolumeItem, UserID, isDeleted, IsUpdated, DefaultLogoTypeID, DefaultLogoPositionID, DefaultLogoMaxAreaID, isMarketingProduct, HSCode, WarehouseID, ProductionProductID, SupplierFamilyCode, SupplierProductBrand, SupplierIntraCode, CountryOfOrigin, DisablePriceDropNotification, BarCode, CreatedByCustomerID, BrandId, ProductsCategoryID)
    SELECT j.SupplierID, j.ProductIdManual, TextToBool(j.isImported), j.ClonedFromProductIdManual, j.ParentProductID, j.StockParentProductID, j.UndersupplierID, j.UndersupplierProductID, TextToBool(j.VisibleOnLinkNetwork), j.MinimumOrder, j.MinimumProductionOrder, j.DeliveryWeeksFrom, j.DeliveryWeeksTo, j.ImageName, j.LinkToVideo, j.PiecesPerUnit, TextToBool(j.FixedUnits), j.UnitWeight, j.UnitHeight, j.UnitWidth, j.UnitDepth, j.UnitDiameter, j.UnitsPerCarton, j.CartonWeight, j.CartonHeight, j.CartonWidth, j.CartonDepth, j.UnitsOnPallet, j.CurrencyID, j.PrintPricesCurrencyID, TextToDate(j.VisibleDate), TextToDate(j.DiscontinuedDate), TextToDate(j.UpdateReminderDate), TextToBool(j.AllowOrderSketch), j.SketchPrice, TextToBool(j.AllowOrderSampleWithoutLogo), j.SampleWithoutLogoPrice, j.SampleWithoutLogoDeliveryDays, TextToBool(j.AllowOrderSampleWithLogo), j.SampleWithLogoPrice, j.SampleWithLogoDeliveryDays, j.InspectionFee, TextToBool(j.isInternalStockProduct), j.StockBalance, j.StockBalanceAlert, TextToDate(j.OnStockFromDate), TextToDate(j.NextShipmentDate), j.NextShipmentStockBalance, TextToDate(j.ProductNewEndDate), TextToDate(j.ProductFeaturedEndDate), TextToDate(j.ProductHotDealEndDate), TextToDate(j.ProductDiscountEndDate), j.ProductDiscountPercentage, TextToDate(j.ChristmasGiftEndDate), TextToDate(j.ExpressDeliveryEndDate), TextToDate(j.NewsEndDate), TextToDate(j.SpecialOffersEndDate), TextToBool(j.isIndexedBySearchEngines), j.ProductUnitID, TextToBool(j.isExpressOrderEnabled), TextToBool(j.isTransportationFree), TextToBool(j.DisableTransportationCostCalculation), TextToBool(j.isTransportationHandlingCostFree), j.TransportationOriginCountryCode, TextToBool(j.isVolumeItem), j.UserID, TextToBool(j.isDeleted), TextToBool(j.IsUpdated), j.DefaultLogoTypeID, j.DefaultLogoPositionID, j.DefaultLogoMaxAreaID, TextToBool(j.isMarketingProduct), j.HSCode, j.WarehouseID, j.ProductionProductID, j.SupplierFamilyCode, j.SupplierProductBrand, j.SupplierIntraCode, j.CountryOfOrigin, TextToBool(j.DisablePriceDropNotification), j.BarCode, j.CreatedByCustomerID, BrandId, ProductsCategoryID
    FROM JSON_TABLE(COALESCE(ProductTableParameter, '[]'), '$[*]' COLUMNS (
            SupplierID INT PATH '$.SupplierID',
            ProductIdManual VARCHAR(500) PATH '$.ProductIdManual',
            isImported VARCHAR(50) PATH '$.isImported',
            ClonedFromProductIdManual VARCHAR(500) PATH '$.ClonedFromProductIdManual',
            ParentProductID INT PATH '$.ParentProductID',
            StockParentProductID INT PATH '$.StockParentProductID',
            UndersupplierID INT PATH '$.UndersupplierID',
            UndersupplierProductID VARCHAR(500) PATH '$.UndersupplierProductID',
            VisibleOnLinkNetwork VARCHAR(50) PATH '$.VisibleOnLinkNetwork',
            MinimumOrder INT PATH '$.MinimumOrder',
            MinimumProductionOrder INT PATH '$.MinimumProductionOrder',
            DeliveryWeeksFrom INT PATH '$.DeliveryWeeksFrom',
            DeliveryWeeksTo INT PATH '$.DeliveryWeeksTo',
            ImageName VARCHAR(500) PATH '$.ImageName',
            LinkToVideo VARCHAR(500) PATH '$.LinkToVideo',
            PiecesPerUnit INT PATH '$.PiecesPerUnit',
            FixedUnits VARCHAR(50) PATH '$.FixedUnits',
            UnitWeight DOUBLE PATH '$.UnitWeight',
            UnitHeight DOUBLE PATH '$.UnitHeight',
            UnitWidth DOUBLE PATH '$.UnitWidth',
            UnitDepth DOUBLE PATH '$.UnitDepth',
            UnitDiameter DOUBLE PATH '$.UnitDiameter',
            UnitsPerCarton INT PATH '$.UnitsPerCarton',
            CartonWeight DOUBLE PATH '$.CartonWeight',
            CartonHeight DOUBLE PATH '$.CartonHeight',
            CartonWidth DOUBLE PATH '$.CartonWidth',
            CartonDepth DOUBLE PATH '$.CartonDepth',
            UnitsOnPallet INT PATH '$.UnitsOnPallet',
            CurrencyID INT PATH '$.CurrencyID',
            PrintPricesCurrencyID INT PATH '$.PrintPricesCurrencyID',
            VisibleDate VARCHAR(50) PATH '$.VisibleDate',
            DiscontinuedDate VARCHAR(50) PATH '$.DiscontinuedDate',
            UpdateReminderDate VARCHAR(50) PATH '$.UpdateReminderDate',
            AllowOrderSketch VARCHAR(50) PATH '$.AllowOrderSketch',
            SketchPrice DECIMAL(18,4) PATH '$.SketchPrice',
            AllowOrderSampleWithoutLogo VARCHAR(50) PATH '$.AllowOrderSampleWithoutLogo',
            SampleWithoutLogoPrice DECIMAL(18,4) PATH '$.SampleWithoutLogoPrice',
            SampleWithoutLogoDeliveryDays INT PATH '$.SampleWithoutLogoDeliveryDays',
            AllowOrderSampleWithLogo VARCHAR(50) PATH '$.AllowOrderSampleWithLogo',
            SampleWithLogoPrice DECIMAL(18,4) PATH '$.SampleWithLogoPrice',
            SampleWithLogoDeliveryDays INT PATH '$.SampleWithLogoDeliveryDays',
            InspectionFee DECIMAL(18,4) PATH '$.InspectionFee',
            isInternalStockProduct VARCHAR(50) PATH '$.isInternalStockProduct',
            StockBalance INT PATH '$.StockBalance',
            StockBalanceAlert INT PATH '$.StockBalanceAlert',
            OnStockFromDate VARCHAR(50) PATH '$.OnStockFromDate',
            NextShipmentDate VARCHAR(50) PATH '$.NextShipmentDate',
            NextShipmentStockBalance INT PATH '$.NextShipmentStockBalance',
            ProductNewEndDate VARCHAR(50) PATH '$.ProductNewEndDate',
            ProductFeaturedEndDate VARCHAR(50) PATH '$.ProductFeaturedEndDate',
            ProductHotDealEndDate VARCHAR(50) PATH '$.ProductHotDealEndDate',
            ProductDiscountEndDate VARCHAR(50) PATH '$.ProductDiscountEndDate',
            ProductDiscountPercentage INT PATH '$.ProductDiscountPercentage',
            ChristmasGiftEndDate VARCHAR(50) PATH '$.ChristmasGiftEndDate',
            ExpressDeliveryEndDate VARCHAR(50) PATH '$.ExpressDeliveryEndDate',
            NewsEndDate VARCHAR(50) PATH '$.NewsEndDate',
            SpecialOffersEndDate VARCHAR(50) PATH '$.SpecialOffersEndDate',
            isIndexedBySearchEngines VARCHAR(50) PATH '$.isIndexedBySearchEngines',
            ProductUnitID INT PATH '$.ProductUnitID',
            isExpressOrderEnabled VARCHAR(50) PATH '$.isExpressOrderEnabled',
            isTransportationFree VARCHAR(50) PATH '$.isTransportationFree',
            DisableTransportationCostCalculation VARCHAR(50) PATH '$.DisableTransportationCostCalculation',
            isTransportationHandlingCostFree VARCHAR(50) PATH '$.isTransportationHandlingCostFree',
            TransportationOriginCountryCode VARCHAR(500) PATH '$.TransportationOriginCountryCode',
            isVolumeItem VARCHAR(50) PATH '$.isVolumeItem',
            UserID INT PATH '$.UserID',
            isDeleted VARCHAR(50) PATH '$.isDeleted',
            IsUpdated VARCHAR(50) PATH '$.IsUpdated',
            DefaultLogoTypeID INT PATH '$.DefaultLogoTypeID',
            DefaultLogoPositionID INT PATH '$.DefaultLogoPositionID',
            DefaultLogoMaxAreaID INT PATH '$.DefaultLogoMaxAreaID',
            isMarketingProduct VARCHAR(50) PATH '$.isMarketingProduct',
            HSCode VARCHAR(500) PATH '$.HSCode',
            WarehouseID INT PATH '$.WarehouseID',
            ProductionProductID INT PATH '$.ProductionProductID',
            SupplierFamilyCode VARCHAR(500) PATH '$.SupplierFamilyCode',
            SupplierProductBrand VARCHAR(500) PATH '$.SupplierProductBrand',
            SupplierIntraCode VARCHAR(500) PATH '$.SupplierIntraCode',
            CountryOfOrigin VARCHAR(500) PATH '$.CountryOfOrigin',
            DisablePriceDropNotification VARCHAR(50) PATH '$.DisablePriceDropNotification',
            BarCode VARCHAR(500) PATH '$.BarCode',
            CreatedByCustomerID INT PATH '$.CreatedByCustomerID')) j;
    SET ProductID = LAST_INSERT_ID();

    INSERT INTO Translations (LanguageID, LanguageCode, ObjectID, ObjectType, PropertyName, PropertyValue)
    SELECT j.LanguageID, j.LanguageCode, ProductID, 'Products', j.PropertyName, j.PropertyValue
    FROM JSON_TABLE(COALESCE(TranslationsTableParameter, '[]'), '$[*]' COLUMNS (
            LanguageID INT PATH '$.LanguageID',
            LanguageCode VARCHAR(10) PATH '$.LanguageCode',
            PropertyName VARCHAR(100) PATH '$.PropertyName',
            PropertyValue TEXT PATH '$.PropertyValue',
            ParentUID VARCHAR(36) PATH '$.ParentUID')) j;

    INSERT INTO ProductPrices (ProductID, MinimumQuantity, MaximumQuantity, Price, isFixedPrice, UID)
    SELECT ProductID, j.MinimumQuantity, j.MaximumQuantity, j.Price, TextToBool(j.isFixedPrice), j.UID FROM JSON_TABLE(COALESCE(ProductPricesTableParameter, '[]'), '$[*]' COLUMNS (
            MinimumQuantity INT PATH '$.MinimumQuantity',
            MaximumQuantity INT PATH '$.MaximumQuantity',
            Price DECIMAL(18,4) PATH '$.Price',
            isFixedPrice VARCHAR(50) PATH '$.isFixedPrice',
            UID VARCHAR(36) PATH '$.UID')) j;

    INSERT INTO ProductPrintPrices (ProductPriceID, LogoTypeID, NumberOfColors, Price, ScreenChargesCost, SetupCost, HandlingCost, HandlingCostTypeID, ToolCost, isFixedLogo, LogoPositionID, LogoMaxAreaID, isDefault, SupplierPrintTechniqueID, UID)
    SELECT pp.ProductPriceID, j.LogoTypeID, j.NumberOfColors, j.Price, j.ScreenChargesCost, j.SetupCost, j.HandlingCost, j.HandlingCostTypeID, j.ToolCost, TextToBool(j.isFixedLogo), j.LogoPositionID, j.LogoMaxAreaID, TextToBool(j.isDefault), j.SupplierPrintTechniqueID, j.UID
    FROM JSON_TABLE(COALESCE(ProductPrintPricesTableParameter, '[]'), '$[*]' COLUMNS (
            LogoTypeID INT PATH '$.LogoTypeID',
            NumberOfColors INT PATH '$.NumberOfColors',
            Price DECIMAL(18,4) PATH '$.Price',
            ScreenChargesCost DECIMAL(18,4) PATH '$.ScreenChargesCost',
            SetupCost DECIMAL(18,4) PATH '$.SetupCost',
            HandlingCost DECIMAL(18,4) PATH '$.HandlingCost',
            HandlingCostTypeID INT PATH '$.HandlingCostTypeID',
            ToolCost DECIMAL(18,4) PATH '$.ToolCost',
            isFixedLogo VARCHAR(50) PATH '$.isFixedLogo',
            LogoPositionID INT PATH '$.LogoPositionID',
            LogoMaxAreaID INT PATH '$.LogoMaxAreaID',
            isDefault VARCHAR(50) PATH '$.isDefault',
            SupplierPrintTechniqueID INT PATH '$.SupplierPrintTechniqueID',
            ParentUID VARCHAR(36) PATH '$.ParentUID',
            UID VARCHAR(36) PATH '$.UID')) j JOIN ProductPrices pp ON pp.UID = j.ParentUID;

    INSERT INTO ProductPriceSupplierProfits (ProductPriceID, CustomerID, SupplierProfitPercentage)
    SELECT pp.ProductPriceID, j.CustomerID, j.SupplierProfitPercentage
    FROM JSON_TABLE(COALESCE(ProductPriceSupplierProfitsTableParameter, '[]'), '$[*]' COLUMNS (
            CustomerID INT PATH '$.CustomerID',
            SupplierProfitPercentage DECIMAL(18,4) PATH '$.SupplierProfitPercentage',
            ParentUID VARCHAR(36) PATH '$.ParentUID')) j JOIN ProductPrices pp ON pp.UID = j.ParentUID;

    INSERT INTO ProductPriceLinkNetworkCommissions (ProductPriceID, CustomerID, LinkNetworkCommissionPercentage)
    SELECT pp.ProductPriceID, j.CustomerID, j.LinkNetworkCommissionPercentage
    FROM JSON_TABLE(COALESCE(ProductPriceLinkNetworkCommissionsTableParameter, '[]'), '$[*]' COLUMNS (
            CustomerID INT PATH '$.CustomerID',
            LinkNetworkCommissionPercentage DECIMAL(18,4) PATH '$.LinkNetworkCommissionPercentage',
            ParentUID VARCHAR(36) PATH '$.ParentUID')) j JOIN ProductPrices pp ON pp.UID = j.ParentUID;

    INSERT INTO ProductPriceCustomerFees (ProductPriceID, CustomerID, CustomerFeePercentage)
    SELECT pp.ProductPriceID, j.CustomerID, j.CustomerFeePercentage
    FROM JSON_TABLE(COALESCE(ProductPriceCustomerFeesTableParameter, '[]'), '$[*]' COLUMNS (
            CustomerID INT PATH '$.CustomerID',
            CustomerFeePercentage DECIMAL(18,4) PATH '$.CustomerFeePercentage',
            ParentUID VARCHAR(36) PATH '$.ParentUID')) j JOIN ProductPrices pp ON pp.UID = j.ParentUID;

    INSERT INTO ProductImages (ProductID, ImageName, LargeImageName, Position, LogoPositionID, ProductColorID, ShowInProductDetails, UID)
    SELECT ProductID, j.ImageName, j.LargeImageName, j.Position, j.LogoPositionID, j.ProductColorID, TextToBool(j.ShowInProductDetails), j.UID FROM JSON_TABLE(COALESCE(ProductImagesTableParameter, '[]'), '$[*]' COLUMNS (
            ImageName VARCHAR(500) PATH '$.ImageName',
            LargeImageName VARCHAR(500) PATH '$.LargeImageName',
            Position INT PATH '$.Position',
            LogoPositionID INT PATH '$.LogoPositionID',
            ProductColorID INT PATH '$.ProductColorID',
            ShowInProductDetails VARCHAR(50) PATH '$.ShowInProductDetails',
            UID VARCHAR(36) PATH '$.UID')) j;

    INSERT INTO ProductCertificates (ProductID, FileName, UID)
    SELECT ProductID, j.FileName, j.UID FROM JSON_TABLE(COALESCE(ProductCertificatesTableParameter, '[]'), '$[*]' COLUMNS (
            FileName VARCHAR(500) PATH '$.FileName',
            UID VARCHAR(36) PATH '$.UID')) j;

    INSERT INTO ProductFutureStocks (ProductID, Value, Date, UID)
    SELECT ProductID, j.Value, TextToDate(j.Date), j.UID FROM JSON_TABLE(COALESCE(FutureStockTableParameter, '[]'), '$[*]' COLUMNS (
            Value INT PATH '$.Value',
            Date VARCHAR(50) PATH '$.Date',
            UID VARCHAR(36) PATH '$.UID')) j;

    INSERT INTO ProductDownloads (ProductID, URL, UID)
    SELECT ProductID, j.URL, j.UID FROM JSON_TABLE(COALESCE(ProductDownloadsTableParameter, '[]'), '$[*]' COLUMNS (
            URL VARCHAR(500) PATH '$.URL',
            UID VARCHAR(36) PATH '$.UID')) j;

    -- Translations of the print prices, images, certificates, future stock and downloads:
    -- each finds its row by the UID the row was written with and keeps the ObjectType it came with.
    INSERT INTO Translations (LanguageID, LanguageCode, ObjectID, ObjectType, PropertyName, PropertyValue)
    SELECT j.LanguageID, j.LanguageCode, x.ObjectID, j.ObjectType, j.PropertyName, j.PropertyValue
    FROM JSON_TABLE(JSON_MERGE_PRESERVE(COALESCE(ProductPrintPricesTranslationsTableParameter, '[]'), COALESCE(ProductImagesTranslationsTableParameter, '[]'),
            COALESCE(ProductCertificatesTranslationsTableParameter, '[]'), COALESCE(FutureStockTranslationsTableParameter, '[]'),
            COALESCE(ProductDownloadsTranslationsTableParameter, '[]')), '$[*]' COLUMNS (
            LanguageID INT PATH '$.LanguageID',
            LanguageCode VARCHAR(10) PATH '$.LanguageCode',
            ObjectType VARCHAR(50) PATH '$.ObjectType',
            PropertyName VARCHAR(100) PATH '$.PropertyName',
            PropertyValue TEXT PATH '$.PropertyValue',
            ParentUID VARCHAR(36) PATH '$.ParentUID')) j
    JOIN (SELECT pp.ProductPrintPriceID AS ObjectID, pp.UID FROM ProductPrintPrices pp
          UNION ALL SELECT i.ProductImageID, i.UID FROM ProductImages i
          UNION ALL SELECT c.ProductCertificateID, c.UID FROM ProductCertificates c
          UNION ALL SELECT f.FutureStockID, f.UID FROM ProductFutureStocks f
          UNION ALL SELECT d.ProductDownloadID, d.UID FROM ProductDownloads d) x ON x.UID = j.ParentUID;

    INSERT INTO ProductSizes (ProductID, ProductSizeID, MOQ)
    SELECT ProductID, j.ProductSizeID, j.MOQ FROM JSON_TABLE(COALESCE(ProductSizesTableParameter, '[]'), '$[*]' COLUMNS (
            ProductSizeID INT PATH '$.ProductSizeID',
            MOQ INT PATH '$.MOQ')) j;

    INSERT INTO ProductColors (ProductID, ProductColorID, MOQ)
    SELECT ProductID, j.ProductColorID, j.MOQ FROM JSON_TABLE(COALESCE(ProductColorsTableParameter, '[]'), '$[*]' COLUMNS (
            ProductColorID INT PATH '$.ProductColorID',
            MOQ INT PATH '$.MOQ')) j;

    INSERT INTO ProductProperties (ProductID, ProductPropertyID)
    SELECT ProductID, j.ProductPropertyID FROM JSON_TABLE(COALESCE(ProductPropertiesTableParameter, '[]'), '$[*]' COLUMNS (
            ProductPropertyID INT PATH '$.ProductPropertyID')) j;

    INSERT INTO ProductOptions (ProductID, ProductOptionID, MOQ, isDefault)
    SELECT ProductID, j.ProductOptionID, j.MOQ, TextToBool(j.isDefault) FROM JSON_TABLE(COALESCE(ProductOptionsTableParameter, '[]'), '$[*]' COLUMNS (
            ProductOptionID INT PATH '$.ProductOptionID',
            MOQ INT PATH '$.MOQ',
            isDefault VARCHAR(50) PATH '$.isDefault')) j;

    INSERT INTO ProductCustomers (ProductID, CustomerID, isApproved, IsOriginalProductPublished)
    SELECT ProductID, j.CustomerID, TextToBool(j.isApproved), TextToBool(j.IsOriginalProductPublished) FROM JSON_TABLE(COALESCE(ProductCustomersTableParameter, '[]'), '$[*]' COLUMNS (
            CustomerID INT PATH '$.CustomerID',
            isApproved VARCHAR(50) PATH '$.isApproved',
            IsOriginalProductPublished VARCHAR(50) PATH '$.IsOriginalProductPublished')) j;

    INSERT INTO ProductCategories (ProductID, CategoryID, CustomerID)
    SELECT ProductID, j.CategoryID, j.CustomerID FROM JSON_TABLE(COALESCE(ProductCategoriesTableParameter, '[]'), '$[*]' COLUMNS (
            CategoryID INT PATH '$.CategoryID',
            CustomerID INT PATH '$.CustomerID')) j;

    INSERT INTO ProductPaymentTypes (ProductID, PaymentTypeID)
    SELECT ProductID, j.PaymentTypeID FROM JSON_TABLE(COALESCE(ProductPaymentTypesTableParameter, '[]'), '$[*]' COLUMNS (
            PaymentTypeID INT PATH '$.PaymentTypeID')) j;

    INSERT INTO ProductPaymentTerms (ProductID, PaymentTypeID, PaymentTermID)
    SELECT ProductID, j.PaymentTypeID, j.PaymentTermID FROM JSON_TABLE(COALESCE(ProductPaymentTermsTableParameter, '[]'), '$[*]' COLUMNS (
            PaymentTypeID INT PATH '$.PaymentTypeID',
            PaymentTermID INT PATH '$.PaymentTermID')) j;

    INSERT INTO ProductLanguages (ProductID, LanguageID)
    SELECT ProductID, j.LanguageID FROM JSON_TABLE(COALESCE(ProductLanguagesTableParameter, '[]'), '$[*]' COLUMNS (
            LanguageID INT PATH '$.LanguageID')) j;

    INSERT INTO ProductAdditionalCosts (ProductID, ProductAdditionalCostID, Price, CurrencyID, ProductAdditionalCostTypeID, isOptional)
    SELECT ProductID, j.ProductAdditionalCostID, j.Price, j.CurrencyID, j.ProductAdditionalCostTypeID, TextToBool(j.isOptional) FROM JSON_TABLE(COALESCE(ProductAdditionalCostsTableParameter, '[]'), '$[*]' COLUMNS (
            ProductAdditionalCostID INT PATH '$.ProductAdditionalCostID',
            Price DECIMAL(18,4) PATH '$.Price',
            CurrencyID INT PATH '$.CurrencyID',
            ProductAdditionalCostTypeID INT PATH '$.ProductAdditionalCostTypeID',
            isOptional VARCHAR(50) PATH '$.isOptional')) j;

    INSERT INTO ProductAdditionalCostOptions (ProductID, ProductAdditionalCostOptionID, Price)
    SELECT ProductID, j.ProductAdditionalCostOptionID, j.Price FROM JSON_TABLE(COALESCE(ProductAdditionalCostOptionsTableParameter, '[]'), '$[*]' COLUMNS (
            ProductAdditionalCostOptionID INT PATH '$.ProductAdditionalCostOptionID',
            Price DECIMAL(18,4) PATH '$.Price')) j;

    INSERT INTO ProductGovernmentalCosts (ProductID, ProductGovernmentalCostID, Price, CurrencyID, ProductAdditionalCostTypeID, isOptional)
    SELECT ProductID, j.ProductGovernmentalCostID, j.Price, j.CurrencyID, j.ProductAdditionalCostTypeID, TextToBool(j.isOptional) FROM JSON_TABLE(COALESCE(ProductGovernmentalCostsTableParameter, '[]'), '$[*]' COLUMNS (
            ProductGovernmentalCostID INT PATH '$.ProductGovernmentalCostID',
            Price DECIMAL(18,4) PATH '$.Price',
            CurrencyID INT PATH '$.CurrencyID',
            ProductAdditionalCostTypeID INT PATH '$.ProductAdditionalCostTypeID',
            isOptional VARCHAR(50) PATH '$.isOptional')) j;

    INSERT INTO ProductLogoPositions (ProductID, LogoPositionID, LogoHeight, LogoWidth)
    SELECT ProductID, j.LogoPositionID, j.LogoHeight, j.LogoWidth FROM JSON_TABLE(COALESCE(ProductLogoPositionsTableParameter, '[]'), '$[*]' COLUMNS (
            LogoPositionID INT PATH '$.LogoPositionID',
            LogoHeight DOUBLE PATH '$.LogoHeight',
            LogoWidth DOUBLE PATH '$.LogoWidth')) j;

    INSERT INTO ProductLogoMaxAreas (ProductID, LogoMaxAreaID)
    SELECT ProductID, j.LogoMaxAreaID FROM JSON_TABLE(COALESCE(ProductLogoMaxAreasTableParameter, '[]'), '$[*]' COLUMNS (
            LogoMaxAreaID INT PATH '$.LogoMaxAreaID')) j;

    INSERT INTO RelatedProducts (ProductID, RelatedProductID)
    SELECT ProductID, j.RelatedProductID FROM JSON_TABLE(COALESCE(RelatedProductsTableParameter, '[]'), '$[*]' COLUMNS (
            RelatedProductID INT PATH '$.RelatedProductID')) j;

END //

-- The id behind a sheet value: S a supplier by name, C a currency by code, U a product unit by
-- name, UI the user of the supplier whose id is the value; 0 when nothing matches.
CREATE OR REPLACE PROCEDURE GetIdforValues(IN Name VARCHAR(200), IN `Key` VARCHAR(5), IN CustomerId INT)
BEGIN
    SELECT COALESCE(CASE `Key`
        WHEN 'S' THEN (SELECT MIN(s.SupplierID) FROM Suppliers s WHERE s.Name = Name)
        WHEN 'C' THEN (SELECT MIN(c.CurrencyID) FROM Currencies c WHERE c.Code = Name)
        WHEN 'U' THEN (SELECT MIN(u.ProductUnitID) FROM ProductUnits u WHERE u.Name = Name)
        WHEN 'UI' THEN (SELECT MIN(u.UserID) FROM Users u WHERE u.SupplierID = Name)
    END, 0);
END //

-- The campaign preview: 12 result sets, in the order of CampaignBO.GetCampaignProductList's
-- TableMappings. Products are the campaign's, not excluded, shown on the customer's shop; a
-- product's priority production line is its next run that has not started.
CREATE OR REPLACE PROCEDURE CampaignProduct(IN CampaignId INT, IN CustomerID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE PreviewProducts (
        ProductID INT PRIMARY KEY, CampaignId INT, ProductIdManual VARCHAR(100), SupplierQualityLevel INT, ParentProductID INT,
        StockParentProductID INT, StockParentProductDiscontinuedDate DATETIME, ProductName TEXT, SupplierID INT, ImageName VARCHAR(200),
        ProductCardLabel TEXT, ProductUnitName VARCHAR(50), CurrencyCode VARCHAR(3), DeliveryWeeksFrom INT, DeliveryWeeksTo INT,
        MinimumOrder INT, isInternalStockProduct BOOLEAN, StockBalance INT, PriorityProductProductionLineID INT, ProductionDate DATETIME,
        DeliveryDate DATETIME, NearestDeliveryDate DATETIME, OrderedQuantity INT NOT NULL DEFAULT 0, TransportationOriginCountryCode VARCHAR(10),
        TransportationOriginCountryName VARCHAR(100), isMarketingProduct BOOLEAN, BrandId INT, BrandName VARCHAR(200), ParentStockBalance INT,
        ParentOnStockFromDate DATETIME, TreatDeliveryWeeksAsDaysForISPs BOOLEAN, ProductNewEndDate DATETIME, ProductDiscountEndDate DATETIME,
        ProductDiscountPercentage INT, VATPercentage DOUBLE);
    INSERT INTO PreviewProducts (ProductID, CampaignId, ProductIdManual, ParentProductID, StockParentProductID, SupplierID, ImageName,
        DeliveryWeeksFrom, DeliveryWeeksTo, MinimumOrder, isInternalStockProduct, StockBalance, TransportationOriginCountryCode,
        isMarketingProduct, BrandId, ProductNewEndDate, ProductDiscountEndDate, ProductDiscountPercentage, PriorityProductProductionLineID)
    SELECT DISTINCT p.ProductID, CampaignId, p.ProductIdManual, p.ParentProductID, p.StockParentProductID, p.SupplierID, p.ImageName,
        p.DeliveryWeeksFrom, p.DeliveryWeeksTo, p.MinimumOrder, p.isInternalStockProduct, p.StockBalance, p.TransportationOriginCountryCode,
        p.isMarketingProduct, COALESCE(p.BrandId, 0), p.ProductNewEndDate, p.ProductDiscountEndDate, p.ProductDiscountPercentage,
        (SELECT pl.ProductionLineID FROM ProductionLines pl WHERE pl.ProductID = p.ProductID AND pl.ProductionDate >= CURDATE()
         ORDER BY pl.ProductionDate, pl.ProductionLineID LIMIT 1)
    FROM CampaignProducts cp JOIN Products p ON p.ProductID = cp.ProductId AND NOT p.isDeleted
    WHERE cp.CampaignId = CampaignId AND NOT cp.IsExcluded
      AND (NOT EXISTS (SELECT 1 FROM ProductCustomers pc WHERE pc.ProductID = p.ProductID)
           OR EXISTS (SELECT 1 FROM ProductCustomers pc WHERE pc.ProductID = p.ProductID AND pc.CustomerID = CustomerID));
    UPDATE PreviewProducts pp
        LEFT JOIN Suppliers s ON s.SupplierID = pp.SupplierID
        LEFT JOIN ProductUnits u ON u.ProductUnitID = (SELECT p.ProductUnitID FROM Products p WHERE p.ProductID = pp.ProductID)
        LEFT JOIN Currencies cu ON cu.CurrencyID = (SELECT p.CurrencyID FROM Products p WHERE p.ProductID = pp.ProductID)
        LEFT JOIN Countries co ON co.Code = pp.TransportationOriginCountryCode
        LEFT JOIN Brands b ON b.BrandId = pp.BrandId
        LEFT JOIN Products parent ON parent.ProductID = COALESCE(pp.ParentProductID, pp.StockParentProductID)
        LEFT JOIN ProductionLines pl ON pl.ProductionLineID = pp.PriorityProductProductionLineID
    SET pp.SupplierQualityLevel = s.QualityLevel, pp.TreatDeliveryWeeksAsDaysForISPs = COALESCE(s.TreatDeliveryWeeksAsDaysForISPs, FALSE),
        pp.ProductUnitName = u.Name, pp.CurrencyCode = cu.Code, pp.TransportationOriginCountryName = co.Name, pp.BrandName = b.Name,
        pp.ParentStockBalance = parent.StockBalance, pp.ParentOnStockFromDate = parent.OnStockFromDate,
        pp.StockParentProductDiscontinuedDate = (SELECT sp.DiscontinuedDate FROM Products sp WHERE sp.ProductID = pp.StockParentProductID),
        pp.ProductionDate = pl.ProductionDate, pp.DeliveryDate = pl.DeliveryDate, pp.NearestDeliveryDate = pl.NearestDeliveryDate,
        pp.OrderedQuantity = COALESCE(pl.OrderedQuantity, 0),
        pp.VATPercentage = (SELECT c.VATPercentage FROM Customers c WHERE c.CustomerID = CustomerID),
        pp.ProductName = (SELECT t.PropertyValue FROM Translations t WHERE t.ObjectType = 'Products' AND t.ObjectID = pp.ProductID
            AND t.PropertyName = 'ProductName' ORDER BY t.LanguageID LIMIT 1),
        pp.ProductCardLabel = (SELECT t.PropertyValue FROM Translations t WHERE t.ObjectType = 'Products' AND t.ObjectID = pp.ProductID
            AND t.PropertyName = 'ProductCardLabel' ORDER BY t.LanguageID LIMIT 1);

    CREATE OR REPLACE TEMPORARY TABLE PreviewMaster (CampaignId INT, CampaignDesc VARCHAR(1000), ValidFrom DATETIME, ValidTo DATETIME,
        CampaignName VARCHAR(200), NumberOfProducts INT, UnitRate DECIMAL(18,2), ProductType VARCHAR(100), Product VARCHAR(200), CampaignPoint INT);
    INSERT INTO PreviewMaster
    SELECT c.CampaignId, c.CampaignDesc, c.ValidFrom, c.ValidTo, c.CampaignName, (SELECT COUNT(*) FROM PreviewProducts), c.UnitRate,
        c.ProductType, c.Product, c.CampaignPoint
    FROM Campaigns c WHERE c.CampaignId = CampaignId;

    SELECT * FROM PreviewMaster;
    SELECT * FROM PreviewProducts ORDER BY ProductID;
    SELECT CampaignId, p.ProductID, p.ProductPriceID, p.MinimumQuantity, p.MaximumQuantity, p.Price FROM ProductPrices p
    WHERE p.ProductID IN (SELECT pp.ProductID FROM PreviewProducts pp) OR p.ProductID IN (SELECT pp.ParentProductID FROM PreviewProducts pp)
    ORDER BY p.ProductID, p.MinimumQuantity;
    SELECT f.CampaignId, f.ProductID, f.LogoTypeID, f.NumberOfColors, f.LogoPositionID, f.LogoMaxAreaID FROM CustomerProductFixedLogos f
    WHERE f.CampaignId = CampaignId AND f.CustomerID = CustomerID;
    SELECT p.ProductID, pr.ProductPriceID, pr.LogoTypeID, pr.NumberOfColors, pr.LogoPositionID, pr.LogoMaxAreaID, pr.Price, pr.isFixedLogo
    FROM ProductPrintPrices pr JOIN ProductPrices p ON p.ProductPriceID = pr.ProductPriceID
    WHERE p.ProductID IN (SELECT pp.ProductID FROM PreviewProducts pp);
    SELECT CampaignId, l.ProductionLineID, l.ProductionLinePriceID, l.MinimumQuantity, l.MaximumQuantity, l.Price FROM ProductionLinePrices l
    WHERE l.ProductionLineID IN (SELECT pp.PriorityProductProductionLineID FROM PreviewProducts pp) ORDER BY l.ProductionLineID, l.MinimumQuantity;
    SELECT l.ProductionLineID, pr.ProductionLinePriceID, pr.LogoTypeID, pr.NumberOfColors, pr.LogoPositionID, pr.LogoMaxAreaID, pr.Price, pr.isFixedLogo
    FROM ProductionLinePrintPrices pr JOIN ProductionLinePrices l ON l.ProductionLinePriceID = pr.ProductionLinePriceID
    WHERE l.ProductionLineID IN (SELECT pp.PriorityProductProductionLineID FROM PreviewProducts pp);
    SELECT t.TranslationID, t.LanguageID, t.LanguageCode, t.ObjectID, t.ObjectType, t.PropertyName, t.PropertyValue FROM Translations t
    WHERE t.ObjectType = 'Campaigns' AND t.ObjectID = CampaignId;
    SELECT c.ProductID, c.ProductColorID, c.MOQ FROM ProductColors c WHERE c.ProductID IN (SELECT pp.ProductID FROM PreviewProducts pp);
    SELECT f.ProductID, f.FutureStockID, f.Value, f.Date FROM ProductFutureStocks f
    WHERE f.ProductID IN (SELECT pp.ProductID FROM PreviewProducts pp) ORDER BY f.ProductID, f.Date;
    SELECT f.ProductID, f.FutureStockID, f.Value, f.Date FROM ProductFutureStocks f
    WHERE f.ProductID IN (SELECT COALESCE(pp.ParentProductID, pp.StockParentProductID) FROM PreviewProducts pp) ORDER BY f.ProductID, f.Date;
    SELECT d.ProductID, d.ProductDownloadID, d.URL FROM ProductDownloads d WHERE d.ProductID IN (SELECT pp.ProductID FROM PreviewProducts pp);
END //

DELIMITER ;
