/*
 * Plain property bags for brands, brand product counts, company listings and user budget
 * transactions, carrying data between the data layer and its callers with no logic of their own.
 * ProductBrand and GetProductBrand share the brand fields, but only GetProductBrand has BrandId
 * and ImagePath, and only ProductBrand has IsUpdate.
 */
using System;

namespace Models
{
    public class ProductBrand
    {
        public string BrandName { get; set; }
        public string BrandDescription { get; set; }
        public bool IsActive { get; set; }
        public bool IsUpdate { get; set; }
        public string ImageName { get; set; }
        public string BrandEmailId { get; set; }
    }

    public class GetProductBrand
    {
        public int BrandId { get; set; }
        public string BrandName { get; set; }
        public string BrandDescription { get; set; }
        public bool IsActive { get; set; }
        public string ImagePath { get; set; }
        public string ImageName { get; set; }
        public string BrandEmailId { get; set; }
    }

    /// <summary>
    /// Pairs a brand's id and name with an integer product total, which reads as 0 when never set.
    /// </summary>
    public class BrandCount
    {
        public int BrandId { get; set; }
        public string BrandName { get; set; }
        public int TotalProducts { get; set; }
    }

    public class GetCompanyList
    {
        public int CustomerID { get; set; }
        public string CompanyName { get; set; }
        public string Name { get; set; }
        public string ContactPerson { get; set; }
        public string ContactNumber { get; set; }
        public string ContactEmail { get; set; }
        public string RegistrationNumber { get; set; }
        public string DomainName { get; set; }
        /// <summary>
        /// Unlike the flags on the brand classes, isWebShopActive is a string, so it holds whatever
        /// text is assigned rather than true or false.
        /// </summary>
        public string isWebShopActive { get; set; }
        public string SalesEmail { get; set; }
        public string SupportEmail { get; set; }
        public string Website { get; set; }
        public string ImagePath { get; set; }
        public string ImageName { get; set; }
    }

    public class UserBudgetTransaction
    {
        public int UserTransactionID { get; set; }
        public int UserID { get; set; }
        public int CurrencyID { get; set; }
        public decimal AmountCredit { get; set; }
        /// <summary>
        /// Nullable, so a transaction can carry no date, while the decimal amounts and Balance read
        /// as 0 when unset.
        /// </summary>
        public DateTime? TransactionDate { get; set; }
        public string Spent { get; set; }
        public int AssignedUserID { get; set; }
        public bool IsActive { get; set; }
        public decimal Balance { get; set; }
        public decimal AmountDebit { get; set; }
    }
}
