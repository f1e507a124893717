/*
 * Looks up Price rows through the shared DbRepository connection. GetPrice first turns a price
 * type name into a log type record via DbLogType and matches on its fl_price_type_idiom.
 * GetTheoryPracticePrice instead matches on the PriceType column directly and returns the price as
 * a string. Errors are reported to App Center Crashes with the UserName and yield null or "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;

namespace Portable.ORM.Db
{
    public static class DbPrice
    {
        public static bool DeletePriceTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<Price>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        public static Price GetPrice(int stdclass, string pricetype, short priceid)
        {
            try
            {
                var connection = DbRepository.GetInstance();
                // An unknown name ends the lookup with null before the Price table is queried.
                var pricetypel = DbLogType.GetLogTypeByName(pricetype);
                if (pricetypel == null)
                {
                    return null;
                }
                else
                {
                    // All three conditions must match, and only the first matching row is
                    // returned, or null when there is none.
                    var prices = connection.Query<Price>("SELECT * FROM Price where ClassId=? AND PriceIdiom=? AND PriceId=?",stdclass, pricetypel?.fl_price_type_idiom, priceid);
                    return prices.Count > 0 ? prices[0] : null;
                }
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
        }
		
        public static string GetTheoryPracticePrice(
            int classId, short testTestType, short studentPriceListId, string pricetype, bool discount = false)
        {
            try{
                var connection = DbRepository.GetInstance();
                Price price;
                // When testTestType is 1, the row must also match classId, and discount chooses
                // between its two prices: with PriceP1 "40" and PriceP2 "35", discount true
                // returns "35" and false returns "40".
                if (testTestType == 1)
                {
                    price = connection.Query<Price>("SELECT * FROM Price where ClassId=? AND PriceType=? AND PriceId=?",classId, pricetype, studentPriceListId).FirstOrDefault();
                    if (price != null && discount)
                    {
                        return price.PriceP2;
                    }
                    else if (price != null && !discount)
                    {
                        return price.PriceP1;
                    }

                    return "0";
                }
                else
                {
                    // Any other testTestType ignores classId and discount, matches only PriceType
                    // and PriceId, and returns PriceP1; a missing row gives "0", as in the other
                    // branch.
                    var prprice = connection.Query<Price>("SELECT * FROM Price where PriceType=? AND PriceId=?",pricetype, studentPriceListId).FirstOrDefault();
                    if (prprice != null)
                    {
                        return prprice.PriceP1;
                    }
                    else
                    {
                        return "0";
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return "0";
            }
        }
    }
}
