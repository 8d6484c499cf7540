using UnityEngine;

/// <summary>
/// Cross-stitch knitting: the block under a point of the knit is copied from the pattern when
/// asked, in any order. Blocks with no visible pixel are never knitted; the knit ends once every
/// other block is.
/// </summary>
public class BlockKnitController : KnitControllerBase {

	private bool[,] knitted;
	private int blocksToKnit;

	public void Initialize(Texture2D pattern, Material fabric) {
		Initialize(pattern, fabric, 1f, 1f);
	}

	public override void Initialize(Texture2D texture, Material material, float scaleFactorX, float scaleFactorY) {
		base.Initialize(texture, material, scaleFactorX, scaleFactorY);
		int blocksX = Mathf.CeilToInt((float)texture.width / knit.blockPixelSizeX);
		int blocksY = Mathf.CeilToInt((float)texture.height / knit.blockPixelSizeY);
		knitted = new bool[blocksX, blocksY];
		blocksToKnit = 0;
		for (int y = 0; y < blocksY; y++) {
			for (int x = 0; x < blocksX; x++) {
				if (HasVisiblePixel(new Block(x, y))) {
					blocksToKnit++;
				} else {
					knitted[x, y] = true;
				}
			}
		}
		knit.end = blocksToKnit == 0;
	}

	/// <summary>
	/// x01 and y01 run from 0 to 1 across the knit, from its bottom-left corner. Returns true only
	/// when a block not knitted before was knitted now; a point outside the knit knits nothing.
	/// </summary>
	public bool KnitBlockRatio(float x01, float y01) {
		if (knitted == null || x01 < 0f || x01 > 1f || y01 < 0f || y01 > 1f) {
			return false;
		}
		int blocksX = knitted.GetLength(0);
		int blocksY = knitted.GetLength(1);
		// The far edge (1) belongs to the last block.
		Block block = new Block(Mathf.Min((int)(x01 * blocksX), blocksX - 1), Mathf.Min((int)(y01 * blocksY), blocksY - 1));
		if (knitted[block.x, block.y]) {
			return false;
		}
		knitted[block.x, block.y] = true;
		PaintBlock(block);
		blocksToKnit--;
		if (blocksToKnit == 0) {
			knit.end = true;
		}
		return true;
	}

	private void PaintBlock(Block block) {
		int minPixelX, minPixelY, maxPixelX, maxPixelY;
		knit.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		int sizeX = maxPixelX - minPixelX;
		int sizeY = maxPixelY - minPixelY;
		Color[] pixels = knit.sourceTexture.GetPixels(minPixelX, minPixelY, sizeX, sizeY);
		if (fabricColorValues != null) {
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = (Color)ColorUtils.ApplyColor((Color32)pixels[i], fabricColorValues.backColor, fabricColorValues.hslColor, fabricColorValues.contrast);
			}
		}
		knit.destinationTexture.SetPixels(minPixelX, minPixelY, sizeX, sizeY, pixels);
		knit.destinationTexture.Apply();
	}

	private bool HasVisiblePixel(Block block) {
		int minPixelX, minPixelY, maxPixelX, maxPixelY;
		knit.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		Color[] pixels = knit.sourceTexture.GetPixels(minPixelX, minPixelY, maxPixelX - minPixelX, maxPixelY - minPixelY);
		for (int i = 0; i < pixels.Length; i++) {
			if (pixels[i].a != 0) {
				return true;
			}
		}
		return false;
	}
}
