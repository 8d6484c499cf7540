using UnityEngine;

/// <summary>
/// Base of the game's config manager; the download flow lives in GameConfigManager itself.
/// </summary>
public class GameConfigManagerBase : MonoBehaviour
{
}
