/*
 * Scene names compared by plain string equality with Application.loadedLevelName to choose menus,
 * audio listeners, promo visibility and back-button behaviour. Each value must match its scene's
 * name in the build exactly.
 */
using UnityEngine;

public static class ScenesDefinitions {

	public static readonly string SCENE_TITLE = "AppTitlePage";
	public static readonly string MENU_HOME = "Home";
	public static readonly string SCENE_ESCAPARATE = "Escaparate";
	public static readonly string SCENE_SEWING_MACHINE = "SewingMachine";
	public static readonly string SCENE_DRESSUP = "DressUp";
	public static readonly string SCENE_CROSS_STITCH = "CrossStitch";
	public static readonly string SCENE_AMIGURUMI = "Amigurumi";
	public static readonly string SCENE_KNITTING_NEEDLES = "KnittingNeedles";
	public static readonly string SCENE_CUSTOMERS = "Customers";


    public static readonly string SCENE_CUSTOMERSESCAPARATE = "CUSTOMERSESCAPARATE";
    public static readonly string SCENE_SPLASH = "Splash";
    public static readonly string SCENE_TESTINAPPS = "TestInApps";
    public static readonly string SCENE_HOMECOLLECTION = "HomeCollection";
    public static readonly string SCENE_TOOLS_LAUNCHER = "ToolsLauncher";
}
