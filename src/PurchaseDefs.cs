/*
 * Purchasable targets run from NONE at 0 through six scenes and two dressup parts to SUPER_ALL at
 * 10.
 */
using UnityEngine;

public enum PurchaseDefs
{
	NONE,
	SCENE_DRESSUP,
	SCENE_SEWING_MACHINE,
	SCENE_CROSS_STITCH,
	SCENE_AMIGURUMI,
	SCENE_KNITTING_NEEDLES,
	SCENE_ESCAPARATE,
	SCENE_CUSTOMERS,
	DRESSUP_GIRLS,
	DRESSUP_WARDROBES,
	SUPER_ALL
}
