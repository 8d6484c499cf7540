using UnityEngine;


public enum AddressCheckMode
{
    URL,
    IP
}

public enum GAItemType
{
    NONE,
    TOOL,
    GUIDED_GAME,
    DRESS_UP,
    ALL,
    UNKNOWNTYPE
}
/*
 NONE : 0 STORE : 1 AD: 2 OFFER : 3  STAR : 4 BTN : 5 VIDEO : 6
*/
public enum GANavigationType
{
    NONE,
    STORE,
    AD,
    OFFER,
    STAR,
    BTN,
    VIDEO,
    CrossPopUp,
    NAVIGATION
}

/*
NONE : 0 SHOP : 1
*/
public enum GACartType
{
    NONE,
    SHOP
}

/*
AD : 0 VIDEO : 1
*/
public enum GAInterstitialType
{
    AD,
    VIDEO
}

/*
OK : 0 CANCEL : 1 ERROR : 2
*/
public enum GAPurchaseResultType
{
    OK,
    CANCEL,
    ERROR
}

/// <summary>
/// Implicit values run from REQUEST as 0 to ERROR_TIMEOUT as 5.
/// </summary>
public enum GANavigationVideoState
{
    REQUEST,
    START,
    COMPLETED,
    CANCELED,
    ERROR,
    ERROR_TIMEOUT,
}
