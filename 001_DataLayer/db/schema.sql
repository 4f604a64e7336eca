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
    ImageName VARCHAR(200)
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

-- Customer_Products: the web shops a product is shown on (none: every shop).
CREATE TABLE IF NOT EXISTS ProductCustomers (
    ProductID INT NOT NULL, CustomerID INT NOT NULL, isApproved BOOLEAN, IsOriginalProductPublished BOOLEAN
);

-- Campaigns, rewards and the products of a campaign ---------------------------------------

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

CREATE OR REPLACE PROCEDURE GetBrands()
BEGIN SELECT b.Name, b.Description, b.IsActive, b.BrandId, b.ImageName, b.BrandEmailId FROM Brands b ORDER BY b.Name; END //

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

DELIMITER ;
