/*
 * Tests run the ProductBrands data layer against a real database and check its results by reading
 * them back. Each test gives its brands and companies a name from Db.Unique, so repeated runs do
 * not find each other's rows. Brands are written with CreateBrand and then looked up through
 * paging, name search, id lookup and the per-campaign count. The Db helpers insert the customers,
 * products and campaign rows that the count needs straight into the tables with SQL.
 */
using System.Linq;
using DataLayer;
using Models;
using Xunit;

namespace Tests
{
    public class ProductBrandsTests
    {
        private readonly ProductBrands brands = new ProductBrands();

        /// <summary>
        /// Builds a brand with a fixed image name and email; isUpdate and description let a second
        /// call with an already used name act as an update.
        /// </summary>
        private ProductBrand Brand(string name, bool isUpdate = false, string description = "First") =>
            new ProductBrand { BrandName = name, BrandDescription = description, IsActive = true, IsUpdate = isUpdate, ImageName = "logo.png", BrandEmailId = "brand@example.com" };

        [Fact]
        public void A_created_brand_is_listed_found_by_name_and_by_id()
        {
            string name = Db.Unique("Brand");
            // The name is padded with spaces, and the lookups below expect the bare name, so the
            // stored name must come back trimmed.
            int id = brands.CreateBrand(Brand("  " + name + " "));

            Assert.True(id > 0);
            Assert.Contains(brands.GetProductBrands(1, 10), b => b.BrandId == id && b.BrandName == name);
            Assert.Equal(id, brands.GetProductBrandList(name).Single().BrandId);
            GetProductBrand brand = brands.GetProductBrand(id);
            Assert.Equal(name, brand.BrandName);
            // The path is expected to be a configured file root, then "BrandImage", then the image
            // name; the doubled slash is part of the expected text.
            Assert.Equal("http://127.0.0.1:8080/files//BrandImage/logo.png", brand.ImagePath);
        }

        [Fact]
        public void An_update_changes_the_brand_of_that_name_and_an_unknown_id_gives_an_empty_brand()
        {
            string name = Db.Unique("Brand");
            int id = brands.CreateBrand(Brand(name));
            // A second create with IsUpdate set and the same name must return the first id rather
            // than insert a new brand.
            Assert.Equal(id, brands.CreateBrand(Brand(name, true, "Second")));

            Assert.Equal("Second", brands.GetProductBrandList(name).Single().BrandDescription);
            // An unknown id still yields an object, so the test checks its BrandName for null
            // rather than the brand itself.
            Assert.Null(brands.GetProductBrand(-1).BrandName);
        }

        [Fact]
        public void Brand_counts_take_the_campaigns_products_the_user_and_customer_see()
        {
            int brandId = brands.CreateBrand(Brand(Db.Unique("Brand")));
            int customerId = Db.Customer("Shop C", "c.example.com");
            // Four products of the new brand are all put in campaign 9001 for user 1.
            int[] products = Enumerable.Range(0, 4).Select(_ => Db.Product(brandId)).ToArray();
            foreach (int productId in products)
                Db.Insert("INSERT INTO CampaignProducts (CampaignId, ProductId, UserId) VALUES (9001, @p0, 1)", productId);
            // One of the four is marked excluded for user 7, the user the count is asked for.
            Db.Insert("INSERT INTO CampaignProducts (CampaignId, ProductId, UserId, IsExcluded) VALUES (9001, @p0, 7, TRUE)", products[1]);
            // Another is tied to a different customer (customerId + 1) than the one counted.
            Db.Insert("INSERT INTO ProductCustomers (ProductID, CustomerID) VALUES (@p0, @p1)", products[2], customerId + 1);

            BrandCount count = brands.GetBrandCount(7, customerId, 9001).Single();
            Assert.Equal(brandId, count.BrandId);
            // The expected 2 is the 4 products minus the excluded one and minus the one held by
            // the other customer.
            Assert.Equal(2, count.TotalProducts);
        }

        [Fact]
        public void Companies_are_found_by_name()
        {
            string name = Db.Unique("Company");
            int customerId = Db.Customer(name, "co.example.com");

            GetCompanyList company = brands.GetCompanyList(name).Single();
            Assert.Equal(customerId, company.CustomerID);
            Assert.Equal("co.example.com", company.DomainName);
            // The customer was created without an image, so the path is expected to be null.
            Assert.Null(company.ImagePath);
        }
    }
}
