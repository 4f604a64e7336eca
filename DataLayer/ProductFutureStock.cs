/*
 * Turns future stock rows into Product_FutureStock items and, when asked, attaches each item's
 * translations by matching the row's FutureStockID against the ObjectID of the translation rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Models;

namespace DataLayer
{
    public class ProductFutureStock : BaseClass
    {
        /// <summary>
        /// Maps future stock rows (FutureStockID, Value, Date); with translations, the translation
        /// rows whose ObjectID is the row's FutureStockID are attached.
        /// </summary>
        public List<Product_FutureStock> ProcessProductDataRows(IEnumerable<DataRow> rows, IEnumerable<DataRow> rowsTranslations, string languageCode, bool translations)
        {
            List<Product_FutureStock> lstFutureStock = new List<Product_FutureStock>();
            foreach (DataRow dr in rows)
            {
                // FutureStockID is read only for the matching below and is not stored on the item;
                // isExpired and Action keep their defaults.
                Product_FutureStock objFutureStock = new Product_FutureStock()
                {
                    Value = (dr["Value"] != DBNull.Value ? (int?)dr["Value"] : (int?)null),
                    Date = (dr["Date"] != DBNull.Value ? (DateTime?)dr["Date"] : (DateTime?)null)
                };
                // When translations are not asked for or no translation rows are given,
                // Translations stays null rather than an empty list.
                if (translations && rowsTranslations != null)
                {
                    // Scans every translation row once per stock row, and a null languageCode
                    // keeps all languages. Example: with languageCode "en", a row with ObjectID 7
                    // and LanguageCode "en" is attached to the stock row whose FutureStockID is 7,
                    // while one with "de" is not.
                    objFutureStock.Translations = new Translations().ProcessDataRows(rowsTranslations.Where(x => x["ObjectID"].Equals(dr["FutureStockID"]) && (languageCode == null || x["LanguageCode"].ToString() == languageCode)));
                }
                lstFutureStock.Add(objFutureStock);
            }
            return lstFutureStock;
        }
    }
}
