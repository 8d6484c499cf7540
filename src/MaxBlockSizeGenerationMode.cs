/*
 * Max block size source: none, a block map or the source texture.
 */
using UnityEngine;

public enum  MaxBlockSizeGenerationMode
{
	NONE,
	BLOCK_MAP,
	SOURCE_TEXTURE
}
