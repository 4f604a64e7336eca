/*
 * Turns a product's color rows into Product_ProductColor items, reading ProductColorID and a MOQ
 * that may be null; an empty set of rows yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Models;

namespace DataLayer
{
    public class ProductColors : BaseClass
    {
        /// <summary>
        /// Maps a product's colour rows (ProductColorID, MOQ) for the product preview.
        /// </summary>
        public List<Product_ProductColor> ProcessProductPreviewDataRows(IEnumerable<DataRow> rows)
        {
            List<Product_ProductColor> lstColors = new List<Product_ProductColor>();
            foreach (DataRow dr in rows)
            {
                // The (int) cast throws if ProductColorID is DBNull, while a DBNull MOQ becomes
                // null; Action is left undefined.
                lstColors.Add(new Product_ProductColor()
                {
                    ProductColorID = (int)dr["ProductColorID"],
                    MOQ = (dr["MOQ"] != DBNull.Value ? (int?)dr["MOQ"] : (int?)null)
                });
            }
            return lstColors;
        }
    }
}
