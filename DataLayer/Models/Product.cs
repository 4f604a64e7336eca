/*
 * Product catalog shapes. Product holds a product's scalar settings plus one list per kind of
 * child item, and ProductPreview is a lighter product card shape. Most child item classes carry
 * their own ActionOptions value of undefined, insert or update, set per item apart from the
 * parent, and many also hold Translation lists for their texts. Nearly every scalar is nullable,
 * so an unset value stays null instead of 0, false or a default date. ProductColors,
 * ProductFutureStock and Translations in the data layer map query rows into Product_ProductColor,
 * Product_FutureStock and Translation.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// Members have no explicit values, so undefined is 0 and is what every Action property holds
    /// until set; insert and update follow as 1 and 2.
    /// </summary>
    public enum ActionOptions
    {
        undefined,
        insert,
        update
    }

    public class Translation
    {
        public int TranslationID { get; set; }
        public int LanguageID { get; set; }
        public string LanguageCode { get; set; }
        public string ObjectType { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        /// <summary>
        /// Each translation holds one property's value in one language, named by ObjectType and
        /// PropertyName, and carries its own Action.
        /// </summary>
        public ActionOptions Action { get; set; }
    }

    public class Product
    {
        public int SupplierID { get; set; }
        public string ProductIdManual { get; set; }
        /// <summary>
        /// Nullable flags like this one have three states, null, true or false, so code reading
        /// them has to decide what null means.
        /// </summary>
        public bool? isImported { get; set; }
        /// <summary>
        /// The ClonedFrom fields pair a supplier id with a manual product id, the same pairing as
        /// SupplierID and ProductIdManual above.
        /// </summary>
        public int? ClonedFromSupplierID { get; set; }
        public string ClonedFromProductIdManual { get; set; }
        public int? ParentProductID { get; set; }
        public int? StockParentProductID { get; set; }
        public int? UndersupplierID { get; set; }
        public string UndersupplierProductID { get; set; }
        public bool? VisibleOnLinkNetwork { get; set; }
        public int? MinimumOrder { get; set; }
        public int? MinimumProductionOrder { get; set; }
        /// <summary>
        /// With DeliveryWeeksTo this forms a from/to range in weeks; both ends are nullable and set
        /// independently.
        /// </summary>
        public int? DeliveryWeeksFrom { get; set; }
        public int? DeliveryWeeksTo { get; set; }
        public string ImageName { get; set; }
        public string LinkToVideo { get; set; }
        public int? PiecesPerUnit { get; set; }
        public bool? FixedUnits { get; set; }
        /// <summary>
        /// Unit and carton measures are doubles, while prices, fees and costs in these models are
        /// decimals.
        /// </summary>
        public double? UnitWeight { get; set; }
        public double? UnitHeight { get; set; }
        public double? UnitWidth { get; set; }
        public double? UnitDepth { get; set; }
        public double? UnitDiameter { get; set; }
        public int? UnitsPerCarton { get; set; }
        public double? CartonWeight { get; set; }
        public double? CartonHeight { get; set; }
        public double? CartonWidth { get; set; }
        public double? CartonDepth { get; set; }
        public int? UnitsOnPallet { get; set; }
        public int? CurrencyID { get; set; }
        public int? PrintPricesCurrencyID { get; set; }
        public DateTime? VisibleDate { get; set; }
        public DateTime? DiscontinuedDate { get; set; }
        public DateTime? UpdateReminderDate { get; set; }
        public bool? AllowOrderSketch { get; set; }
        /// <summary>
        /// Each sketch or sample option pairs an Allow flag with its price, and the two sample
        /// options also carry a delivery day count.
        /// </summary>
        public decimal? SketchPrice { get; set; }
        public bool? AllowOrderSampleWithoutLogo { get; set; }
        public decimal? SampleWithoutLogoPrice { get; set; }
        public int? SampleWithoutLogoDeliveryDays { get; set; }
        public bool? AllowOrderSampleWithLogo { get; set; }
        public decimal? SampleWithLogoPrice { get; set; }
        public int? SampleWithLogoDeliveryDays { get; set; }
        public decimal? InspectionFee { get; set; }
        public bool? isInternalStockProduct { get; set; }
        /// <summary>
        /// StockBalance, StockBalanceAlert and NextShipmentStockBalance are nullable integer counts
        /// beside the dates OnStockFromDate and NextShipmentDate.
        /// </summary>
        public int? StockBalance { get; set; }
        public int? StockBalanceAlert { get; set; }
        public DateTime? OnStockFromDate { get; set; }
        public DateTime? NextShipmentDate { get; set; }
        public int? NextShipmentStockBalance { get; set; }
        /// <summary>
        /// Each end date stands alone except ProductDiscountEndDate, which pairs with
        /// ProductDiscountPercentage, an integer percentage.
        /// </summary>
        public DateTime? ProductNewEndDate { get; set; }
        public DateTime? ProductFeaturedEndDate { get; set; }
        public DateTime? ProductHotDealEndDate { get; set; }
        public DateTime? ProductDiscountEndDate { get; set; }
        public int? ProductDiscountPercentage { get; set; }
        public DateTime? ChristmasGiftEndDate { get; set; }
        public DateTime? ExpressDeliveryEndDate { get; set; }
        public DateTime? NewsEndDate { get; set; }
        public DateTime? SpecialOffersEndDate { get; set; }
        public bool? isIndexedBySearchEngines { get; set; }
        public int? ProductUnitID { get; set; }
        public bool? isExpressOrderEnabled { get; set; }
        public bool? isTransportationFree { get; set; }
        public bool? DisableTransportationCostCalculation { get; set; }
        public bool? isTransportationHandlingCostFree { get; set; }
        public string TransportationOriginCountryCode { get; set; }
        public bool? isVolumeItem { get; set; }
        public int? CreatedByUserID { get; set; }
        public bool? isDeleted { get; set; }
        public int? DefaultLogoTypeID { get; set; }
        public int? DefaultLogoPositionID { get; set; }
        public int? DefaultLogoMaxAreaID { get; set; }
        public bool? isMarketingProduct { get; set; }
        public string HSCode { get; set; }
        public int? WarehouseID { get; set; }
        public int? ProductionProductID { get; set; }
        public string SupplierFamilyCode { get; set; }
        public string SupplierProductBrand { get; set; }
        public string SupplierIntraCode { get; set; }
        public string CountryOfOrigin { get; set; }
        public bool? DisablePriceDropNotification { get; set; }
        public string BarCode { get; set; }
        public int? CreatedByCustomerID { get; set; }
        /// <summary>
        /// Brand is an int?, holding an id rather than a name, unlike SupplierProductBrand, which
        /// is text.
        /// </summary>
        public int? Brand { get; set; }
        public int? ProductsCategoryID { get; set; }
        public int? ProductBulkUploadID { get; set; }
        /// <summary>
        /// Every list starts as null, not empty, since none has an initializer, so a caller must
        /// check or assign each list before adding to it.
        /// </summary>
        public List<ProductPrice> ProductPrices { get; set; }
        public List<ProductImage> ProductImages { get; set; }
        public List<Product_ProductSize> ProductSizes { get; set; }
        public List<Product_ProductColor> ProductColors { get; set; }
        public List<Product_ProductProperty> ProductProperties { get; set; }
        public List<Customer_Product> ProductCustomers { get; set; }
        public List<Product_Category> ProductCategories { get; set; }
        public List<Product_PaymentType> ProductPaymentTypes { get; set; }
        public List<Product_Language> ProductLanguages { get; set; }
        public List<ProductCertificate> ProductCertificates { get; set; }
        public List<Product_ProductAdditionalCost> ProductAdditionalCosts { get; set; }
        public List<Product_ProductGovernmentalCost> ProductGovernmentalCosts { get; set; }
        public List<Product_LogoPosition> ProductLogoPositions { get; set; }
        public List<Product_LogoMaxArea> ProductLogoMaxAreas { get; set; }
        public List<Product_RelatedProduct> ProductRelatedProducts { get; set; }
        public List<Product_FutureStock> ProductFutureStock { get; set; }
        public List<ProductDownload> ProductDownloads { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class ProductPrice
    {
        /// <summary>
        /// One quantity tier: MinimumQuantity and MaximumQuantity bound it, Price is its value, and
        /// the nested lists attach print costs and per-customer percentages to that tier.
        /// </summary>
        public int ProductPriceID { get; set; }
        public int? MinimumQuantity { get; set; }
        public int? MaximumQuantity { get; set; }
        public decimal? Price { get; set; }
        public bool? isFixedPrice { get; set; }
        public ActionOptions Action { get; set; }
        /// <summary>
        /// Nesting makes prices a tree, Product to ProductPrice to ProductPrintPrice, with an
        /// Action at each level.
        /// </summary>
        public List<ProductPrintPrice> ProductPrintPrices { get; set; }
        public List<ProductPriceSupplierProfit> ProductPriceSupplierProfits { get; set; }
        public List<ProductPriceLinkNetworkCommission> ProductPriceLinkNetworkCommissions { get; set; }
        public List<ProductPriceCustomerFee> ProductPriceCustomerFees { get; set; }
    }

    public class ProductPrintPrice
    {
        /// <summary>
        /// LogoTypeID and NumberOfColors are the only non-nullable values here, so every print
        /// price names a logo type and a color count, reading 0 if unset.
        /// </summary>
        public int LogoTypeID { get; set; }
        public int NumberOfColors { get; set; }
        public decimal? Price { get; set; }
        public decimal? ScreenChargesCost { get; set; }
        public decimal? SetupCost { get; set; }
        public decimal? HandlingCost { get; set; }
        public int? HandlingCostTypeID { get; set; }
        public decimal? ToolCost { get; set; }
        public bool? isFixedLogo { get; set; }
        public int? LogoPositionID { get; set; }
        public int? LogoMaxAreaID { get; set; }
        public bool? isDefault { get; set; }
        public int? SupplierPrintTechniqueID { get; set; }
        public ActionOptions Action { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class ProductPriceSupplierProfit
    {
        /// <summary>
        /// Each of the three percentage classes ties one CustomerID to one nullable percentage with
        /// its own Action, so a single price tier can hold a different percentage per customer.
        /// </summary>
        public int CustomerID { get; set; }
        public decimal? SupplierProfitPercentage { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class ProductPriceLinkNetworkCommission
    {
        public int CustomerID { get; set; }
        public decimal? LinkNetworkCommissionPercentage { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class ProductPriceCustomerFee
    {
        public int CustomerID { get; set; }
        public decimal? CustomerFeePercentage { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class ProductImage
    {
        public string ImageName { get; set; }
        public string LargeImageName { get; set; }
        /// <summary>
        /// Position is nullable, so images may have no set order; LogoPositionID and ProductColorID
        /// can link an image to a logo position or a color.
        /// </summary>
        public int? Position { get; set; }
        public int? LogoPositionID { get; set; }
        public int? ProductColorID { get; set; }
        public bool? ShowInProductDetails { get; set; }
        public ActionOptions Action { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class Product_ProductSize
    {
        public int ProductSizeID { get; set; }
        /// <summary>
        /// MOQ is kept per size, as it is per color and per option below, and is null when no
        /// minimum is set.
        /// </summary>
        public int? MOQ { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_ProductColor
    {
        public int ProductColorID { get; set; }
        public int? MOQ { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_ProductProperty
    {
        public int ProductPropertyID { get; set; }
        public ActionOptions Action { get; set; }
        /// <summary>
        /// Options nest under their property, each with its own MOQ, isDefault and Action.
        /// </summary>
        public List<Product_ProductOption> ProductOptions { get; set; }
    }

    public class Product_ProductOption
    {
        public int ProductOptionID { get; set; }
        public int? MOQ { get; set; }
        public bool? isDefault { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Customer_Product
    {
        public int CustomerID { get; set; }
        /// <summary>
        /// Links a customer to the product with two nullable flags.
        /// </summary>
        public bool? isApproved { get; set; }
        public bool? isOriginalProductPublished { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_Category
    {
        public int CategoryID { get; set; }
        /// <summary>
        /// Nullable, so a category link may or may not be tied to a customer.
        /// </summary>
        public int? CustomerID { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_PaymentType
    {
        public int PaymentTypeID { get; set; }
        public ActionOptions Action { get; set; }
        /// <summary>
        /// Payment terms nest under their payment type.
        /// </summary>
        public List<Product_PaymentTerm> PaymentTerms { get; set; }
    }

    public class Product_PaymentTerm
    {
        public int PaymentTermID { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_Language
    {
        public int LanguageID { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class ProductCertificate
    {
        /// <summary>
        /// A certificate is a file name with its own Action and translations.
        /// </summary>
        public string FileName { get; set; }
        public ActionOptions Action { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class Product_ProductAdditionalCost
    {
        public int ProductAdditionalCostID { get; set; }
        public decimal? Price { get; set; }
        public int? CurrencyID { get; set; }
        public int? ProductAdditionalCostTypeID { get; set; }
        public bool? isOptionalForBuyer { get; set; }
        public ActionOptions Action { get; set; }
        /// <summary>
        /// Options nest under an additional cost, each with its own price.
        /// </summary>
        public List<Product_ProductAdditionalCostOption> ProductAdditionalCostOptions { get; set; }
    }

    public class Product_ProductAdditionalCostOption
    {
        public int ProductAdditionalCostOptionID { get; set; }
        public decimal? Price { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_ProductGovernmentalCost
    {
        public int ProductGovernmentalCostID { get; set; }
        public decimal? Price { get; set; }
        public int? CurrencyID { get; set; }
        /// <summary>
        /// Uses the same ProductAdditionalCostTypeID field as Product_ProductAdditionalCost but has
        /// no options list.
        /// </summary>
        public int? ProductAdditionalCostTypeID { get; set; }
        public bool? isOptionalForBuyer { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_LogoPosition
    {
        public int LogoPositionID { get; set; }
        /// <summary>
        /// Height and width are doubles, like the unit measures on Product.
        /// </summary>
        public double? LogoHeight { get; set; }
        public double? LogoWidth { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_LogoMaxArea
    {
        public int LogoMaxAreaID { get; set; }
        public ActionOptions Action { get; set; }
    }

    public class Product_RelatedProduct
    {
        /// <summary>
        /// The only child item class of Product without an Action: it holds just the related
        /// product's id.
        /// </summary>
        public int ProductID { get; set; }
    }

    public class Product_FutureStock
    {
        public int? Value { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// ProductFutureStock in the data layer sets only Value, Date and Translations, so
        /// isExpired stays false from that mapping.
        /// </summary>
        public bool isExpired { get; set; }
        public ActionOptions Action { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class ProductDownload
    {
        /// <summary>
        /// A download is a URL with its own Action and translations.
        /// </summary>
        public string URL { get; set; }
        public ActionOptions Action { get; set; }
        public List<Translation> Translations { get; set; }
    }

    /// <summary>
    /// A product card shape that keeps ids, name, image, delivery, stock, discount and price range
    /// fields, and reuses ProductPrice, Product_ProductColor, ProductDownload and
    /// Product_FutureStock for its lists.
    /// </summary>
    public class ProductPreview
    {
        public int ProductID { get; set; }
        public string ProductIdManual { get; set; }
        public int? SupplierQualityLevel { get; set; }
        public int? ParentProductID { get; set; }
        public int? StockParentProductID { get; set; }
        /// <summary>
        /// The stock parent's discontinued date and flag are carried beside its id.
        /// </summary>
        public DateTime? StockParentProductDiscontinuedDate { get; set; }
        public bool? IsStockParentProductDiscontinued { get; set; }
        public string Name { get; set; }
        public string ImageURL { get; set; }
        public string ProductCardLabel { get; set; }
        public string ProductUnitName { get; set; }
        public string CurrencyCode { get; set; }
        public int? DeliveryWeeksFrom { get; set; }
        public int? DeliveryWeeksTo { get; set; }
        public int? MinimumOrder { get; set; }
        public bool? isInternalStockProduct { get; set; }
        public int? StockBalance { get; set; }
        public DateTime? OnStockFromDate { get; set; }
        /// <summary>
        /// isNewProduct, isDiscountedProduct, LastChanceToOrder and ShowIncomingStock are plain
        /// bools, false when unset, unlike the nullable flags on Product.
        /// </summary>
        public bool isNewProduct { get; set; }
        public bool isDiscountedProduct { get; set; }
        public int? DiscountPercentage { get; set; }
        public int? PriorityProductionLineID { get; set; }
        public DateTime? ProductionDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public DateTime? NearestDeliveryDate { get; set; }
        public bool LastChanceToOrder { get; set; }
        public int? OrderedQuantity { get; set; }
        /// <summary>
        /// OrderedQuantity and OrderedQuantityPlusMOQ are both nullable ints; nothing in this class
        /// computes one from the other.
        /// </summary>
        public int? OrderedQuantityPlusMOQ { get; set; }
        public int? DaysOnlineToJoin { get; set; }
        public int? NextPriceDropPercentage { get; set; }
        public int? NextPriceDropQuantity { get; set; }
        public string TransportationOriginCountryCode { get; set; }
        public string TransportationOriginCountryName { get; set; }
        public bool? isMarketingProduct { get; set; }
        public int BrandId { get; set; }
        public string BrandName { get; set; }
        /// <summary>
        /// MinPrice and MaxPrice are nullable, so a preview can have no price range.
        /// </summary>
        public decimal? MinPrice { get; set; }
        public decimal? MaxPrice { get; set; }
        public bool ShowIncomingStock { get; set; }
        public int? IncomingStockBalance { get; set; }
        public DateTime? IncomingStockDeliveryDate { get; set; }
        public List<ProductPrice> ProductPrices { get; set; }
        /// <summary>
        /// ProductColors.ProcessProductPreviewDataRows builds lists of this type and sets only
        /// ProductColorID and MOQ, so each color's Action stays undefined there.
        /// </summary>
        public List<Product_ProductColor> ProductColors { get; set; }
        public List<ProductDownload> ProductDownloads { get; set; }
        public List<Product_FutureStock> ProductFutureStock { get; set; }
    }
}
