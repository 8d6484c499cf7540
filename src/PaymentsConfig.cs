/*
 * Serializable data model for the payments JSON configuration, filled field by field through
 * LitJson. PaymentsConfig is the root: payment entries, virtual payment ids, per-platform image
 * paths, popup layouts, version data, purchase-lock expiry rules and the A/B lock setups.
 * VersionConfig adds two lookup dictionaries, built from its deserialized arrays on the first
 * query and reused after that. The hierarchy and popup-button items have Copy methods that return
 * independent instances.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
/// <summary>
/// Data class responsible for representing the total JSON configuration file
/// </summary>
public class PaymentsConfig
{
    /// <summary>
    /// Fields for Json Data serialization
    /// Configuration version
    /// </summary>
    public string version;

    /// <summary>
    /// Default payments config
    /// </summary>
    public string defaultConfigId;

    public int backgroundTimeForResetVideo;
    public PaymentConfigItem[] payments;
    public string[] virtualPayments;
    public ImagesConfig imagesConfig;
    public PopUpConfigItem[] popUpConfig;
    public VersionConfig versionConfig;
    public PurchaseLockExpirationConfig purchaseLockExpirationConfig;
    /// <summary>
    /// Alternative lock setups, chosen by id (ignoring case) in
    /// PaymentsConfigAsset.GetABTestConfig; defaultConfigId names the fallback entry.
    /// </summary>
    public ABTestConfigItem[] configABTest;
}

[System.Serializable]
public class PurchaseLockExpirationConfig{
    public int expiredHoursToDisablePurchaseLock;
    public SceneBehaviourLockConfig[] scenesBehavioursAfterExpireConfig;
}

[System.Serializable]
public class SceneBehaviourLockConfig
{
    public string sceneId;
    public bool activeExpiration;
    public LockTargetModeEnum videoLockMode;
}

[System.Serializable]
public class ImagesConfig
{
    public string imagesPathIOS;
    public string imagesPathAndroid;
    public string[] languages;
}

[System.Serializable]
public class VersionConfig
{
    public PaymentHierarchyItem[] hierarchy;
    public PopUpButtonConfigItem[] popUpButtonsConfig;

    /// <summary>
    /// Built on first lookup and not rebuilt afterwards, so changes to hierarchy or
    /// popUpButtonsConfig after that first query are not seen.
    /// </summary>
    Dictionary<string, PaymentHierarchyItem> hierarchyDict;
    Dictionary<string, PopUpButtonConfigItem> popUpButtonsDict;

    /// <summary>
    /// Returns null for a null or empty id, when hierarchy is null, or when no item matches. While
    /// hierarchy is null the dictionary stays null, so every call tries to build it again.
    /// </summary>
    public PaymentHierarchyItem GetHierarchyItem(string paymentId)
    {
        if (string.IsNullOrEmpty(paymentId))
        {
            return null;
        }
        PaymentHierarchyItem pPaymentHierarchyItem = null;
        if(hierarchyDict == null)
        {
            FillHierarchyDict();
        }
        if (hierarchyDict == null)
        {
            return null;
        }
        // TryGetValue leaves the out value null when the id is missing, which becomes the null
        // result.
        hierarchyDict.TryGetValue(paymentId, out pPaymentHierarchyItem);
        return pPaymentHierarchyItem;
    }

    public PopUpButtonConfigItem GetPopUpButtonItem(string popupButtonId)
    {
        if (string.IsNullOrEmpty(popupButtonId))
        {
            return null;
        }
        PopUpButtonConfigItem pPopUpButtonConfigItem = null;
        if(popUpButtonsDict == null)
        {
            FillPopupButtonsDict();
        }
        if (popUpButtonsDict == null)
        {
            return null;
        }
        popUpButtonsDict.TryGetValue(popupButtonId, out pPopUpButtonConfigItem);
        return pPopUpButtonConfigItem;
    }

    /// <summary>
    /// When several entries share a paymentId, the first in array order wins and the later ones are
    /// skipped. Each entry needs a non-null paymentId, because Dictionary does not accept null
    /// keys.
    /// </summary>
    void FillHierarchyDict()
    {
        if(hierarchy == null)
        {
            return;
        }
        hierarchyDict = new Dictionary<string, PaymentHierarchyItem>();
        for (int i = 0; i < hierarchy.Length; i++)
        {
            if (!hierarchyDict.ContainsKey(hierarchy[i].paymentId))
            {
                hierarchyDict.Add(hierarchy[i].paymentId, hierarchy[i]);
            }
        }
    }

    /// <summary>
    /// Same rules as FillHierarchyDict: the first entry per popupButtonId wins, and the ids must
    /// not be null.
    /// </summary>
    void FillPopupButtonsDict()
    {
        if (popUpButtonsConfig == null)
        {
            return;
        }
        popUpButtonsDict = new Dictionary<string, PopUpButtonConfigItem>();
        for (int i = 0; i < popUpButtonsConfig.Length; i++)
        {
            if (!popUpButtonsDict.ContainsKey(popUpButtonsConfig[i].popupButtonId))
            {
                popUpButtonsDict.Add(popUpButtonsConfig[i].popupButtonId, popUpButtonsConfig[i]);
            }
        }
    }
}
#region ABTEST
[System.Serializable]
public class ABTestConfigItem
{
    public string id;
    public LockConfigItem[] lockConfig;
}
#endregion

#region Payments Config
[System.Serializable]
public class PaymentConfigItem
{
    public string paymentId;
    public bool free;
}

#endregion

#region Version Configuration
[System.Serializable]
public class PaymentHierarchyItem
{
    public string paymentId;
    public string[] children;

    /// <summary>
    /// Copies the children array element by element, so editing the copy's array does not change
    /// the configured item. Null children stays null in the copy.
    /// </summary>
    public PaymentHierarchyItem Copy()
    {
        PaymentHierarchyItem pPaymentHierarchyItem = new PaymentHierarchyItem();
        pPaymentHierarchyItem.paymentId = paymentId;
        if (children != null)
        {
            pPaymentHierarchyItem.children = new string[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                pPaymentHierarchyItem.children[i] = children[i];
            }
        }
        return pPaymentHierarchyItem;
    }
}
#endregion

#region PopUp configuration
[System.Serializable]
public class PopUpConfigItem
{
    public string popupId;
    public string[] popupButtonIds;
}

[System.Serializable]
public class PopUpButtonConfigItem
{
    public string popupButtonId;
    public string payment;

    /// <summary>
    /// Both fields are strings, so copying them member by member already gives an independent item.
    /// </summary>
    public PopUpButtonConfigItem Copy()
    {
        PopUpButtonConfigItem pPopUpButtonConfigItem = new PopUpButtonConfigItem
            {
                popupButtonId = popupButtonId,
                payment = payment
            };

        return pPopUpButtonConfigItem;
    }
}
#endregion

#region Lock Configuration
[System.Serializable]
public class LockConfigItem
{
    public string sceneId;
    public LockTargetModeEnum lockTargetMode;
    public LockModeEnum lockMode;
    public LockTriggerModeEnum sceneTargetTriggerMode;
    public int lockTargetTriggerTime;
    public int freeSessions;
    public GenericParameterItem[] customParameters;
}

[System.Serializable]
public class GenericParameterItem
{
    public string parameterId;
    public string parameterValue;
}

#endregion
