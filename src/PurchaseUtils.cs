/*
 * Static lookup from the PurchaseDefs and PurchasePopupDefs enums to store product id strings and
 * popup id strings. The static constructor builds both tables once, before first use. The getters
 * return an empty string for any enum value missing from a table, the same value NONE maps to, so
 * the result alone cannot tell an absent entry from NONE.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PurchaseUtils
{
    #region Purchase Ids

    static Dictionary<PurchaseDefs, string> _purchases;
    static Dictionary<PurchasePopupDefs, string> _purchasePopups;

    /// <summary>
    /// A new enum value needs an entry here, or its lookups quietly return an empty string.
    /// </summary>
    static PurchaseUtils()
    {
        _purchases = new Dictionary<PurchaseDefs, string>
        {
            { PurchaseDefs.NONE, string.Empty },
            { PurchaseDefs.SCENE_DRESSUP, "com.elvetec.mkb.dressup" },
            { PurchaseDefs.SCENE_SEWING_MACHINE, "com.elvetec.mkb.coser" },
            { PurchaseDefs.SCENE_CROSS_STITCH, "com.elvetec.mkb.bastidor" },
            { PurchaseDefs.SCENE_AMIGURUMI, "com.elvetec.mkb.amigurumi" },
            { PurchaseDefs.SCENE_KNITTING_NEEDLES, "com.elvetec.mkb.punto" },
            { PurchaseDefs.SCENE_ESCAPARATE, "com.elvetec.mkb.escaparate" },
            { PurchaseDefs.SCENE_CUSTOMERS, "com.elvetec.mkb.cliente" },
            { PurchaseDefs.DRESSUP_GIRLS, "com.elvetec.mkb.girls" },
            { PurchaseDefs.DRESSUP_WARDROBES, "com.elvetec.mkb.dressupropa" },
            { PurchaseDefs.SUPER_ALL, "com.elvetec.mkb.all" }
        };

        // This table has SCENE_HOME and REWARDED_VIDEO, which _purchases lacks, and it has no
        // SUPER_ALL entry, so the two enums do not line up one to one.
        _purchasePopups = new Dictionary<PurchasePopupDefs, string>
        {
            { PurchasePopupDefs.NONE, string.Empty },
            { PurchasePopupDefs.SCENE_DRESSUP, "DressUp" },
            { PurchasePopupDefs.SCENE_SEWING_MACHINE, "SewingMachine" },
            { PurchasePopupDefs.SCENE_CROSS_STITCH, "CrossStitch" },
            { PurchasePopupDefs.SCENE_AMIGURUMI, "Amigurumi" },
            { PurchasePopupDefs.SCENE_KNITTING_NEEDLES, "KnittingNeedles" },
            { PurchasePopupDefs.SCENE_ESCAPARATE, "Escaparate" },
            { PurchasePopupDefs.SCENE_CUSTOMERS, "Customers" },
            { PurchasePopupDefs.DRESSUP_GIRLS, "DressUpGirls" },
            { PurchasePopupDefs.DRESSUP_WARDROBES, "DressUpWardrobes" },
            { PurchasePopupDefs.SCENE_HOME, "Home" },
            { PurchasePopupDefs.REWARDED_VIDEO, "RewardedVideo" }
        };

    }

    public static bool ExistsPurchase(PurchaseDefs p)
    {
        return _purchases.ContainsKey(p);
    }

    /// <summary>
    /// Example: SUPER_ALL returns its product id string, NONE returns an empty string, and a value
    /// not in the table also returns an empty string, without throwing.
    /// </summary>
    public static string GetPurchaseId(PurchaseDefs p)
    {
        string result = string.Empty;
        if (ExistsPurchase(p))
        {
            result = _purchases[p];
        }
        return result;
    }

    public static bool ExistsPurchasePopup(PurchasePopupDefs p)
    {
        return _purchasePopups.ContainsKey(p);
    }

    /// <summary>
    /// Same fallback as GetPurchaseId: a value missing from _purchasePopups gives an empty string,
    /// not a KeyNotFoundException.
    /// </summary>
    public static string GetPurchasePopupId(PurchasePopupDefs p)
    {
        string result = string.Empty;
        if (ExistsPurchasePopup(p))
        {
            result = _purchasePopups[p];
        }
        return result;
    }

    #endregion

}
