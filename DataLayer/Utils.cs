using System;

namespace DataLayer
{
    public static class Utils
    {
        /// <summary>
        /// An empty or null string is stored as NULL.
        /// </summary>
        public static object EmptyString2DBNull(string value)
        {
            return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }

        /// <summary>
        /// Rounds a price to two decimals, halves away from zero; null stays null.
        /// </summary>
        public static decimal? LinkRound(decimal? value)
        {
            return value.HasValue ? Math.Round(value.Value, 2, MidpointRounding.AwayFromZero) : (decimal?)null;
        }
    }
}
