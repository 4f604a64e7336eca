/*
 * Turns rows of translation data into Translation objects, one per row in input order, leaving
 * each Action undefined.
 */
using System.Collections.Generic;
using System.Data;
using Models;

namespace DataLayer
{
    public class Translations : BaseClass
    {
        /// <summary>
        /// Maps rows of the Translations table (TranslationID, LanguageID, LanguageCode,
        /// ObjectType, PropertyName, PropertyValue) to translations.
        /// </summary>
        public List<Translation> ProcessDataRows(IEnumerable<DataRow> rows)
        {
            List<Translation> lstTranslations = new List<Translation>();
            foreach (DataRow dr in rows)
            {
                // TranslationID and LanguageID are cast with (int) and throw on DBNull, while the
                // text columns go through ToString, which turns DBNull into an empty string.
                lstTranslations.Add(new Translation()
                {
                    TranslationID = (int)dr["TranslationID"],
                    LanguageID = (int)dr["LanguageID"],
                    LanguageCode = dr["LanguageCode"].ToString(),
                    ObjectType = dr["ObjectType"].ToString(),
                    PropertyName = dr["PropertyName"].ToString(),
                    PropertyValue = dr["PropertyValue"].ToString()
                });
            }
            return lstTranslations;
        }
    }
}
