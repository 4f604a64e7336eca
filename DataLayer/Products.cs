/*
 * Saves a product and all of its child collections through one call to the CreateProduct stored
 * procedure, then copies its image files into a folder for that product. createProduct turns each
 * collection into a DataTable and binds it as a table-valued parameter. New child rows have no
 * database ids yet, so each parent row gets a fresh GUID in a UID column and its children repeat
 * that GUID in ParentUID. Every child row carries an Action word that tells the procedure how to
 * treat it. The other two methods map download rows to objects and resolve one name to an integer
 * id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Models;
using System.Configuration;
using System.Web;
using System.IO;
using System.Linq;
using System.Data.Common;
using Newtonsoft.Json;

namespace DataLayer
{
    /// <summary>
    /// Product data access. Each public method opens its own connection through OpenConnection and
    /// hands it back to CloseConnection in a finally block, so no connection stays open between
    /// calls.
    /// </summary>
    public class Products : BaseClass
    {
        #region Products

        /// <summary>
        /// Create product
        /// </summary>
        /// <param name="product"></param>
        /// <returns>productID</returns>
        public int? createProduct(Product product)
        {
            // A null product returns null before any connection is opened. The caller gets the
            // same null when the procedure leaves the output id as NULL, so null alone does not
            // say which case happened.
            if (product == null) return null;

            // Set only from the ProductID output parameter after ExecuteNonQuery, and only when
            // that value is not DBNull.
            int? productID = null;

            // The connection is opened outside the try block. Every path after this line,
            // including exceptions from the file copying at the end, goes through CloseConnection
            // in the finally block.
            SqlConnection Connection = OpenConnection();

            try
            {
                // A single command carries every parameter. Table parameters are added only for
                // collections that are present, while the output id and the two scalar values are
                // added on every call.
                SqlCommand command = Connection.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                // Runs as a stored procedure, so each parameter below is matched to a procedure
                // parameter by its name.
                command.CommandText = @"[dbo].[CreateProduct]";

                #region Product

                // A table-valued parameter is matched to the server's table type by column
                // position, not by name. These Columns.Add calls and the value order in the
                // Rows.Add call below must both follow the type's column order. A column added
                // without a type holds strings, so each value is stored as text and the server
                // converts it to the column's declared type.
                DataTable productTable = new DataTable("Product");

                // Left empty for a new product. The new id comes back through the ProductID output
                // parameter added near the end of the method.
                productTable.Columns.Add("ProductID");
                productTable.Columns.Add("SupplierID");
                productTable.Columns.Add("ProductIdManual");
                productTable.Columns.Add("isImported");
                productTable.Columns.Add("ClonedFromProductIdManual");
                productTable.Columns.Add("ParentProductID");
                productTable.Columns.Add("StockParentProductID");
                productTable.Columns.Add("UndersupplierID");
                productTable.Columns.Add("UndersupplierProductID");
                productTable.Columns.Add("VisibleOnLinkNetwork");
                productTable.Columns.Add("MinimumOrder");
                productTable.Columns.Add("MinimumProductionOrder");
                productTable.Columns.Add("DeliveryWeeksFrom");
                productTable.Columns.Add("DeliveryWeeksTo");
                productTable.Columns.Add("ImageName");
                productTable.Columns.Add("LinkToVideo");
                productTable.Columns.Add("PiecesPerUnit");
                productTable.Columns.Add("FixedUnits");
                productTable.Columns.Add("UnitWeight");
                productTable.Columns.Add("UnitHeight");
                productTable.Columns.Add("UnitWidth");
                productTable.Columns.Add("UnitDepth");
                productTable.Columns.Add("UnitDiameter");
                productTable.Columns.Add("UnitsPerCarton");
                productTable.Columns.Add("CartonWeight");
                productTable.Columns.Add("CartonHeight");
                productTable.Columns.Add("CartonWidth");
                productTable.Columns.Add("CartonDepth");
                productTable.Columns.Add("UnitsOnPallet");
                productTable.Columns.Add("CurrencyID");
                productTable.Columns.Add("PrintPricesCurrencyID");
                productTable.Columns.Add("VisibleDate");
                productTable.Columns.Add("DiscontinuedDate");
                productTable.Columns.Add("UpdateReminderDate");
                productTable.Columns.Add("AllowOrderSketch");
                productTable.Columns.Add("SketchPrice");
                productTable.Columns.Add("AllowOrderSampleWithoutLogo");
                productTable.Columns.Add("SampleWithoutLogoPrice");
                productTable.Columns.Add("SampleWithoutLogoDeliveryDays");
                productTable.Columns.Add("AllowOrderSampleWithLogo");
                productTable.Columns.Add("SampleWithLogoPrice");
                productTable.Columns.Add("SampleWithLogoDeliveryDays");
                productTable.Columns.Add("InspectionFee");
                productTable.Columns.Add("isInternalStockProduct");
                productTable.Columns.Add("StockBalance");
                productTable.Columns.Add("StockBalanceAlert");
                productTable.Columns.Add("OnStockFromDate");
                productTable.Columns.Add("NextShipmentDate");
                productTable.Columns.Add("NextShipmentStockBalance");
                productTable.Columns.Add("ProductNewEndDate");
                productTable.Columns.Add("ProductFeaturedEndDate");
                productTable.Columns.Add("ProductHotDealEndDate");
                productTable.Columns.Add("ProductDiscountEndDate");
                productTable.Columns.Add("ProductDiscountPercentage");
                productTable.Columns.Add("ChristmasGiftEndDate");
                productTable.Columns.Add("ExpressDeliveryEndDate");
                productTable.Columns.Add("NewsEndDate");
                productTable.Columns.Add("SpecialOffersEndDate");
                productTable.Columns.Add("isIndexedBySearchEngines");
                productTable.Columns.Add("ProductUnitID");
                productTable.Columns.Add("isExpressOrderEnabled");
                productTable.Columns.Add("isTransportationFree");
                productTable.Columns.Add("DisableTransportationCostCalculation");
                productTable.Columns.Add("isTransportationHandlingCostFree");
                productTable.Columns.Add("TransportationOriginCountryCode");
                productTable.Columns.Add("isVolumeItem");
                // Filled from product.CreatedByUserID, because the Product property that supplies
                // this column has a different name.
                productTable.Columns.Add("UserID");
                productTable.Columns.Add("isDeleted");
                // Sent as the constant 0 for a new product.
                productTable.Columns.Add("IsUpdated");
                productTable.Columns.Add("DefaultLogoTypeID");
                productTable.Columns.Add("DefaultLogoPositionID");
                productTable.Columns.Add("DefaultLogoMaxAreaID");
                productTable.Columns.Add("isMarketingProduct");
                productTable.Columns.Add("HSCode");
                productTable.Columns.Add("WarehouseID");
                productTable.Columns.Add("ProductionProductID");
                productTable.Columns.Add("SupplierFamilyCode");
                productTable.Columns.Add("SupplierProductBrand");
                productTable.Columns.Add("SupplierIntraCode");
                productTable.Columns.Add("CountryOfOrigin");
                productTable.Columns.Add("DisablePriceDropNotification");
                productTable.Columns.Add("BarCode");
                productTable.Columns.Add("CreatedByCustomerID");
                // This single row always carries the fixed word "insert". In the child tables, by
                // contrast, each row carries its own Action.
                productTable.Columns.Add("Action");

                // Nullable flags fall back to fixed defaults here. Most become false,
                // isExpressOrderEnabled becomes true and ProductUnitID becomes 1, so a sparsely
                // filled Product still sends a complete row. Optional text fields pass through
                // Utils.EmptyString2DBNull, while ImageName, CountryOfOrigin, the dates and the
                // ids are passed as they are. A null value lands in the DataRow as DBNull.
                productTable.Rows.Add(null, product.SupplierID, Utils.EmptyString2DBNull(product.ProductIdManual), product.isImported ?? false, Utils.EmptyString2DBNull(product.ClonedFromProductIdManual), product.ParentProductID, product.StockParentProductID, product.UndersupplierID, Utils.EmptyString2DBNull(product.UndersupplierProductID), product.VisibleOnLinkNetwork, product.MinimumOrder, product.MinimumProductionOrder, product.DeliveryWeeksFrom, product.DeliveryWeeksTo, product.ImageName, Utils.EmptyString2DBNull(product.LinkToVideo), product.PiecesPerUnit, product.FixedUnits ?? false, product.UnitWeight, product.UnitHeight, product.UnitWidth, product.UnitDepth, product.UnitDiameter, product.UnitsPerCarton, product.CartonWeight, product.CartonHeight, product.CartonWidth, product.CartonDepth, product.UnitsOnPallet, product.CurrencyID, product.PrintPricesCurrencyID, product.VisibleDate, product.DiscontinuedDate, product.UpdateReminderDate, product.AllowOrderSketch, product.SketchPrice, product.AllowOrderSampleWithoutLogo, product.SampleWithoutLogoPrice, product.SampleWithoutLogoDeliveryDays, product.AllowOrderSampleWithLogo, product.SampleWithLogoPrice, product.SampleWithLogoDeliveryDays, product.InspectionFee, product.isInternalStockProduct ?? false, product.StockBalance, product.StockBalanceAlert, product.OnStockFromDate, product.NextShipmentDate, product.NextShipmentStockBalance, product.ProductNewEndDate, product.ProductFeaturedEndDate, product.ProductHotDealEndDate, product.ProductDiscountEndDate, product.ProductDiscountPercentage, product.ChristmasGiftEndDate, product.ExpressDeliveryEndDate, product.NewsEndDate, product.SpecialOffersEndDate, product.isIndexedBySearchEngines, product.ProductUnitID ?? 1, product.isExpressOrderEnabled ?? true, product.isTransportationFree ?? false, product.DisableTransportationCostCalculation ?? false, product.isTransportationHandlingCostFree ?? false, Utils.EmptyString2DBNull(product.TransportationOriginCountryCode), product.isVolumeItem ?? false, product.CreatedByUserID, product.isDeleted ?? false, 0, product.DefaultLogoTypeID, product.DefaultLogoPositionID, product.DefaultLogoMaxAreaID, product.isMarketingProduct ?? false, Utils.EmptyString2DBNull(product.HSCode), product.WarehouseID, product.ProductionProductID, Utils.EmptyString2DBNull(product.SupplierFamilyCode), Utils.EmptyString2DBNull(product.SupplierProductBrand), Utils.EmptyString2DBNull(product.SupplierIntraCode), product.CountryOfOrigin, product.DisablePriceDropNotification ?? false, Utils.EmptyString2DBNull(product.BarCode), product.CreatedByCustomerID, "insert");
                // Setting SqlDbType to Structured makes SqlClient send the DataTable as a
                // table-valued parameter. The same two-line pattern repeats for every table below.
                SqlParameter productParam = command.Parameters.AddWithValue(@"ProductTableParameter", productTable);
                productParam.SqlDbType = SqlDbType.Structured;

                #endregion

                #region ProductPrices

                // When ProductPrices is null, none of the six price-related parameters are added.
                // SQL Server treats an omitted table-valued parameter as an empty table. A
                // non-null but empty list sends all six tables with zero rows.
                if (product.ProductPrices != null)
                {
                    #region ProductPrices

                    // Prices form a three-level tree. Each price row gets a UID, and its print
                    // prices, supplier profits, commissions and fees point back to it through
                    // ParentUID. Print price translations point to the UID of their print price,
                    // not to the UID of the price.
                    DataTable productPricesTable = new DataTable("ProductPrices");

                    // The ProductPriceID and ProductID columns stay empty for every row, because
                    // neither record has an id yet.
                    productPricesTable.Columns.Add("ProductPriceID");
                    productPricesTable.Columns.Add("ProductID");
                    productPricesTable.Columns.Add("MinimumQuantity");
                    productPricesTable.Columns.Add("MaximumQuantity");
                    productPricesTable.Columns.Add("Price");
                    productPricesTable.Columns.Add("isFixedPrice");
                    productPricesTable.Columns.Add("UID");
                    productPricesTable.Columns.Add("Action");

                    // ParentUID holds the UID of the owning price and UID holds this row's own
                    // UID. Both id columns before them stay empty.
                    DataTable productPrintPricesTable = new DataTable("ProductPrintPrices");

                    productPrintPricesTable.Columns.Add("ProductPrintPriceID");
                    productPrintPricesTable.Columns.Add("ProductPriceID");
                    productPrintPricesTable.Columns.Add("LogoTypeID");
                    productPrintPricesTable.Columns.Add("NumberOfColors");
                    productPrintPricesTable.Columns.Add("Price");
                    productPrintPricesTable.Columns.Add("ScreenChargesCost");
                    productPrintPricesTable.Columns.Add("SetupCost");
                    productPrintPricesTable.Columns.Add("HandlingCost");
                    productPrintPricesTable.Columns.Add("HandlingCostTypeID");
                    productPrintPricesTable.Columns.Add("ToolCost");
                    productPrintPricesTable.Columns.Add("isFixedLogo");
                    productPrintPricesTable.Columns.Add("LogoPositionID");
                    productPrintPricesTable.Columns.Add("LogoMaxAreaID");
                    productPrintPricesTable.Columns.Add("isDefault");
                    productPrintPricesTable.Columns.Add("ParentUID");
                    productPrintPricesTable.Columns.Add("UID");
                    productPrintPricesTable.Columns.Add("SupplierPrintTechniqueID");
                    productPrintPricesTable.Columns.Add("Action");

                    // The shared translation layout. ObjectID is left empty, ObjectType names the
                    // owning table and ParentUID holds the owner's UID. The same nine columns are
                    // reused for image, certificate, future stock, download and product
                    // translations.
                    DataTable productPrintPriceTranslationsTable = new DataTable("ProductPrintPricesTranslations");

                    productPrintPriceTranslationsTable.Columns.Add("TranslationID");
                    productPrintPriceTranslationsTable.Columns.Add("LanguageID");
                    productPrintPriceTranslationsTable.Columns.Add("LanguageCode");
                    productPrintPriceTranslationsTable.Columns.Add("ObjectID");
                    productPrintPriceTranslationsTable.Columns.Add("ObjectType");
                    productPrintPriceTranslationsTable.Columns.Add("PropertyName");
                    productPrintPriceTranslationsTable.Columns.Add("PropertyValue");
                    productPrintPriceTranslationsTable.Columns.Add("ParentUID");
                    productPrintPriceTranslationsTable.Columns.Add("Action");

                    // Supplier profits, link network commissions and customer fees share one
                    // shape: a CustomerID, a percentage, and the owning price's UID in ParentUID.
                    DataTable productPriceSupplierProfitsTable = new DataTable("ProductPriceSupplierProfits");

                    productPriceSupplierProfitsTable.Columns.Add("ProductPriceSupplierProfitID");
                    productPriceSupplierProfitsTable.Columns.Add("ProductPriceID");
                    productPriceSupplierProfitsTable.Columns.Add("CustomerID");
                    productPriceSupplierProfitsTable.Columns.Add("SupplierProfitPercentage");
                    productPriceSupplierProfitsTable.Columns.Add("ParentUID");
                    productPriceSupplierProfitsTable.Columns.Add("Action");

                    DataTable productPriceLinkNetworkCommissionsTable = new DataTable("ProductPriceLinkNetworkCommissions");

                    productPriceLinkNetworkCommissionsTable.Columns.Add("ProductPriceLinkNetworkCommissionID");
                    productPriceLinkNetworkCommissionsTable.Columns.Add("ProductPriceID");
                    productPriceLinkNetworkCommissionsTable.Columns.Add("CustomerID");
                    productPriceLinkNetworkCommissionsTable.Columns.Add("LinkNetworkCommissionPercentage");
                    productPriceLinkNetworkCommissionsTable.Columns.Add("ParentUID");
                    productPriceLinkNetworkCommissionsTable.Columns.Add("Action");

                    DataTable productPriceCustomerFeesTable = new DataTable("ProductPriceCustomerFees");

                    productPriceCustomerFeesTable.Columns.Add("ProductPriceCustomerFeeID");
                    productPriceCustomerFeesTable.Columns.Add("ProductPriceID");
                    productPriceCustomerFeesTable.Columns.Add("CustomerID");
                    productPriceCustomerFeesTable.Columns.Add("CustomerFeePercentage");
                    productPriceCustomerFeesTable.Columns.Add("ParentUID");
                    productPriceCustomerFeesTable.Columns.Add("Action");

                    // Rows are appended in list order. Each price's children are written during
                    // the same iteration, so they share the UID created at its start.
                    foreach (ProductPrice productPriceRow in product.ProductPrices)
                    {
                        // A new GUID per price row, unique within the call. It is the only link
                        // between a price and its children inside the parameters.
                        string UID = Guid.NewGuid().ToString();

                        // A price whose Action is still undefined is treated as new. The change is
                        // written back to the caller's object, so after the call the model shows
                        // insert rather than undefined.
                        if (productPriceRow.Action == ActionOptions.undefined) productPriceRow.Action = ActionOptions.insert;

                        // The action is sent as the lowercase enum name, so ActionOptions.update
                        // becomes "update".
                        productPricesTable.Rows.Add(null, null, productPriceRow.MinimumQuantity, productPriceRow.MaximumQuantity, productPriceRow.Price, productPriceRow.isFixedPrice, UID, productPriceRow.Action.ToString().ToLower());

                        #region ProductPrintPrices

                        if (productPriceRow.ProductPrintPrices != null)
                        {
                            foreach (ProductPrintPrice productPrintPriceRow in productPriceRow.ProductPrintPrices)
                            {
                                // The print price's own UID, kept separate from the price UID so
                                // that its translations can point at the print price.
                                string UIDPP = Guid.NewGuid().ToString();

                                // The two steps run in this order. An undefined action first
                                // becomes insert, and then any print price under a price that is
                                // not being inserted is forced to update. For example, a price
                                // with update and a print price with insert sends "update"; a
                                // price with insert and a print price with undefined sends
                                // "insert".
                                if (productPrintPriceRow.Action == ActionOptions.undefined) productPrintPriceRow.Action = ActionOptions.insert;
                                // Only the parent price's action decides this override, and the
                                // forced value is written back to the caller's print price object.
                                if (productPriceRow.Action != ActionOptions.insert) productPrintPriceRow.Action = ActionOptions.update;

                                // isFixedLogo and isDefault default to false when null. The
                                // price's UID fills ParentUID and UIDPP fills UID.
                                productPrintPricesTable.Rows.Add(null, null, productPrintPriceRow.LogoTypeID, productPrintPriceRow.NumberOfColors, productPrintPriceRow.Price, productPrintPriceRow.ScreenChargesCost, productPrintPriceRow.SetupCost, productPrintPriceRow.HandlingCost, productPrintPriceRow.HandlingCostTypeID, productPrintPriceRow.ToolCost, productPrintPriceRow.isFixedLogo ?? false, productPrintPriceRow.LogoPositionID, productPrintPriceRow.LogoMaxAreaID, productPrintPriceRow.isDefault ?? false, UID, UIDPP, productPrintPriceRow.SupplierPrintTechniqueID, productPrintPriceRow.Action.ToString().ToLower());

                                if (productPrintPriceRow.Translations != null)
                                {
                                    foreach (Translation translationRow in productPrintPriceRow.Translations)
                                    {
                                        // Each translation takes the print price's final action,
                                        // after the override above, and links to the print price
                                        // through UIDPP. ObjectType is "ProductPrintPrices".
                                        productPrintPriceTranslationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "ProductPrintPrices", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), UIDPP, productPrintPriceRow.Action.ToString().ToLower());
                                    }
                                }

                            }

                        }

                        #endregion

                        #region ProductPriceSupplierProfit

                        // Supplier profits follow the same action rules as print prices: undefined
                        // becomes insert, and a parent price that is not insert forces update.
                        if (productPriceRow.ProductPriceSupplierProfits != null)
                        {
                            foreach (ProductPriceSupplierProfit supplierProfitRow in productPriceRow.ProductPriceSupplierProfits)
                            {
                                if (supplierProfitRow.Action == ActionOptions.undefined) supplierProfitRow.Action = ActionOptions.insert;
                                if (productPriceRow.Action != ActionOptions.insert) supplierProfitRow.Action = ActionOptions.update;

                                // Both id columns are empty and ParentUID is the price's UID.
                                productPriceSupplierProfitsTable.Rows.Add(null, null, supplierProfitRow.CustomerID, supplierProfitRow.SupplierProfitPercentage, UID, supplierProfitRow.Action.ToString().ToLower());
                            }
                        }

                        #endregion

                        #region ProductPriceLinkNetworkCommissions

                        // Same rules and the same parent link as supplier profits, applied to
                        // commission rows.
                        if (productPriceRow.ProductPriceLinkNetworkCommissions != null)
                        {
                            foreach (ProductPriceLinkNetworkCommission linkNetworkCommissionRow in productPriceRow.ProductPriceLinkNetworkCommissions)
                            {
                                if (linkNetworkCommissionRow.Action == ActionOptions.undefined) linkNetworkCommissionRow.Action = ActionOptions.insert;
                                if (productPriceRow.Action != ActionOptions.insert) linkNetworkCommissionRow.Action = ActionOptions.update;

                                // LinkNetworkCommissionPercentage goes into the percentage column,
                                // and the price's UID goes into ParentUID.
                                productPriceLinkNetworkCommissionsTable.Rows.Add(null, null, linkNetworkCommissionRow.CustomerID, linkNetworkCommissionRow.LinkNetworkCommissionPercentage, UID, linkNetworkCommissionRow.Action.ToString().ToLower());
                            }
                        }

                        #endregion

                        #region ProductPriceCustomerFees

                        // Customer fees repeat the action rules of the other price children.
                        if (productPriceRow.ProductPriceCustomerFees != null)
                        {
                            foreach (ProductPriceCustomerFee customerFeeRow in productPriceRow.ProductPriceCustomerFees)
                            {
                                if (customerFeeRow.Action == ActionOptions.undefined) customerFeeRow.Action = ActionOptions.insert;
                                if (productPriceRow.Action != ActionOptions.insert) customerFeeRow.Action = ActionOptions.update;

                                // CustomerFeePercentage goes into the percentage column, and the
                                // price's UID goes into ParentUID.
                                productPriceCustomerFeesTable.Rows.Add(null, null, customerFeeRow.CustomerID, customerFeeRow.CustomerFeePercentage, UID, customerFeeRow.Action.ToString().ToLower());
                            }
                        }

                        #endregion
                    }

                    // These six parameters are bound only after the loop has filled every table.
                    // All six are sent even when some child tables ended up with no rows.
                    SqlParameter productPricesParam = command.Parameters.AddWithValue(@"ProductPricesTableParameter", productPricesTable);
                    productPricesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPrintPricesParam = command.Parameters.AddWithValue(@"ProductPrintPricesTableParameter", productPrintPricesTable);
                    productPrintPricesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPrintPricesTranslationsParam = command.Parameters.AddWithValue(@"ProductPrintPricesTranslationsTableParameter", productPrintPriceTranslationsTable);
                    productPrintPricesTranslationsParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPriceSupplierProfitsParam = command.Parameters.AddWithValue(@"ProductPriceSupplierProfitsTableParameter", productPriceSupplierProfitsTable);
                    productPriceSupplierProfitsParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPriceLinkNetworkCommissionsParam = command.Parameters.AddWithValue(@"ProductPriceLinkNetworkCommissionsTableParameter", productPriceLinkNetworkCommissionsTable);
                    productPriceLinkNetworkCommissionsParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPriceCustomerFeesParam = command.Parameters.AddWithValue(@"ProductPriceCustomerFeesTableParameter", productPriceCustomerFeesTable);
                    productPriceCustomerFeesParam.SqlDbType = SqlDbType.Structured;

                    #endregion
                }

                #endregion

                #region ProductImages

                // Images are sent only when the list is non-null. Together with their translations
                // they form a two-level parent–child pair.
                if (product.ProductImages != null)
                {
                    // The ProductImageID and ProductID columns stay empty, and UID links each
                    // image to its translations.
                    DataTable productImagesTable = new DataTable("ProductImages");

                    productImagesTable.Columns.Add("ProductImageID");
                    productImagesTable.Columns.Add("ProductID");
                    productImagesTable.Columns.Add("ImageName");
                    productImagesTable.Columns.Add("LargeImageName");
                    productImagesTable.Columns.Add("Position");
                    productImagesTable.Columns.Add("LogoPositionID");
                    productImagesTable.Columns.Add("ProductColorID");
                    productImagesTable.Columns.Add("ShowInProductDetails");
                    productImagesTable.Columns.Add("UID");
                    productImagesTable.Columns.Add("Action");

                    DataTable productImagesTranslationsTable = new DataTable("ProductImagesTranslations");

                    productImagesTranslationsTable.Columns.Add("TranslationID");
                    productImagesTranslationsTable.Columns.Add("LanguageID");
                    productImagesTranslationsTable.Columns.Add("LanguageCode");
                    productImagesTranslationsTable.Columns.Add("ObjectID");
                    productImagesTranslationsTable.Columns.Add("ObjectType");
                    productImagesTranslationsTable.Columns.Add("PropertyName");
                    productImagesTranslationsTable.Columns.Add("PropertyValue");
                    productImagesTranslationsTable.Columns.Add("ParentUID");
                    productImagesTranslationsTable.Columns.Add("Action");

                    // Each image row is written together with its translations, so both tables
                    // keep the same order of images.
                    foreach (ProductImage productImageRow in product.ProductImages)
                    {
                        // A new GUID per image, used as ParentUID by that image's translations.
                        string UID = Guid.NewGuid().ToString();

                        // An undefined action becomes insert, and the change is written back to
                        // the caller's image object.
                        if (productImageRow.Action == ActionOptions.undefined) productImageRow.Action = ActionOptions.insert;

                        // LargeImageName passes through EmptyString2DBNull, and
                        // ShowInProductDetails defaults to true when null.
                        productImagesTable.Rows.Add(null, null, productImageRow.ImageName, Utils.EmptyString2DBNull(productImageRow.LargeImageName), productImageRow.Position, productImageRow.LogoPositionID, productImageRow.ProductColorID, productImageRow.ShowInProductDetails ?? true, UID, productImageRow.Action.ToString().ToLower());

                        if (productImageRow.Translations != null)
                        {
                            foreach (Translation translationRow in productImageRow.Translations)
                            {
                                // Image translations take the image's action and carry the
                                // ObjectType "ProductImages".
                                productImagesTranslationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "ProductImages", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), UID, productImageRow.Action.ToString().ToLower());
                            }
                        }

                    }

                    SqlParameter productImagesParam = command.Parameters.AddWithValue(@"ProductImagesTableParameter", productImagesTable);
                    productImagesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productImagesTranslationsParam = command.Parameters.AddWithValue(@"ProductImagesTranslationsTableParameter", productImagesTranslationsTable);
                    productImagesTranslationsParam.SqlDbType = SqlDbType.Structured;

                }

                #endregion

                #region ProductSizes

                // Sizes hold only ProductSizeID and MOQ. They have no child rows, so no UID is
                // generated.
                if (product.ProductSizes != null)
                {
                    DataTable productSizesTable = new DataTable("ProductSizes");

                    productSizesTable.Columns.Add("ProductID");
                    productSizesTable.Columns.Add("ProductSizeID");
                    productSizesTable.Columns.Add("MOQ");
                    productSizesTable.Columns.Add("Action");

                    foreach (Product_ProductSize productProductSizeRow in product.ProductSizes)
                    {
                        // An undefined action becomes insert, and the change is written back to
                        // the caller's object.
                        if (productProductSizeRow.Action == ActionOptions.undefined) productProductSizeRow.Action = ActionOptions.insert;

                        productSizesTable.Rows.Add(null, productProductSizeRow.ProductSizeID, productProductSizeRow.MOQ, productProductSizeRow.Action.ToString().ToLower());
                    }

                    SqlParameter productSizesParam = command.Parameters.AddWithValue(@"ProductSizesTableParameter", productSizesTable);
                    productSizesParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductColors

                // Colors use the same four-column shape as sizes: ProductID, ProductColorID, MOQ
                // and Action.
                if (product.ProductColors != null)
                {
                    DataTable productColorsTable = new DataTable("ProductColors");

                    productColorsTable.Columns.Add("ProductID");
                    productColorsTable.Columns.Add("ProductColorID");
                    productColorsTable.Columns.Add("MOQ");
                    productColorsTable.Columns.Add("Action");

                    foreach (Product_ProductColor productProductColorRow in product.ProductColors)
                    {
                        // An undefined action becomes insert, as for sizes.
                        if (productProductColorRow.Action == ActionOptions.undefined) productProductColorRow.Action = ActionOptions.insert;

                        productColorsTable.Rows.Add(null, productProductColorRow.ProductColorID, productProductColorRow.MOQ, productProductColorRow.Action.ToString().ToLower());
                    }

                    SqlParameter productColorsParam = command.Parameters.AddWithValue(@"ProductColorsTableParameter", productColorsTable);
                    productColorsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductProperties

                // Properties and their options are sent as two tables. An option row does not say
                // which property it belongs to; the tables carry only the ids.
                if (product.ProductProperties != null)
                {
                    DataTable productPropertiesTable = new DataTable("ProductProperties");

                    productPropertiesTable.Columns.Add("ProductID");
                    productPropertiesTable.Columns.Add("ProductPropertyID");
                    productPropertiesTable.Columns.Add("Action");

                    DataTable productOptionsTable = new DataTable("ProductOptions");

                    productOptionsTable.Columns.Add("ProductID");
                    productOptionsTable.Columns.Add("ProductOptionID");
                    productOptionsTable.Columns.Add("MOQ");
                    productOptionsTable.Columns.Add("isDefault");
                    productOptionsTable.Columns.Add("Action");

                    // Each property is written before its options, so both tables follow the order
                    // of the input list.
                    foreach (Product_ProductProperty productProductPropertyRow in product.ProductProperties)
                    {
                        // The property's Action is sent as it stands. There is no
                        // undefined-to-insert step for this table, so an undefined property row
                        // goes out as "undefined".
                        productPropertiesTable.Rows.Add(null, productProductPropertyRow.ProductPropertyID, productProductPropertyRow.Action.ToString().ToLower());

                        if (productProductPropertyRow.ProductOptions != null)
                        {
                            foreach (Product_ProductOption productProductOptionRow in productProductPropertyRow.ProductOptions)
                            {
                                // An option's undefined action becomes insert. Then any option
                                // under a property that is not insert is forced to update, checked
                                // against the property's unconverted action.
                                if (productProductOptionRow.Action == ActionOptions.undefined) productProductOptionRow.Action = ActionOptions.insert;
                                if (productProductPropertyRow.Action != ActionOptions.insert) productProductOptionRow.Action = ActionOptions.update;

                                // isDefault defaults to false when null.
                                productOptionsTable.Rows.Add(null, productProductOptionRow.ProductOptionID, productProductOptionRow.MOQ, productProductOptionRow.isDefault ?? false, productProductOptionRow.Action.ToString().ToLower());
                            }
                        }
                    }

                    SqlParameter productPropertiesParam = command.Parameters.AddWithValue(@"ProductPropertiesTableParameter", productPropertiesTable);
                    productPropertiesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productOptionsParam = command.Parameters.AddWithValue(@"ProductOptionsTableParameter", productOptionsTable);
                    productOptionsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductCustomers

                // In this table CustomerID is the first column and ProductID the second, which is
                // the reverse of the other link tables. The column order below must stay that way.
                if (product.ProductCustomers != null)
                {
                    DataTable productCustomersTable = new DataTable("ProductCustomers");

                    productCustomersTable.Columns.Add("CustomerID");
                    productCustomersTable.Columns.Add("ProductID");
                    productCustomersTable.Columns.Add("isApproved");
                    productCustomersTable.Columns.Add("IsOriginalProductPublished");
                    productCustomersTable.Columns.Add("Action");

                    foreach (Customer_Product productCustomerRow in product.ProductCustomers)
                    {
                        // An undefined action becomes insert, and the change is written back to
                        // the caller's object.
                        if (productCustomerRow.Action == ActionOptions.undefined) productCustomerRow.Action = ActionOptions.insert;

                        // Null isApproved and null isOriginalProductPublished are both sent as
                        // false.
                        productCustomersTable.Rows.Add(productCustomerRow.CustomerID, null, ((productCustomerRow.isApproved.HasValue) ? productCustomerRow.isApproved : false), ((productCustomerRow.isOriginalProductPublished.HasValue) ? productCustomerRow.isOriginalProductPublished : false), productCustomerRow.Action.ToString().ToLower());
                    }

                    SqlParameter productCustomersParam = command.Parameters.AddWithValue(@"ProductCustomersTableParameter", productCustomersTable);
                    productCustomersParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductCategories

                // Each category row pairs a CategoryID with a CustomerID, and the ProductID column
                // stays empty.
                if (product.ProductCategories != null)
                {
                    DataTable productCategoriesTable = new DataTable("ProductCategories");

                    productCategoriesTable.Columns.Add("ProductID");
                    productCategoriesTable.Columns.Add("CategoryID");
                    productCategoriesTable.Columns.Add("CustomerID");
                    productCategoriesTable.Columns.Add("Action");

                    foreach (Product_Category productProductCategoryRow in product.ProductCategories)
                    {
                        // An undefined action becomes insert before the row is written.
                        if (productProductCategoryRow.Action == ActionOptions.undefined) productProductCategoryRow.Action = ActionOptions.insert;

                        productCategoriesTable.Rows.Add(null, productProductCategoryRow.CategoryID, productProductCategoryRow.CustomerID, productProductCategoryRow.Action.ToString().ToLower());
                    }

                    SqlParameter productCategoriesParam = command.Parameters.AddWithValue(@"ProductCategoriesTableParameter", productCategoriesTable);
                    productCategoriesParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductPaymentTypes & ProductPaymentTerms

                // Payment types and payment terms are sent as two tables. A term row carries its
                // type's PaymentTypeID instead of a UID link.
                if (product.ProductPaymentTypes != null)
                {
                    DataTable productPaymentTypesTable = new DataTable("ProductPaymentTypes");

                    productPaymentTypesTable.Columns.Add("ProductID");
                    productPaymentTypesTable.Columns.Add("PaymentTypeID");
                    productPaymentTypesTable.Columns.Add("Action");

                    DataTable productPaymentTermsTable = new DataTable("ProductPaymentTerms");

                    productPaymentTermsTable.Columns.Add("ProductID");
                    productPaymentTermsTable.Columns.Add("PaymentTypeID");
                    productPaymentTermsTable.Columns.Add("PaymentTermID");
                    productPaymentTermsTable.Columns.Add("Action");

                    foreach (Product_PaymentType productProductPaymentTypeRow in product.ProductPaymentTypes)
                    {
                        // Payment type rows keep their action as given, with no
                        // undefined-to-insert step.
                        productPaymentTypesTable.Rows.Add(null, productProductPaymentTypeRow.PaymentTypeID, productProductPaymentTypeRow.Action.ToString().ToLower());

                        if (productProductPaymentTypeRow.PaymentTerms != null)
                        {
                            foreach (Product_PaymentTerm productProductPaymentTermRow in productProductPaymentTypeRow.PaymentTerms)
                            {
                                // Terms have no undefined default. They keep their own action
                                // unless the payment type is not insert, in which case they become
                                // update.
                                if (productProductPaymentTypeRow.Action != ActionOptions.insert) productProductPaymentTermRow.Action = ActionOptions.update;

                                // Each term row repeats the PaymentTypeID of its type, which is
                                // how the two tables are tied together.
                                productPaymentTermsTable.Rows.Add(null, productProductPaymentTypeRow.PaymentTypeID, productProductPaymentTermRow.PaymentTermID, productProductPaymentTermRow.Action.ToString().ToLower());
                            }
                        }
                    }

                    SqlParameter productPaymentTypesParam = command.Parameters.AddWithValue(@"ProductPaymentTypesTableParameter", productPaymentTypesTable);
                    productPaymentTypesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productPaymentTermsParam = command.Parameters.AddWithValue(@"ProductPaymentTermsTableParameter", productPaymentTermsTable);
                    productPaymentTermsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductLanguages

                // Language rows are sent with their action unchanged, including undefined.
                if (product.ProductLanguages != null)
                {
                    DataTable productLanguagesTable = new DataTable("ProductLanguages");

                    productLanguagesTable.Columns.Add("ProductID");
                    productLanguagesTable.Columns.Add("LanguageID");
                    productLanguagesTable.Columns.Add("Action");

                    foreach (Product_Language productProductLanguageRow in product.ProductLanguages)
                    {
                        productLanguagesTable.Rows.Add(null, productProductLanguageRow.LanguageID, productProductLanguageRow.Action.ToString().ToLower());
                    }

                    SqlParameter productLanguagesParam = command.Parameters.AddWithValue(@"ProductLanguagesTableParameter", productLanguagesTable);
                    productLanguagesParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductCertificates

                // Certificates follow the image pattern: one row per file with a UID, plus a
                // translation table linked through ParentUID.
                if (product.ProductCertificates != null)
                {
                    DataTable productCertificatesTable = new DataTable("ProductCertificates");

                    productCertificatesTable.Columns.Add("ProductCertificateID");
                    productCertificatesTable.Columns.Add("ProductID");
                    productCertificatesTable.Columns.Add("FileName");
                    productCertificatesTable.Columns.Add("UID");
                    productCertificatesTable.Columns.Add("Action");

                    DataTable productCertificateTranslationsTable = new DataTable("ProductCertificatesTranslations");

                    productCertificateTranslationsTable.Columns.Add("TranslationID");
                    productCertificateTranslationsTable.Columns.Add("LanguageID");
                    productCertificateTranslationsTable.Columns.Add("LanguageCode");
                    productCertificateTranslationsTable.Columns.Add("ObjectID");
                    productCertificateTranslationsTable.Columns.Add("ObjectType");
                    productCertificateTranslationsTable.Columns.Add("PropertyName");
                    productCertificateTranslationsTable.Columns.Add("PropertyValue");
                    productCertificateTranslationsTable.Columns.Add("ParentUID");
                    productCertificateTranslationsTable.Columns.Add("Action");

                    foreach (ProductCertificate productCertificateRow in product.ProductCertificates)
                    {
                        // A new GUID per certificate, used as ParentUID by that certificate's
                        // translations.
                        string UID = Guid.NewGuid().ToString();

                        // An undefined action becomes insert, and the change is written back to
                        // the caller's certificate object.
                        if (productCertificateRow.Action == ActionOptions.undefined) productCertificateRow.Action = ActionOptions.insert;

                        productCertificatesTable.Rows.Add(null, null, productCertificateRow.FileName, UID, productCertificateRow.Action.ToString().ToLower());

                        if (productCertificateRow.Translations != null)
                        {
                            foreach (Translation translationRow in productCertificateRow.Translations)
                            {
                                // Certificate translations take the certificate's action and carry
                                // the ObjectType "ProductCertificates".
                                productCertificateTranslationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "ProductCertificates", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), UID, productCertificateRow.Action.ToString().ToLower());
                            }
                        }

                    }

                    SqlParameter productCertificatesParam = command.Parameters.AddWithValue(@"ProductCertificatesTableParameter", productCertificatesTable);
                    productCertificatesParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productCertificateTranslationsParam = command.Parameters.AddWithValue(@"ProductCertificatesTranslationsTableParameter", productCertificateTranslationsTable);
                    productCertificateTranslationsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductAdditionalCosts

                // Additional costs and their options are sent as two tables. Options are sent only
                // for cost rows that actually have an option list.
                if (product.ProductAdditionalCosts != null)
                {

                    DataTable productAdditionalCostsTable = new DataTable("ProductAdditionalCosts");

                    productAdditionalCostsTable.Columns.Add("ProductID");
                    productAdditionalCostsTable.Columns.Add("ProductAdditionalCostID");
                    productAdditionalCostsTable.Columns.Add("Price");
                    productAdditionalCostsTable.Columns.Add("CurrencyID");
                    productAdditionalCostsTable.Columns.Add("ProductAdditionalCostTypeID");
                    productAdditionalCostsTable.Columns.Add("isOptional");
                    productAdditionalCostsTable.Columns.Add("Action");

                    DataTable productAdditionalCostOptionsTable = new DataTable("ProductAdditionalCostOptions");

                    productAdditionalCostOptionsTable.Columns.Add("ProductID");
                    productAdditionalCostOptionsTable.Columns.Add("ProductAdditionalCostOptionID");
                    productAdditionalCostOptionsTable.Columns.Add("Price");
                    productAdditionalCostOptionsTable.Columns.Add("Action");

                    foreach (Product_ProductAdditionalCost productProductAdditionalCostRow in product.ProductAdditionalCosts)
                    {
                        // An undefined action becomes insert before the cost row is written.
                        if (productProductAdditionalCostRow.Action == ActionOptions.undefined) productProductAdditionalCostRow.Action = ActionOptions.insert;

                        // The isOptional column is filled from isOptionalForBuyer.
                        productAdditionalCostsTable.Rows.Add(null, productProductAdditionalCostRow.ProductAdditionalCostID, productProductAdditionalCostRow.Price, productProductAdditionalCostRow.CurrencyID, productProductAdditionalCostRow.ProductAdditionalCostTypeID, productProductAdditionalCostRow.isOptionalForBuyer, productProductAdditionalCostRow.Action.ToString().ToLower());

                        if (productProductAdditionalCostRow.ProductAdditionalCostOptions != null)
                        {
                            foreach (Product_ProductAdditionalCostOption productProductAdditionalCostOptionRow in productProductAdditionalCostRow.ProductAdditionalCostOptions)
                            {
                                // As with print prices, an undefined option action first becomes
                                // insert. Then a parent cost that is not insert forces update.
                                if (productProductAdditionalCostOptionRow.Action == ActionOptions.undefined) productProductAdditionalCostOptionRow.Action = ActionOptions.insert;
                                if (productProductAdditionalCostRow.Action != ActionOptions.insert) productProductAdditionalCostOptionRow.Action = ActionOptions.update;

                                // Option rows hold only ProductAdditionalCostOptionID, Price and
                                // Action; nothing in them points at the cost row above.
                                productAdditionalCostOptionsTable.Rows.Add(null, productProductAdditionalCostOptionRow.ProductAdditionalCostOptionID, productProductAdditionalCostOptionRow.Price, productProductAdditionalCostOptionRow.Action.ToString().ToLower());
                            }
                        }

                    }

                    SqlParameter productAdditionalCostsParam = command.Parameters.AddWithValue(@"ProductAdditionalCostsTableParameter", productAdditionalCostsTable);
                    productAdditionalCostsParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productAdditionalCostOptionsParam = command.Parameters.AddWithValue(@"ProductAdditionalCostOptionsTableParameter", productAdditionalCostOptionsTable);
                    productAdditionalCostOptionsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductGovernmentalCosts

                // Same layout as additional costs, with ProductGovernmentalCostID in the second
                // column and no option table.
                if (product.ProductGovernmentalCosts != null)
                {
                    DataTable productGovernmentalCostsTable = new DataTable("ProductGovernmentalCosts");

                    productGovernmentalCostsTable.Columns.Add("ProductID");
                    productGovernmentalCostsTable.Columns.Add("ProductGovernmentalCostID");
                    productGovernmentalCostsTable.Columns.Add("Price");
                    productGovernmentalCostsTable.Columns.Add("CurrencyID");
                    productGovernmentalCostsTable.Columns.Add("ProductAdditionalCostTypeID");
                    productGovernmentalCostsTable.Columns.Add("isOptional");
                    productGovernmentalCostsTable.Columns.Add("Action");

                    foreach (Product_ProductGovernmentalCost productProductGovernmentalCostRow in product.ProductGovernmentalCosts)
                    {
                        // An undefined action becomes insert, and the change is written back to
                        // the caller's object.
                        if (productProductGovernmentalCostRow.Action == ActionOptions.undefined) productProductGovernmentalCostRow.Action = ActionOptions.insert;

                        // The isOptional column is filled from isOptionalForBuyer, as for
                        // additional costs.
                        productGovernmentalCostsTable.Rows.Add(null, productProductGovernmentalCostRow.ProductGovernmentalCostID, productProductGovernmentalCostRow.Price, productProductGovernmentalCostRow.CurrencyID, productProductGovernmentalCostRow.ProductAdditionalCostTypeID, productProductGovernmentalCostRow.isOptionalForBuyer, productProductGovernmentalCostRow.Action.ToString().ToLower());

                    }

                    SqlParameter productGovernmentalCostsParam = command.Parameters.AddWithValue(@"ProductGovernmentalCostsTableParameter", productGovernmentalCostsTable);
                    productGovernmentalCostsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductLogoPositions

                // Logo positions carry their height and width. Their action is sent unchanged,
                // including undefined.
                if (product.ProductLogoPositions != null)
                {
                    DataTable productLogoPositionsTable = new DataTable("ProductLogoPositions");

                    productLogoPositionsTable.Columns.Add("ProductID");
                    productLogoPositionsTable.Columns.Add("LogoPositionID");
                    productLogoPositionsTable.Columns.Add("LogoHeight");
                    productLogoPositionsTable.Columns.Add("LogoWidth");
                    productLogoPositionsTable.Columns.Add("Action");

                    foreach (Product_LogoPosition productLogoPositionRow in product.ProductLogoPositions)
                    {
                        productLogoPositionsTable.Rows.Add(null, productLogoPositionRow.LogoPositionID, productLogoPositionRow.LogoHeight, productLogoPositionRow.LogoWidth, productLogoPositionRow.Action.ToString().ToLower());
                    }

                    SqlParameter productLogoPositionsParam = command.Parameters.AddWithValue(@"ProductLogoPositionsTableParameter", productLogoPositionsTable);
                    productLogoPositionsParam.SqlDbType = SqlDbType.Structured;

                }

                #endregion

                #region ProductLogoMaxAreas

                // Logo max areas hold only LogoMaxAreaID and Action, and the action is sent
                // unchanged.
                if (product.ProductLogoMaxAreas != null)
                {
                    DataTable productLogoMaxAreasTable = new DataTable("ProductLogoMaxAreas");

                    productLogoMaxAreasTable.Columns.Add("ProductID");
                    productLogoMaxAreasTable.Columns.Add("LogoMaxAreaID");
                    productLogoMaxAreasTable.Columns.Add("Action");

                    foreach (Product_LogoMaxArea productLogoMaxAreaRow in product.ProductLogoMaxAreas)
                    {
                        productLogoMaxAreasTable.Rows.Add(null, productLogoMaxAreaRow.LogoMaxAreaID, productLogoMaxAreaRow.Action.ToString().ToLower());
                    }

                    SqlParameter productLogoMaxAreasParam = command.Parameters.AddWithValue(@"ProductLogoMaxAreasTableParameter", productLogoMaxAreasTable);
                    productLogoMaxAreasParam.SqlDbType = SqlDbType.Structured;

                }

                #endregion

                #region ProductRelatedProducts

                // Related products are a one-column list of product ids with no Action column.
                if (product.ProductRelatedProducts != null)
                {
                    DataTable relatedProductsTable = new DataTable("RelatedProducts");

                    relatedProductsTable.Columns.Add("RelatedProductID");

                    foreach (Product_RelatedProduct productRelatedProductRow in product.ProductRelatedProducts)
                    {
                        // The entry's ProductID is the id of the related product, not of the
                        // product being created.
                        relatedProductsTable.Rows.Add(productRelatedProductRow.ProductID);
                    }

                    SqlParameter relatedProductsParam = command.Parameters.AddWithValue(@"RelatedProductsTableParameter", relatedProductsTable);
                    relatedProductsParam.SqlDbType = SqlDbType.Structured;

                }

                #endregion

                #region ProductFutureStock & Translations

                // Future stock follows the UID pattern: one row per value and date, and
                // translations linked through ParentUID.
                if (product.ProductFutureStock != null)
                {
                    DataTable productFutureStockTable = new DataTable("FutureStock");

                    productFutureStockTable.Columns.Add("FutureStockID");
                    productFutureStockTable.Columns.Add("ProductID");
                    productFutureStockTable.Columns.Add("Value");
                    productFutureStockTable.Columns.Add("Date");
                    productFutureStockTable.Columns.Add("UID");
                    productFutureStockTable.Columns.Add("Action");

                    DataTable productFutureStockTranslationsTable = new DataTable("FutureStockTranslations");

                    productFutureStockTranslationsTable.Columns.Add("TranslationID");
                    productFutureStockTranslationsTable.Columns.Add("LanguageID");
                    productFutureStockTranslationsTable.Columns.Add("LanguageCode");
                    productFutureStockTranslationsTable.Columns.Add("ObjectID");
                    productFutureStockTranslationsTable.Columns.Add("ObjectType");
                    productFutureStockTranslationsTable.Columns.Add("PropertyName");
                    productFutureStockTranslationsTable.Columns.Add("PropertyValue");
                    productFutureStockTranslationsTable.Columns.Add("ParentUID");
                    productFutureStockTranslationsTable.Columns.Add("Action");

                    foreach (Product_FutureStock futureStockRow in product.ProductFutureStock)
                    {
                        // A new GUID per future stock row, used by its translations.
                        string UID = Guid.NewGuid().ToString();

                        // An undefined action becomes insert, and the change is written back to
                        // the caller's object.
                        if (futureStockRow.Action == ActionOptions.undefined) futureStockRow.Action = ActionOptions.insert;

                        productFutureStockTable.Rows.Add(null, null, futureStockRow.Value, futureStockRow.Date, UID, futureStockRow.Action.ToString().ToLower());

                        if (futureStockRow.Translations != null)
                        {
                            foreach (Translation translationRow in futureStockRow.Translations)
                            {
                                // ObjectType here is "ProductFutureStocks", even though the
                                // DataTable itself is named FutureStock.
                                productFutureStockTranslationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "ProductFutureStocks", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), UID, futureStockRow.Action.ToString().ToLower());
                            }
                        }
                    }

                    // These two parameter names have no Product prefix, unlike most of the others.
                    SqlParameter productFutureStockParam = command.Parameters.AddWithValue(@"FutureStockTableParameter", productFutureStockTable);
                    productFutureStockParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productFutureStockTranslationsParam = command.Parameters.AddWithValue(@"FutureStockTranslationsTableParameter", productFutureStockTranslationsTable);
                    productFutureStockTranslationsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                #region ProductDownloads & Translations

                // Downloads follow the UID pattern: the URL goes in the main table and
                // translations link back through ParentUID.
                if (product.ProductDownloads != null)
                {
                    DataTable productDownloadsTable = new DataTable("ProductDownloads");

                    productDownloadsTable.Columns.Add("ProductDownloadID");
                    productDownloadsTable.Columns.Add("ProductID");
                    productDownloadsTable.Columns.Add("URL");
                    productDownloadsTable.Columns.Add("UID");
                    productDownloadsTable.Columns.Add("Action");

                    DataTable productDownloadsTranslationsTable = new DataTable("ProductDownloadsTranslations");

                    productDownloadsTranslationsTable.Columns.Add("TranslationID");
                    productDownloadsTranslationsTable.Columns.Add("LanguageID");
                    productDownloadsTranslationsTable.Columns.Add("LanguageCode");
                    productDownloadsTranslationsTable.Columns.Add("ObjectID");
                    productDownloadsTranslationsTable.Columns.Add("ObjectType");
                    productDownloadsTranslationsTable.Columns.Add("PropertyName");
                    productDownloadsTranslationsTable.Columns.Add("PropertyValue");
                    productDownloadsTranslationsTable.Columns.Add("ParentUID");
                    productDownloadsTranslationsTable.Columns.Add("Action");

                    foreach (ProductDownload productDownloadsRow in product.ProductDownloads)
                    {
                        // A new GUID per download, used as ParentUID by that download's
                        // translations.
                        string UID = Guid.NewGuid().ToString();

                        // An undefined action becomes insert, and the change is written back to
                        // the caller's object.
                        if (productDownloadsRow.Action == ActionOptions.undefined) productDownloadsRow.Action = ActionOptions.insert;

                        productDownloadsTable.Rows.Add(null, null, productDownloadsRow.URL, UID, productDownloadsRow.Action.ToString().ToLower());

                        if(productDownloadsRow.Translations != null)
                        {
                            foreach (Translation translationRow in productDownloadsRow.Translations)
                            {
                                // Download translations take the download's action and carry the
                                // ObjectType "ProductDownloads".
                                productDownloadsTranslationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "ProductDownloads", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), UID, productDownloadsRow.Action.ToString().ToLower());
                            }
                        }
                    }

                    SqlParameter productDownloadsParam = command.Parameters.AddWithValue(@"ProductDownloadsTableParameter", productDownloadsTable);
                    productDownloadsParam.SqlDbType = SqlDbType.Structured;

                    SqlParameter productDownloadsTranslationsParam = command.Parameters.AddWithValue(@"ProductDownloadsTranslationsTableParameter", productDownloadsTranslationsTable);
                    productDownloadsTranslationsParam.SqlDbType = SqlDbType.Structured;

                }

                #endregion

                #region Translations

                // The product's own translations always carry the action "insert" and an empty
                // ParentUID, because the product row has no UID. ObjectType is "Products".
                if (product.Translations != null)
                {
                    DataTable translationsTable = new DataTable("Translations");

                    translationsTable.Columns.Add("TranslationID");
                    translationsTable.Columns.Add("LanguageID");
                    translationsTable.Columns.Add("LanguageCode");
                    translationsTable.Columns.Add("ObjectID");
                    translationsTable.Columns.Add("ObjectType");
                    translationsTable.Columns.Add("PropertyName");
                    translationsTable.Columns.Add("PropertyValue");
                    translationsTable.Columns.Add("ParentUID");
                    translationsTable.Columns.Add("Action");

                    foreach (Translation translationRow in product.Translations)
                    {
                        // The Action value of each translation is ignored here; the word "insert"
                        // is written for every row.
                        translationsTable.Rows.Add(null, translationRow.LanguageID, translationRow.LanguageCode, null, "Products", translationRow.PropertyName, Utils.EmptyString2DBNull(translationRow.PropertyValue), null, "insert");
                    }

                    SqlParameter translationsParam = command.Parameters.AddWithValue(@"TranslationsTableParameter", translationsTable);
                    translationsParam.SqlDbType = SqlDbType.Structured;
                }

                #endregion

                // An output parameter. Its Value can be read only after ExecuteNonQuery has
                // returned.
                SqlParameter ProductIDParam = command.Parameters.Add(new SqlParameter(@"ProductID", SqlDbType.Int));
                ProductIDParam.Direction = ParameterDirection.Output;

                // BrandId and ProductsCategoryID are added on every call. The table parameters, by
                // contrast, are added only when their collection is non-null.
                command.Parameters.Add(new SqlParameter(@"BrandId", product.Brand));
                
                command.Parameters.Add(new SqlParameter(@"ProductsCategoryID", product.ProductsCategoryID));

                // Everything above only builds parameters. This single call sends the product row
                // and all of its child tables together.
                command.ExecuteNonQuery();

                // A DBNull output becomes null. Any other value is unboxed as int, which matches
                // the Int type declared on the parameter.
                productID = (!Convert.IsDBNull(ProductIDParam.Value)) ? (int?)ProductIDParam.Value : null;

                #region Move pictures from temp folder

                // Files are handled only after the database call, and this step is skipped
                // entirely when ProductBulkUploadID is 1. An IO exception from here on reaches the
                // caller after the procedure has already run, and productID is then not returned.
                if (product.ProductBulkUploadID != 1)
                {
                    // The base folder is the FilesPhysicalPath40 app setting with ProductImages\
                    // appended. Plain concatenation is used, so the setting must end with a path
                    // separator.
                    string filesphysicalpath40 = ConfigurationManager.AppSettings["FilesPhysicalPath40"] + @"ProductImages\";

                    // One folder per supplier and manual product id. For example, SupplierID 12
                    // and ProductIdManual "A100" give <base>12\A100\.
                    string productFilesDir = filesphysicalpath40 + product.SupplierID + @"\" + product.ProductIdManual + @"\";

                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // saves reuse the same folder.
                    System.IO.Directory.CreateDirectory(productFilesDir);

                    // A clone copies the whole folder of the source product. Both the source
                    // supplier and the source manual id must be set; otherwise the uploaded images
                    // are copied instead.
                    if (product.ClonedFromSupplierID != null && product.ClonedFromProductIdManual != null)
                    {
                        // Built the same way as the target folder, from the source product's
                        // supplier and manual id.
                        string clonedfromproductFilesDir = filesphysicalpath40 + product.ClonedFromSupplierID + @"\" + product.ClonedFromProductIdManual + @"\";

                        // GetFiles lists only the top level of the folder and throws
                        // DirectoryNotFoundException if the source folder does not exist.
                        string[] clonedFromFileEntries = System.IO.Directory.GetFiles(clonedfromproductFilesDir);

                        for (int i = 0; i < clonedFromFileEntries.Length; i++)
                        {
                            // Each file keeps its name, and passing true overwrites a file of the
                            // same name already in the target folder.
                            System.IO.File.Copy(clonedFromFileEntries[i], productFilesDir + Path.GetFileName(clonedFromFileEntries[i]), true);
                        }
                    }
                    else
                    {
                        // The main image is looked up by name directly in the base folder. A
                        // missing file is skipped without error.
                        if (System.IO.File.Exists(filesphysicalpath40 + product.ImageName))
                        {
                            System.IO.File.Copy(filesphysicalpath40 + product.ImageName, productFilesDir + product.ImageName, true);
                        }

                        if (product.ProductImages != null)
                        {
                            // Every entry of ProductImages is tried, whatever its Action, and
                            // missing files are skipped.
                            foreach (ProductImage pi in product.ProductImages)
                            {
                                if (System.IO.File.Exists(filesphysicalpath40 + pi.ImageName))
                                {
                                    System.IO.File.Copy(filesphysicalpath40 + pi.ImageName, productFilesDir + pi.ImageName, true);
                                }
                            }
                        }
                    }
                }
                #endregion

            }
            catch (Exception e)
            {
                // The exception goes on to the caller, and the finally block still closes the
                // connection.
                throw e;
            }
            finally
            {
                // Runs on success and on failure alike, after the file copying has finished or
                // failed.
                CloseConnection(Connection);
            }

            // Reached only when no exception was thrown. The value is null when the procedure set
            // no id.
            return productID;
        }
        /// <summary>
        /// Maps download rows (ProductDownloadID, URL); with translations, the translation rows
        /// whose ObjectID is the row's ProductDownloadID are attached.
        /// </summary>
        public List<ProductDownload> ProcessProductDownloads(IEnumerable<DataRow> rows, IEnumerable<DataRow> rowsTranslations, string languageCode, bool translations)
        {
            // One object per input row, in input order. An empty input gives an empty list.
            List<ProductDownload> lstDownloads = new List<ProductDownload>();
            foreach (DataRow dr in rows)
            {
                // Only URL is copied into the object. A DBNull URL becomes an empty string,
                // because DBNull.ToString returns one.
                ProductDownload objDownload = new ProductDownload() { URL = dr["URL"].ToString() };
                // Translations are attached only when translations is true and a translation row
                // set is given. Otherwise the object's Translations stays as constructed.
                if (translations && rowsTranslations != null)
                {
                    // Equals compares the boxed column values, so ObjectID and ProductDownloadID
                    // must hold the same CLR type to match; an Int32 5 does not equal an Int64 5.
                    // A null languageCode keeps every language, and otherwise only rows whose
                    // LanguageCode text is exactly equal. The whole translation set is scanned
                    // again for each download.
                    objDownload.Translations = new Translations().ProcessDataRows(rowsTranslations.Where(x => x["ObjectID"].Equals(dr["ProductDownloadID"]) && (languageCode == null || x["LanguageCode"].ToString() == languageCode)));
                }
                // The object is added whether or not any translations matched.
                lstDownloads.Add(objDownload);
            }
            return lstDownloads;
        }

        /// <summary>
        /// The id behind a sheet value: Key "S" a supplier, "C" a currency by code, "U" a product
        /// unit, "UI" the user of a supplier. 0 when nothing matches.
        /// </summary>
        public int GetIdforValues(string Name, string Key, int CustomerId)
        {
            // Stays 0 unless the procedure returns a value.
            int Result = 0;
            // Opened outside the try block and always released in the finally block below.
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetIdforValues]";
                // Name, Key and CustomerId are all passed on, and the procedure decides how they
                // combine into an id.
                command.Parameters.Add(new SqlParameter("Name", Name));
                command.Parameters.Add(new SqlParameter("Key", Key));
                command.Parameters.Add(new SqlParameter("CustomerId", CustomerId));
                // ExecuteScalar reads the first column of the first row. With no row it returns
                // null, which Convert.ToInt32 turns into 0; a DBNull result instead makes
                // Convert.ToInt32 throw InvalidCastException.
                Result = Convert.ToInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                // The error goes on to the caller after the finally block has closed the
                // connection.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike.
                CloseConnection(Conn);
            }
            return Result;
        }
        #endregion
    }
}
