/*
 * Serializable tool description: id, purchase flag and id, colour configuration and textures.
 */
using UnityEngine;
using System;

[Serializable]
public class ToolData
{
  public string id;
  public bool isPurchase;
  public string purchaseId;
  [SerializeField]
  public ColorizeColor colorConfig;
  public Texture2D texture;
  public Texture2D pattern;
}
