/*
 * Shapes for campaigns, reward points given to users, campaign-to-user mappings, price ranges,
 * campaign product listings and banner requests. They hold values only. Dates such as validFrom,
 * validTo, ExpairyDate and the campaign expiry fields are strings, so any date format check
 * happens wherever they are filled or read. CampaignProduct nests ProductPreview and Translation
 * lists from the product models, tying a campaign to the product cards and translated texts listed
 * with it.
 */
using System.Collections.Generic;

namespace Models
{
    public class Campaign
    {
        public int CampaignId { get; set; }
        public string CampaignName { get; set; }
        public string CampaignDesc { get; set; }
        public string validFrom { get; set; }
        public string validTo { get; set; }
        public bool IsActive { get; set; }
        public int CreatedBy { get; set; }
        public string Icon { get; set; }
        public decimal UnitRate { get; set; }
        public string ProductType { get; set; }
        public string Product { get; set; }
        public int CampaignPoint { get; set; }
        public string Aprovel { get; set; }
    }

    /// <summary>
    /// AddRewards and updateRewards share the point, campaign, expiry, email and user name fields.
    /// AddRewards names the user by UserId and adds a description, an action text and IsPointAdd,
    /// while updateRewards carries a CustomerID instead.
    /// </summary>
    public class AddRewards
    {
        public int UserId { get; set; }
        public int RewardPoints { get; set; }
        public int CampaignId { get; set; }
        public string ExpairyDate { get; set; }
        public bool IsActive { get; set; }
        public string Desc { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// A plain bool, so an unset value reads as false.
        /// </summary>
        public bool IsPointAdd { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
    }

    public class updateRewards
    {
        public int RewardPoints { get; set; }
        public int CampaignId { get; set; }
        public string ExpairyDate { get; set; }
        public bool IsActive { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
        public int CustomerID { get; set; }
    }

    public class Getmy
    {
        public int CampaignId { get; set; }
        public int InitialPoint { get; set; }
        public string Description { get; set; }
        public string ExpiryDate { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Combines a user's reward balance with the campaign's own fields. RewardId and TotalCount are
    /// plain ints, so rows without them read as 0.
    /// </summary>
    public class CampaingMappedUser
    {
        public int BalancePoints { get; set; }
        public string CampaignDesc { get; set; }
        public string RewardExpiredDate { get; set; }
        public string CampaignExpiredFrom { get; set; }
        public string CampaignExpiredTo { get; set; }
        public int CampaignId { get; set; }
        public int UserID { get; set; }
        public string CampaignName { get; set; }
        public string Aprovel { get; set; }
        public int ProductCount { get; set; }
        public string Icon { get; set; }
        public decimal UnitRate { get; set; }
        public string ProductType { get; set; }
        public string Product { get; set; }
        public int CampaignPoint { get; set; }
        public int TotalCount { get; set; }
        public int RewardId { get; set; }
    }

    public class PriceRangeList
    {
        public int PriceRangeId { get; set; }
        public string Name { get; set; }
    }

    public class CampaignProduct
    {
        public int CampaignId { get; set; }
        public string CampaignDesc { get; set; }
        public string CampaignExpiredFrom { get; set; }
        public string CampaignExpiredTo { get; set; }
        public string CampaignName { get; set; }
        public int NumberOfProducts { get; set; }
        public decimal UnitRate { get; set; }
        public string ProductType { get; set; }
        public string Product { get; set; }
        public int CampaignPoint { get; set; }
        /// <summary>
        /// Null until assigned; nothing in this class fills it or applies the paging values below.
        /// </summary>
        public List<ProductPreview> Products { get; set; }
        /// <summary>
        /// Nullable, so an absent page index or size can be told apart from 0, whereas start and
        /// end are plain ints that default to 0.
        /// </summary>
        public int? ProductsPageIndex { get; set; }
        public int? ProductsPageSize { get; set; }
        public int start { get; set; }
        public int end { get; set; }
        public List<Translation> Translations { get; set; }
    }

    public class BannerList
    {
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string CompanyEmail { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// Up to five requested products sit in fixed numbered slots, each with a nullable
        /// quantity, rather than in a list, so a sixth product has no place here.
        /// </summary>
        public string Product1 { get; set; }
        public int? Quantity1 { get; set; }
        public string Product2 { get; set; }
        public int? Quantity2 { get; set; }
        public string Product3 { get; set; }
        public int? Quantity3 { get; set; }
        public string Product4 { get; set; }
        public int? Quantity4 { get; set; }
        public string Product5 { get; set; }
        public int? Quantity5 { get; set; }
        public string TypeofLogo { get; set; }
        public string RequiredBy { get; set; }
        public string DeliveryType { get; set; }
        public string DigitalProducts { get; set; }
        public string PhysicalProducts { get; set; }
        public string Merchandise_CompanyLogo { get; set; }
        public string WhiteLabelling_Program { get; set; }
        public string AnnualBudget { get; set; }
        public string Target_Audience { get; set; }
        public string BrandName { get; set; }
        public string ModelNo { get; set; }
        /// <summary>
        /// A single Quantity beside BrandName, ModelNo and the text Target_Price, separate from the
        /// five numbered slots above.
        /// </summary>
        public int? Quantity { get; set; }
        public string Target_Price { get; set; }
        /// <summary>
        /// Both ids are nullable, so a request may carry either, both or neither.
        /// </summary>
        public int? BillBoardId { get; set; }
        public int? BannerId { get; set; }
        public string DigitalProductName { get; set; }
        public string PhysicalProductName { get; set; }
    }
}
