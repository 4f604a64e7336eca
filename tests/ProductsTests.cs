/*
 * Tests cover bulk product creation end to end and at the data layer. Most tests build an .xlsx
 * with the Xlsx helper and zip it. They post it with a SupplierId field through Host.Client and
 * read the JSON reply. They then check what was written with Db.Scalar queries. One test calls
 * Products.createProduct directly with a product carrying every kind of child row, and checks
 * those rows and the picture files copied on disk. The last two tests call BulkCreationController
 * for its file type check and its day-first date parsing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using DataLayer;
using Models;
using Newtonsoft.Json.Linq;
using WebService.Controllers;
using Xunit;

namespace Tests
{
    public class ProductsTests
    {
        /// <summary>
        /// Every sheet row has 56 cells, enough for ProductRow's highest column index, 54.
        /// </summary>
        private const int Width = 56;

        /// <summary>
        /// Column indexes are zero-based and column 0 is left empty. Column 19 holds the supplier's
        /// name and column 20 the minimum order, which callers can replace to make a row fail.
        /// Dates are written day first.
        /// </summary>
        private static string[] ProductRow(string name, string manualId, string supplier, string minimumOrder = "10") =>
            Xlsx.Row(Width, (1, name), (2, "HS1"), (3, name + " H1"), (4, "Description"), (5, "India"), (10, manualId), (12, "no"), (14, "2"), (15, "3"),
                (16, "1.5"), (17, "2"), (18, "3"), (19, supplier), (20, minimumOrder), (21, "100"), (22, "10"), (23, "20"), (24, "30"), (26, "1"), (27, "yes"),
                (28, "50"), (29, "12.5"), (30, "400"), (31, "0.25"), (32, "pcs"), (36, "INR"), (37, "EUR"), (39, "no"), (43, "yes"),
                (48, "01/02/2026"), (49, "15/03/2026 10:30:00"), (50, ""), (51, "01/02/2026"), (52, "5"), (53, "01/06/2026"), (54, "p.jpg"));

        /// <summary>
        /// Wraps the content as the only entry of a new zip and returns the zip's bytes.
        /// </summary>
        private static byte[] Zip(string entryName, byte[] content)
        {
            var stream = new MemoryStream();
            // leaveOpen is true so the MemoryStream can still be read after the archive is
            // disposed. Disposing the archive is what finishes the zip, which is why ToArray comes
            // after the using block.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var entry = zip.CreateEntry(entryName).Open())
                entry.Write(content, 0, content.Length);
            return stream.ToArray();
        }

        private static async Task<HttpResponseMessage> Upload(string path, byte[] file, string fileName, string supplierId)
        {
            // The file part is named "file" and keeps the given file name, whose extension the
            // server side can check.
            var form = new MultipartFormDataContent { { new StringContent(supplierId), "SupplierId" }, { new ByteArrayContent(file), "file", fileName } };
            return await Host.Client.PostAsync(path, form);
        }

        /// <summary>
        /// Inserts a supplier with a unique name and returns both, because the sheet refers to the
        /// supplier by name while the upload refers to it by id.
        /// </summary>
        private static (int supplierId, string name) Supplier()
        {
            string name = Db.Unique("Supplier");
            int supplierId = Db.Insert("INSERT INTO Suppliers (Name) VALUES (@p0)", name);
            return (supplierId, name);
        }

        [Fact]
        public async Task A_zipped_sheet_of_two_rows_creates_two_products()
        {
            var supplier = Supplier();
            // The query below expects the created product's UserID to equal the id returned here.
            int userId = Db.User(1, Db.Unique("s"), null, null, supplier.supplierId);
            string first = Db.Unique("P"), second = Db.Unique("P");
            // The first row is an empty header row; the two product rows follow it.
            byte[] zip = Zip("products.xlsx", Xlsx.Sheet(Xlsx.Row(Width), ProductRow("Mug", first, supplier.name), ProductRow("Pen", second, supplier.name)));

            var response = await Upload("api/1/BulkProduct", zip, "products.zip", supplier.supplierId.ToString());
            JObject result = JObject.Parse(await response.Content.ReadAsStringAsync());

            Assert.True(result["IsSuccess"].Value<bool>(), result.ToString());
            Assert.Empty(result["creationError"]);
            // Each condition checks a value taken from the row or set by the upload. The discount
            // end date comes from column 49, "15/03/2026 10:30:00", read day first as 2026-03-15
            // 10:30:00.
            int productId = (int)Db.Scalar("SELECT ProductID FROM Products WHERE ProductIdManual = @p0 AND SupplierID = @p1 AND UserID = @p2 AND CurrencyID = 20 AND PrintPricesCurrencyID = 1 AND ProductUnitID = 1 AND MinimumOrder = 10 AND FixedUnits AND NOT isInternalStockProduct AND ProductDiscountEndDate = '2026-03-15 10:30:00'", first, supplier.supplierId, userId);
            // The product name is stored as a Translations row for the product, not on the
            // Products row.
            Assert.Equal("Mug", Db.Scalar("SELECT PropertyValue FROM Translations WHERE ObjectType = 'Products' AND ObjectID = @p0 AND PropertyName = 'ProductName'", productId));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Products WHERE ProductIdManual = @p0", second));
        }

        [Fact]
        public async Task A_row_with_a_bad_cell_is_reported_and_a_non_numeric_supplier_is_refused()
        {
            var supplier = Supplier();
            string bad = Db.Unique("P"), good = Db.Unique("P");
            // "ten" in the minimum order column gives the first row a cell that cannot be read as
            // a number.
            byte[] zip = Zip("products.xlsx", Xlsx.Sheet(Xlsx.Row(Width), ProductRow("Cup", bad, supplier.name, "ten"), ProductRow("Cap", good, supplier.name)));

            JObject result = JObject.Parse(await (await Upload("api/1/BulkProduct", zip, "products.zip", supplier.supplierId.ToString())).Content.ReadAsStringAsync());

            // Only the bad row is reported, and the checks below show the good row was still
            // created.
            Assert.Equal("Unable to find the value.Please try again", (string)Assert.Single(result["creationError"])["Error"]);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM Products WHERE ProductIdManual = @p0", bad));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Products WHERE ProductIdManual = @p0", good));
            // The same file with a non-numeric SupplierId is expected to be refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Upload("api/1/BulkProduct", zip, "products.zip", "abc")).StatusCode);
        }

        [Fact]
        public void A_product_is_stored_with_its_child_rows_and_its_pictures_are_copied()
        {
            var supplier = Supplier();
            // The pictures are placed under the FilesPhysicalPath40 setting plus ProductImages/
            // before the product is created.
            string manualId = Db.Unique("P"), files = ConfigurationManager.AppSettings["FilesPhysicalPath40"] + "ProductImages/";
            Directory.CreateDirectory(files);
            File.WriteAllText(files + "main.jpg", "main");
            File.WriteAllText(files + "side.jpg", "side");
            var product = new Product
            {
                SupplierID = supplier.supplierId, ProductIdManual = manualId, ImageName = "main.jpg", MinimumOrder = 5, isDeleted = false, ProductBulkUploadID = 0,
                ProductPrices = new List<ProductPrice>
                {
                    new ProductPrice { MinimumQuantity = 1, MaximumQuantity = 99, Price = 10.5m, ProductPrintPrices = new List<ProductPrintPrice> { new ProductPrintPrice { LogoTypeID = 1, NumberOfColors = 2, Price = 1.25m, isFixedLogo = true } } },
                    new ProductPrice { MinimumQuantity = 100, MaximumQuantity = int.MaxValue, Price = 9m }
                },
                ProductImages = new List<ProductImage> { new ProductImage { ImageName = "side.jpg", Position = 1, Translations = new List<Translation> { new Translation { LanguageID = 1, LanguageCode = "en", PropertyName = "AltText", PropertyValue = "Side" } } } },
                ProductColors = new List<Product_ProductColor> { new Product_ProductColor { ProductColorID = 7, MOQ = 50 } },
                ProductFutureStock = new List<Product_FutureStock> { new Product_FutureStock { Value = 300, Date = new DateTime(2027, 1, 2, 15, 4, 5) } },
                Translations = new List<Translation> { new Translation { LanguageID = 1, LanguageCode = "en", PropertyName = "ProductName", PropertyValue = "Bottle" } }
            };

            // createProduct returns a nullable id, and the test expects it to have a value.
            int productId = new Products().createProduct(product).Value;

            Assert.Equal(1.25m, Db.Scalar("SELECT pp.Price FROM ProductPrintPrices pp JOIN ProductPrices p ON p.ProductPriceID = pp.ProductPriceID WHERE p.ProductID = @p0 AND p.MinimumQuantity = 1 AND pp.isFixedLogo", productId));
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM ProductPrices WHERE ProductID = @p0", productId));
            Assert.Equal("Side", Db.Scalar("SELECT t.PropertyValue FROM Translations t JOIN ProductImages i ON i.ProductImageID = t.ObjectID AND t.ObjectType = 'ProductImages' WHERE i.ProductID = @p0", productId));
            Assert.Equal(50, Db.Scalar("SELECT MOQ FROM ProductColors WHERE ProductID = @p0 AND ProductColorID = 7", productId));
            Assert.Equal(new DateTime(2027, 1, 2, 15, 4, 5), Db.Scalar("SELECT Date FROM ProductFutureStocks WHERE ProductID = @p0 AND Value = 300", productId));
            // Pictures are expected to be copied into a folder named by supplier id, then manual
            // product id, under the same root.
            string copied = files + supplier.supplierId + "/" + manualId + "/";
            Assert.Equal("main", File.ReadAllText(copied + "main.jpg"));
            Assert.Equal("side", File.ReadAllText(copied + "side.jpg"));
        }

        [Fact]
        public async Task The_sheet_check_refuses_an_unsupported_file()
        {
            // A single byte named .csv is enough to hit the format check; the reply is a JSON
            // string, so the expected text includes its quotes.
            var response = await Upload("api/1/BulkCreation/BulkProductCreation", new byte[] { 1 }, "products.csv", "1");
            Assert.Equal("\"The file format is not supported.\"", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public void Sheet_dates_are_read_day_first_with_or_without_a_time()
        {
            Assert.Equal(new DateTime(2026, 3, 15), BulkCreationController.ConvertToDateTimeUtils("15/03/2026"));
            Assert.Equal(new DateTime(2026, 3, 15, 10, 30, 0), BulkCreationController.ConvertToDateTimeUtils("15/03/2026 10:30:00"));
            // An empty string gives default(DateTime) rather than an exception.
            Assert.Equal(default(DateTime), BulkCreationController.ConvertToDateTimeUtils(""));
        }
    }
}
