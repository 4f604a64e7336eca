/*
 * User account data. User is one flat record holding login, profile, invoice address, a parallel
 * set of Delivery fields, tax ids, and payment and reward settings, while UserResponse,
 * BulkCreation and CreationError report the results of creating users. BulkCreation keeps an
 * overall flag and message plus a list of CreationError entries, each pairing a UserName with an
 * error text.
 */
using System.Collections.Generic;

namespace Models
{
    public class User
    {
        public int CustomerID { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string Department { get; set; }
        public string JobPosition { get; set; }
        public string RoleCode { get; set; }
        public string WorkSite { get; set; }
        public int CurrencyID { get; set; }
        public int LanguageID { get; set; }
        public string LanguageCode { get; set; }
        public string CompanyName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string EmailForInvoices { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// CountryID and DeliveryCountryID are nullable beside the text Country fields, so a
        /// country may be given by name, by id or by both.
        /// </summary>
        public int? CountryID { get; set; }
        /// <summary>
        /// The flag sits beside a full set of Delivery fields, and the class does not copy the
        /// invoice address into them.
        /// </summary>
        public bool isSameAsInvoiceAddress { get; set; }
        public string DeliveryCompanyName { get; set; }
        public string DeliveryPhoneNumber { get; set; }
        public string DeliveryAddress { get; set; }
        public string DeliveryAddress2 { get; set; }
        public string DeliveryAddress3 { get; set; }
        public string DeliveryCity { get; set; }
        public string DeliveryCountry { get; set; }
        public int? DeliveryCountryID { get; set; }
        public string DeliveryEmail { get; set; }
        public string DeliveryContactPerson { get; set; }
        public string DeliveryPostalCode { get; set; }
        public string DeliveryInstructions { get; set; }
        public string VAT { get; set; }
        public string PanNumer { get; set; }
        /// <summary>
        /// A nullable decimal here, while reward points on the campaign classes are ints.
        /// </summary>
        public decimal? RewardPoints { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// IsRequireUsersApproved, isDeleted, PaymentByCard, PaymentByInvoice, FirstLogin,
        /// IsParentShop and KYCStatus are plain bools, false when unset.
        /// </summary>
        public bool IsRequireUsersApproved { get; set; }
        public bool isDeleted { get; set; }
        public bool PaymentByCard { get; set; }
        public bool PaymentByInvoice { get; set; }
        public double DiscountPercentage { get; set; }
        public string EANNumber { get; set; }
        public bool FirstLogin { get; set; }
        public string UserType { get; set; }
        /// <summary>
        /// Nullable, so a user may be tied to no campaign.
        /// </summary>
        public int? CampaignId { get; set; }
        public string DomainName { get; set; }
        public string CustomerTheme { get; set; }
        public bool IsParentShop { get; set; }
        public int? SupplierID { get; set; }
        public int? UndersupplierID { get; set; }
        public bool KYCStatus { get; set; }
    }

    public class UserResponse
    {
        public int UserID { get; set; }
        public string Messgae { get; set; }
    }

    public class BulkCreation
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Null until assigned, like every list in these models.
        /// </summary>
        public List<CreationError> creationError { get; set; }
    }

    public class CreationError
    {
        public string UserName { get; set; }
        public string Error { get; set; }
    }
}
