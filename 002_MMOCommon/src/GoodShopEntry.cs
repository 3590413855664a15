/*
 * Maps shop category keys to name id strings through a static table built on first use and kept
 * for later calls. Categories not in the table give an empty string.
 */
using System.Collections.Generic;

namespace MMO.Common
{
    public class GoodShopEntry
    {
        public const string VIP_CATEGORY     = "account";
        public const string COINS_CATEGORY   = "coins";
        public const string MONEY_CATEGORY   = "money";
        public const string STORAGE_CATEGORY = "storage";
        public const string STOCKS_CATEGORY  = "stocks";
        
        private static Dictionary<string, string> s_categoryNames;
        private static Dictionary<string, string> CategoryNames
        {
            get
            {
                var names = s_categoryNames;
                // The table goes into s_categoryNames only after all five entries are added, so a
                // reader of the field never sees a half-filled table. Two first calls at the same
                // time may each build one.
                if (names == null)
                {
                    names = new Dictionary<string, string>();
                    names.Add(VIP_CATEGORY, "SHOP.CATEGORY.ACCOUNT");
                    names.Add(MONEY_CATEGORY, "SHOP.CATEGORY.MONEY");
                    names.Add(COINS_CATEGORY, "SHOP.CATEGORY.COINS");
                    names.Add(STORAGE_CATEGORY, "SHOP.CATEGORY.STORAGE");
                    names.Add(STOCKS_CATEGORY, "SHOP.CATEGORY.STOCKS");

                    s_categoryNames = names;
                }
                
                return names;
            }
        }

        public static string GetCategoryNameId(string category)
        {
            // A null category throws from ContainsKey. An unknown key, such as "gems", returns
            // string.Empty.
            if (CategoryNames.ContainsKey(category))
                return CategoryNames[category];

            return string.Empty;
        }
    }
}
