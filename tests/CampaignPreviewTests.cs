/*
 * Checks the campaign preview that CampaignBO.GetCampaignProductList builds. Each test writes
 * products through Products.createProduct, links them to a fresh campaign with Campaign, and reads
 * them back by id through Preview. The expected figures trace how the preview derives prices from
 * several sources: the product's own tiers, a parent's tiers, production-line tiers, print prices
 * and the customer's VAT. They also trace how it derives stock, production progress and date-based
 * flags. Rows that the program has no writer for, such as production lines and campaign titles,
 * are inserted directly with Db.Insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Models;
using Xunit;

namespace Tests
{
    public class CampaignPreviewTests
    {
        /// <summary>
        /// Upper bound of the last quantity tier, standing for no limit.
        /// </summary>
        private const int Top = int.MaxValue;
        private readonly CampaignBO campaigns = new CampaignBO();
        /// <summary>
        /// Captured once when the class is first used. Every date in these tests is an offset from
        /// it.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        /// <summary>
        /// One brand shared by every product that Product builds, created when the class is first
        /// used. The brand test compares against this id.
        /// </summary>
        private static readonly int BrandId = new ProductBrands().CreateBrand(new ProductBrand { BrandName = Db.Unique("Brand"), IsActive = true });

        /// <summary>
        /// Builds a product with one English name translation and the given quantity tiers, lets
        /// the caller adjust it, and returns the id. The set callback runs after the tiers are
        /// attached, so it can reach ProductPrices[0].
        /// </summary>
        private static int Product(Action<Product> set, params (int min, int max, decimal price)[] tiers)
        {
            var product = new Product
            {
                SupplierID = 1, ProductIdManual = Db.Unique("P"), ImageName = "p.jpg", MinimumOrder = 1, DeliveryWeeksTo = 2, isDeleted = false, ProductBulkUploadID = 1, Brand = BrandId,
                ProductPrices = tiers.Select(t => new ProductPrice { MinimumQuantity = t.min, MaximumQuantity = t.max, Price = t.price }).ToList(),
                Translations = new List<Translation> { new Translation { LanguageID = 1, LanguageCode = "en", PropertyName = "ProductName", PropertyValue = Db.Unique("Name") } }
            };
            set(product);
            return new Products().createProduct(product).Value;
        }

        /// <summary>
        /// Creates a customer with the given VATPercentage. With null, the tests expect prices
        /// without VAT.
        /// </summary>
        private static int Customer(double? vat) => Db.Insert("INSERT INTO Customers (Name, VATPercentage) VALUES ('Preview shop', @p0)", vat);

        private async Task<int> Campaign(params int[] productIds)
        {
            // The preview reads back UnitRate 2.
            int campaignId = await campaigns.CreateCampaign(new Campaign { CampaignName = "Preview", validFrom = "2026-01-01", validTo = "2027-01-01", IsActive = true, UnitRate = 2m });
            foreach (int productId in productIds)
                await campaigns.CreateCampaignProduct(productId, campaignId, 1);
            return campaignId;
        }

        private async Task<Dictionary<int, ProductPreview>> Preview(int campaignId, int customerId)
        {
            // Passing the campaign id with true selects exactly one campaign. Its products are
            // keyed by ProductID so each test can look them up.
            CampaignProduct campaign = Assert.Single(await campaigns.GetCampaignProductList(campaignId, true, 10, 1, customerId));
            return campaign.Products.ToDictionary(p => p.ProductID);
        }

        private static decimal?[] Prices(ProductPreview product) => product.ProductPrices.Select(p => p.Price).ToArray();

        [Fact]
        public async Task The_preview_shows_the_campaigns_products_with_prices_colours_and_downloads()
        {
            int productId = Product(p =>
            {
                // In the preview, MinimumOrder 5 replaces the first tier's minimum quantity of 1.
                p.MinimumOrder = 5;
                p.ProductColors = new List<Product_ProductColor> { new Product_ProductColor { ProductColorID = 3, MOQ = 10 } };
                p.ProductDownloads = new List<ProductDownload> { new ProductDownload { URL = "http://127.0.0.1/sheet.pdf" } };
            }, (1, 99, 10m), (100, Top, 3.333m));
            int campaignId = await Campaign(productId);
            Db.Insert("INSERT INTO Translations (LanguageID, LanguageCode, ObjectID, ObjectType, PropertyName, PropertyValue) VALUES (1, 'en', @p0, 'Campaigns', 'Title', 'Festive')", campaignId);

            CampaignProduct campaign = Assert.Single(await campaigns.GetCampaignProductList(campaignId, true, 10, 1, Customer(25)));
            Assert.Equal((1, 2m, "Festive"), (campaign.NumberOfProducts, campaign.UnitRate, campaign.Translations.Single().PropertyValue));
            ProductPreview product = campaign.Products.Single();
            // The customer's 25% VAT multiplies each tier: 10 × 1.25 = 12.5, and 3.333 × 1.25 =
            // 4.16625, which is shown as 4.17.
            Assert.Equal(new decimal?[] { 12.5m, 4.17m }, Prices(product));
            // MinPrice and MaxPrice are the lowest and highest tier prices with VAT included.
            Assert.Equal((4.17m, 12.5m, 5), (product.MinPrice.Value, product.MaxPrice.Value, product.ProductPrices[0].MinimumQuantity.Value));
            Assert.Equal((3, "http://127.0.0.1/sheet.pdf"), (product.ProductColors.Single().ProductColorID, product.ProductDownloads.Single().URL));
        }

        [Fact]
        public async Task A_child_takes_its_parents_tiers_that_reach_its_minimum_order()
        {
            // The parent has tiers and a stock balance. The child has neither, and its minimum
            // order is 200.
            int parentId = Product(p => p.StockBalance = 40, (1, 99, 10m), (100, 499, 9m), (500, Top, 8m));
            int childId = Product(p => { p.ParentProductID = parentId; p.MinimumOrder = 200; });

            ProductPreview child = (await Preview(await Campaign(childId), Customer(null)))[childId];

            // The 1–99 tier ends below the child's minimum of 200 and is dropped. The 100–499 and
            // 500+ tiers remain, and the first of them now starts at 200. The child shows the
            // parent's stock of 40.
            Assert.Equal(new decimal?[] { 9m, 8m }, Prices(child));
            Assert.Equal((200, 40), (child.ProductPrices[0].MinimumQuantity.Value, child.StockBalance.Value));
        }

        [Fact]
        public async Task A_production_line_sets_the_tier_the_next_price_drop_and_the_last_chance()
        {
            // One product has a minimum order of 50 and the other has none, so the second adds
            // nothing to its ordered quantity.
            int soon = Product(p => p.MinimumOrder = 50), later = Product(p => p.MinimumOrder = null);
            foreach (var (productId, days, ordered) in new[] { (soon, 2, 100), (later, 10, 300) })
            {
                int lineId = Db.Insert("INSERT INTO ProductionLines (ProductID, ProductionDate, OrderedQuantity) VALUES (@p0, @p1, @p2)", productId, Today.AddDays(days), ordered);
                // Each production line gets a tier at 5 up to 249 and a tier at 4 from 250 upward.
                Db.Insert("INSERT INTO ProductionLinePrices (ProductionLineID, MinimumQuantity, MaximumQuantity, Price) VALUES (@p0, 1, 249, 5), (@p0, 250, @p1, 4)", lineId, Top);
            }

            var products = await Preview(await Campaign(soon, later), Customer(null));

            ProductPreview first = products[soon], second = products[later];
            // The production line's tiers replace the product's own. Without VAT they stay 5 and
            // 4.
            Assert.Equal(new decimal?[] { 5m, 4m }, Prices(first));
            // Ordered 100 plus MOQ 50 gives 150. The next tier starts at 250, so 150 / 250 = 60%,
            // and 250 − 150 = 100 more are needed. A line two days away is the last chance, with
            // one day left to join.
            Assert.Equal((150, 60, 100, true, 1), (first.OrderedQuantityPlusMOQ.Value, first.NextPriceDropPercentage.Value, first.NextPriceDropQuantity.Value, first.LastChanceToOrder, first.DaysOnlineToJoin.Value));
            // 300 is already past 250, so the drop shows 100% with 0 to go. A line ten days away
            // is not the last chance.
            Assert.Equal((300, 100, 0, false), (second.OrderedQuantityPlusMOQ.Value, second.NextPriceDropPercentage.Value, second.NextPriceDropQuantity.Value, second.LastChanceToOrder));
        }

        [Fact]
        public async Task Fixed_logo_print_prices_are_added_to_the_tiers_with_VAT()
        {
            ProductPrintPrice Print(int logoType, decimal price, bool isFixed) => new ProductPrintPrice { LogoTypeID = logoType, NumberOfColors = 1, Price = price, isFixedLogo = isFixed };
            // Only the fixed print price of 2 is added: (10 + 2) × 1.25 = 15. The non-fixed 9 is
            // not added.
            int fixedLogo = Product(p => p.ProductPrices[0].ProductPrintPrices = new List<ProductPrintPrice> { Print(1, 2m, true), Print(2, 9m, false) }, (1, Top, 10m));
            int customerLogo = Product(p => p.ProductPrices[0].ProductPrintPrices = new List<ProductPrintPrice> { Print(3, 1m, false), Print(4, 5m, false) }, (1, Top, 10m));
            int campaignId = await Campaign(fixedLogo, customerLogo);
            int customerId = Customer(25);
            // Gives this customer logo type 3 with one colour for this product in this campaign.
            Db.Insert("INSERT INTO CustomerProductFixedLogos (CustomerID, CampaignId, ProductID, LogoTypeID, NumberOfColors) VALUES (@p0, @p1, @p2, 3, 1)", customerId, campaignId, customerLogo);

            var products = await Preview(campaignId, customerId);

            Assert.Equal(new decimal?[] { 15m }, Prices(products[fixedLogo]));
            // The customer's fixed logo selects the print price of 1: (10 + 1) × 1.25 = 13.75.
            Assert.Equal(new decimal?[] { 13.75m }, Prices(products[customerLogo]));
        }

        [Fact]
        public async Task Future_stock_shows_the_first_incoming_stock_and_none_for_a_discontinued_stock_parent()
        {
            var stock = new Func<int, int, List<Product_FutureStock>>((days, value) => new List<Product_FutureStock> { new Product_FutureStock { Date = Today.AddDays(days), Value = value } });
            // The earlier stock row has value 0 and the later one 100. The preview is expected to
            // show 100.
            int own = Product(p => p.ProductFutureStock = new List<Product_FutureStock> { new Product_FutureStock { Date = Today.AddDays(-3), Value = 0 }, new Product_FutureStock { Date = Today.AddDays(-1), Value = 100 } });
            int openParent = Product(p => { p.StockBalance = 12; p.ProductFutureStock = stock(1, 50); });
            int closedParent = Product(p => { p.StockBalance = 77; p.DiscontinuedDate = Today.AddDays(-1); p.ProductFutureStock = stock(1, 60); });
            // These two products have no stock of their own and take it from the product named by
            // StockParentProductID.
            int fromOpen = Product(p => p.StockParentProductID = openParent), fromClosed = Product(p => p.StockParentProductID = closedParent);

            var products = await Preview(await Campaign(own, fromOpen, fromClosed), Customer(null));

            // Stock dated yesterday is shown with a delivery date 14 days from today.
            Assert.Equal((true, 100, Today.AddDays(14)), (products[own].ShowIncomingStock, products[own].IncomingStockBalance.Value, products[own].IncomingStockDeliveryDate.Value));
            // The parent's stock dated tomorrow is shown with a delivery date 15 days from today,
            // along with the parent's balance of 12.
            Assert.Equal((true, 50, Today.AddDays(15), 12), (products[fromOpen].ShowIncomingStock, products[fromOpen].IncomingStockBalance.Value, products[fromOpen].IncomingStockDeliveryDate.Value, products[fromOpen].StockBalance.Value));
            // The parent was discontinued yesterday, so its incoming stock is hidden, but its
            // balance of 77 still shows.
            Assert.Equal((true, false, 77), (products[fromClosed].IsStockParentProductDiscontinued.Value, products[fromClosed].ShowIncomingStock, products[fromClosed].StockBalance.Value));
            // The raw future-stock list itself is not passed on to the preview.
            Assert.Null(products[own].ProductFutureStock);
        }

        [Fact]
        public async Task New_and_discounted_flags_follow_their_end_dates_and_a_product_without_a_brand_has_brand_0()
        {
            // A discount with no end date counts as current.
            int current = Product(p => { p.ProductNewEndDate = Today.AddDays(1); p.ProductDiscountPercentage = 15; });
            int ended = Product(p => { p.ProductNewEndDate = Today.AddDays(-1); p.ProductDiscountPercentage = 10; p.ProductDiscountEndDate = Today.AddDays(-1); });
            int brandless = Db.Product();

            var products = await Preview(await Campaign(current, ended, brandless), Customer(null));

            Assert.Equal((true, true, 15), (products[current].isNewProduct, products[current].isDiscountedProduct, products[current].DiscountPercentage.Value));
            Assert.Equal((false, false), (products[ended].isNewProduct, products[ended].isDiscountedProduct));
            // A product created without a brand reads back BrandId 0.
            Assert.Equal((BrandId, 0), (products[current].BrandId, products[brandless].BrandId));
        }
    }
}
