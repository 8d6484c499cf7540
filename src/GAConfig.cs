/*
 * Asset of string settings for analytics events, grouped into event names, parameter names and
 * parameter values. Every field defaults to an empty string and is meant to be filled in the
 * Inspector, so a field left blank stays empty.
 */
using System;
using UnityEngine;

[Serializable]
public class GAConfig : ScriptableObject {
	
	public string		id						= string.Empty; 
	//Events
	public string 		eventNameStartApp		= string.Empty;
	public string 		eventNameIAP			= string.Empty;
	public string 		eventNameOptions		= string.Empty;
	public string 		eventNameStartGame		= string.Empty;
	public string 		eventNameStartPattern	= string.Empty;
	public string 		eventNameEndPattern		= string.Empty;
	public string 		eventNameObjective		= string.Empty;
	public string 		eventNameEndGame		= string.Empty;
	public string 		eventNamePauseEnter		= string.Empty;
	public string 		eventNamePauseExit		= string.Empty;
	public string 		eventNameGoBackground	= string.Empty;
	public string 		eventNameExitGame		= string.Empty;
	public string 		eventNameNavigation		= string.Empty;
	public string 		eventNameCashRegister	= string.Empty;
	public string 		eventNameUse			= string.Empty;
	public string 		eventNameABTest			= string.Empty;
	public string		eventNameShowInterstitial	= string.Empty;
	public string		eventNameHomeCollectionAppCheck		= string.Empty;
	
	//Parameters
	public string 		eventParamNameZone		= string.Empty;
	public string 		eventParamNamePattern	= string.Empty;
	public string 		eventParamNameObject	= string.Empty;
	public string 		eventParamNameTime		= string.Empty;
	public string 		eventParamNameObjectives= string.Empty;
	public string 		eventParamNameCompleted	= string.Empty;
	public string 		eventParamHomeCollectionBTN	= string.Empty;
	public string 		eventParamHomeCollectionCrossPopUp	= string.Empty;
	public string 		eventParamNameSound		= string.Empty;
	
	//Values
	public string 		eventValueAbandon		= string.Empty;
	public string 		eventValueComplete		= string.Empty;
	public string 		eventValueOn			= string.Empty;
	public string 		eventValueOff			= string.Empty;
	public string 		eventValueOK			= string.Empty;
	public string 		eventValueBad			= string.Empty;
	public string 		eventValueCancel		= string.Empty;
	public string 		eventValueError			= string.Empty;
	public string 		eventValueScreenShop	= string.Empty;
	public string 		eventValueScreenRate	= string.Empty;
	public string 		eventValueScreenChecklist	= string.Empty;
	
}
