using System.Collections.Generic;
using System.Data;
using Models;

namespace DataLayer
{
    public class ProductPrices : BaseClass
    {
        /// <summary>
        /// Price tiers of a preview with VAT included and rounded, mapped as CampaignBO maps
        /// product price rows (ProductionLinePriceID becomes the tier's ProductPriceID).
        /// </summary>
        public List<ProductPrice> ProcessProductPreviewDataRows(IEnumerable<DataRow> rows, double VATPercentageToInclude)
        {
            return new CampaignBO().ProcessProductBlockPricesDataRows(rows, VATPercentageToInclude);
        }
    }
}
