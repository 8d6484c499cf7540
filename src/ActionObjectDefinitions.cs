/*
 * Defines the identifiers used to classify interactive objects, and the three ways an action can
 * be triggered (human hold, object tap, object hold). The object types are grouped into numeric
 * ranges: item types below 100, decorations in the 100s, looks in the 200s and icons in the 500s.
 */
using UnityEngine;

public static class ActionObjectDefinitions
{
	public enum ActionObjectType
	{
        TSHIRT = 0,
        TROUSERS = 1,
        CLOTHE = 3,
        FABRIC = 4,
        PATTERN = 5,
        NEEDLE = 6,
        HATS = 7,
        TOYS = 8,
        CLEANER1 = 9,
        CLEANER2 = 10,
        CLEANER3 = 11,
        BULB = 12,
        ACCESSORY = 13,
        DRESS = 14,
        SCARF = 15,
        WOOL = 16,
        //Decorations
        TISSUE_PAPER = 100,
        GIFT_PAPER = 101,
        ADHESIVE_TAP = 102,
        RIBBON = 103,
        GOLD_COIN = 104,
        SILVER_COIN = 105,
        GREEN_BILL = 106,
        RED_BILL = 107,
        CREDIT_CARD = 108,
        //Looks
        GIRL = 200,
        WARDROBE = 201, 
        HEAD = 202,
        BODY_FULL = 203,
        BODY_UPPER = 204,
        BODY_LOWER = 205,
        FEET = 206,
        HAND = 207,
        // Icons
        ICON = 500,
        CAMERA_PHOTO = 501,

        /// <summary>
        /// NONE is 600, above every other value, so it falls outside each named range.
        /// </summary>
        NONE = 600
	}
}

public enum ActionMode
{
    HUMAN_HOLD = 0,
    OBJECT_TAP = 1,
    OBJECT_HOLD = 2
}
