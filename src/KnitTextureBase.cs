/*
 * Copies pixels from a source texture into a destination texture one rectangular block at a time,
 * for subclasses that decide the order of the blocks. Initialize copies the given texture into a
 * private ARGB32 source, shrinks the block size to fit, fills the destination with the background
 * colour, finds the area to knit (the whole texture or the box of non-transparent pixels) and from
 * it the highest block index. The paint methods copy a block, either as it is or recoloured
 * through ColorValues, and set nothing else; subclasses set paintMe so that Update applies the
 * destination again at most once per 0.3 s cooldown.
 */
using System.Collections;
using UnityEngine;


public abstract class KnitTextureBase : MonoBehaviour {
	
	/// <summary>
	/// After the first Initialize this is a private copy, allocated at the first texture's size and
	/// then only overwritten.
	/// </summary>
	public Texture2D sourceTexture;
	/// <summary>
	/// When false, a fully transparent background is raised to alpha 1 of 255, so the unknitted
	/// area is not exactly transparent.
	/// </summary>
	public bool allowAlphaZero = false;
	/// <summary>
	/// Subclasses set this before calling the base Initialize, because CalculateMinMaxPixel reads
	/// it there.
	/// </summary>
	protected bool calculateFilledPixelsArea = false;
	
	/// <summary>
	/// Reset to false by Initialize; subclasses set it once no block is left to paint.
	/// </summary>
	public bool end = false;
	
	public Texture2D destinationTexture;
	/// <summary>
	/// Highest block index on each axis, from the area size divided by the block size and rounded
	/// up.
	/// </summary>
	protected Block maxBlock;
	
	public int blockPixelSizeX = 4;
	public int blockPixelSizeY = 4; 
	
	public Color32 backgroundColor = Color.clear;
	
	
	/// <summary>
	/// Start at these sentinels so the first non-transparent pixel found by the scan replaces them;
	/// a texture with no such pixel leaves them unchanged.
	/// </summary>
	protected int firstPixelX = int.MaxValue;
	protected int firstPixelY = int.MaxValue;
	protected int maxPixelX = -1;
	protected int maxPixelY = -1;
	
	[HideInInspector]
	public bool colorizeBlock = false;
	/// <summary>
	/// While this is null, painting copies pixels unchanged even if colorizeBlock is set.
	/// </summary>
	private ColorValues blockColorValues;
	
	/// <summary>
	/// paintMe asks Update to apply the destination; cooldown is true during the 0.3 s after each
	/// such apply.
	/// </summary>
	protected bool paintMe = false;
	protected bool cooldown = false;
	
	
	
	public virtual void Initialize(Texture2D sourceTexture, bool colorizeBlock) {
		CreateSourceTexture (sourceTexture);
		this.colorizeBlock = colorizeBlock;
		this.firstPixelX = int.MaxValue;
		this.firstPixelY = int.MaxValue;
		this.maxPixelX = -1;
		this.maxPixelY = -1;
		// Color32 alpha is a byte, so 1 means almost fully transparent.
		if (!allowAlphaZero && backgroundColor.a == 0) {
			backgroundColor.a = 1;
		}
		// The source must be copied first, since the clamp, the destination size and the area scan
		// all read sourceTexture.
		ClampBlockSize ();
		CreateDestinationTexture ();
		CalculateMinMaxPixel ();
		this.maxBlock = new Block ();
		// Example: in the whole-texture case with a width of 64 and blocks of 4, CeilToInt(64/4) =
		// 16; a width of 66 gives CeilToInt(16.5) = 17.
		this.maxBlock.x = Mathf.CeilToInt (((float)maxPixelX - (float)firstPixelX) / blockPixelSizeX);
		this.maxBlock.y = Mathf.CeilToInt (((float)maxPixelY - (float)firstPixelY) / blockPixelSizeY);
		this.end = false;
	}
	
	public virtual void SetSourceTexture(Texture2D newTexture){
		CreateSourceTexture(newTexture);
	}
	
	private void CreateSourceTexture(Texture2D texture){
		// The texture is created only once; a later texture of another size is still written into
		// this existing one.
		if (this.sourceTexture == null) {
			this.sourceTexture = new Texture2D (texture.width, texture.height, TextureFormat.ARGB32, false);
		}
		Color32[] source = texture.GetPixels32 ();
		this.sourceTexture.SetPixels32 (source);
		this.sourceTexture.Apply (false);
	}
	
	public virtual void SetBlockColorValues(ColorValues blockColorValues){
		this.blockColorValues = blockColorValues;
	}
	
	/// <summary>
	/// The upper limits are exclusive and clamped to the texture, so an edge block can be smaller.
	/// Example: firstPixelX 0, size 4, block.x 15 and width 62 give minPixelX 60 and maxPixelX
	/// min(64, 62) = 62, a block 2 pixels wide.
	/// </summary>
	public void GetBlockPixelLimits(Block block, out int minPixelX, out int minPixelY, out int maxPixelX, out int maxPixelY) {
		minPixelX = this.firstPixelX + block.x * blockPixelSizeX;
		minPixelY = this.firstPixelY + block.y * blockPixelSizeY;
		maxPixelX = Mathf.Min (minPixelX + blockPixelSizeX, sourceTexture.width);
		maxPixelY = Mathf.Min (minPixelY + blockPixelSizeY, sourceTexture.height);
	}
	
	
	protected IEnumerator doCooldown() {
		cooldown = true;
		yield return new WaitForSeconds (0.3f);
		cooldown = false;
	}

	/// <summary>
	/// Paint requests arriving during the cooldown stay pending in paintMe and are served by the
	/// first Update after it ends.
	/// </summary>
	protected void Update () {
		if (!cooldown && paintMe) {
			this.destinationTexture.Apply (false, false);
			paintMe = false;
			StartCoroutine("doCooldown");
		}
	}
	
	/// <summary>
	/// Recolouring happens only when colorizeBlock is set and block colour values have been
	/// supplied.
	/// </summary>
	protected void PaintBlock(Block block){
		if (colorizeBlock && blockColorValues != null) {
			PaintColorizedSourceBlock(block, blockColorValues);
		}else{
			PaintSourceBlock(block);
		}
	}
	
	/// <summary>
	/// filledBlock reports whether the block's sampled pixel passed the threshold and the block was
	/// painted.
	/// </summary>
	protected void PaintBlock(Block block, float alphaThreshold, out bool filledBlock) {
		if (colorizeBlock && blockColorValues != null) {
			PaintColorizedSourceBlock(block, alphaThreshold, blockColorValues, out filledBlock);
		}else{
			PaintSourceBlock(block, alphaThreshold, out filledBlock);
		}
	}
	
	private void PaintSourceBlock(Block block){
		int minPixelX; 
		int minPixelY; 
		int maxPixelX; 
		int maxPixelY;
		this.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		int pixelSizeX = maxPixelX - minPixelX;
		int pixelSizeY = maxPixelY - minPixelY;
		// Both arrays come from the same rectangle, so index i refers to the same pixel in each.
		Color[] sourcePixels = sourceTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color[] destinationPixels = destinationTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		for (int i = 0; i < sourcePixels.Length; i++) {
			destinationPixels[i] = sourcePixels[i];
		}
		destinationTexture.SetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY, destinationPixels);
		// The destination is applied here after every block, apart from the throttled apply in
		// Update.
		destinationTexture.Apply ();
	}
	
	private void PaintColorizedSourceBlock(Block block, ColorValues colorConf){
		int minPixelX; 
		int minPixelY; 
		int maxPixelX; 
		int maxPixelY;
		this.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		int pixelSizeX = maxPixelX - minPixelX;
		int pixelSizeY = maxPixelY - minPixelY;
		Color[] sourcePixels = sourceTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color[] destinationPixels = destinationTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color hslConf = colorConf.hslColor;
		
		for (int i = 0; i < sourcePixels.Length; i++) {
			// Every pixel goes through ColorUtils.ApplyColor with the back colour, the HSL colour
			// and the contrast from the colour values.
			destinationPixels[i] = (Color)ColorUtils.ApplyColor((Color32)sourcePixels[i], colorConf.backColor, hslConf, colorConf.contrast);
		}
		destinationTexture.SetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY, destinationPixels);
		destinationTexture.Apply ();
	}
	
	private void PaintSourceBlock(Block block, float alphaThreshold, out bool filledBlock){
		int minPixelX; 
		int minPixelY; 
		int maxPixelX; 
		int maxPixelY;
		this.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		filledBlock = false;
		int pixelSizeX = maxPixelX - minPixelX;
		int pixelSizeY = maxPixelY - minPixelY;
		Color[] sourcePixels = sourceTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color[] destinationPixels = destinationTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		if (sourcePixels != null && sourcePixels.Length > 0) {
			// Picks one pixel near the middle of the block. Example: a 4x4 block has 16 pixels, so
			// 16/2 - 4/2 = 6, which is row 1, column 2; a 2x4 edge block gives 8/2 - 2/2 = 3,
			// which is row 1, column 1.
			int midPixelIndex = (sourcePixels.Length / 2) -(pixelSizeX/2) ;
			// The single sampled pixel decides for the whole block; only alpha strictly above the
			// threshold copies it. Otherwise the destination rectangle is written back unchanged.
			if (sourcePixels[midPixelIndex].a > alphaThreshold) {
				filledBlock = true;
				for (int i = 0; i < sourcePixels.Length; i++) {
					destinationPixels[i] = sourcePixels[i];
				}
			}
		}
		destinationTexture.SetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY, destinationPixels);
		destinationTexture.Apply(); 
	}
	
	private void PaintColorizedSourceBlock(Block block, float alphaThreshold, ColorValues colorConf, out bool filledBlock){
		int minPixelX; 
		int minPixelY; 
		int maxPixelX; 
		int maxPixelY;
		this.GetBlockPixelLimits(block, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
		filledBlock = false;
		int pixelSizeX = maxPixelX - minPixelX;
		int pixelSizeY = maxPixelY - minPixelY;
		Color[] sourcePixels = sourceTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color[] destinationPixels = destinationTexture.GetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY);
		Color hslColorConf = colorConf.hslColor;
		if (sourcePixels != null && sourcePixels.Length > 0) {
			// Same single-pixel test as the plain variant, followed by the same recolouring as the
			// unthresholded colorized paint.
			int midPixelIndex = (sourcePixels.Length / 2) -(pixelSizeX/2) ;;
			if (sourcePixels[midPixelIndex].a > alphaThreshold) {
				filledBlock = true;
				for (int i = 0; i < sourcePixels.Length; i++) {
					destinationPixels[i] = (Color)ColorUtils.ApplyColor((Color32)sourcePixels[i], colorConf.backColor, hslColorConf, colorConf.contrast);
				}
			}
		}
		destinationTexture.SetPixels(minPixelX, minPixelY, pixelSizeX, pixelSizeY, destinationPixels);
		destinationTexture.Apply(); 
	}
	
	
	
	private void ClampBlockSize() {
		// Keeps a block no larger than the texture, for example 4 becomes 3 on a texture 3 pixels
		// wide.
		this.blockPixelSizeX = Mathf.Min (this.blockPixelSizeX, sourceTexture.width);
		this.blockPixelSizeY = Mathf.Min (this.blockPixelSizeY, sourceTexture.height);
	}
	
	private void CalculateMinMaxPixel() {
		// The scan reads every pixel with GetPixel and keeps inclusive bounds of those with alpha
		// other than 0. The other branch sets the max values to the width and height themselves,
		// one past the last pixel index.
		if (calculateFilledPixelsArea) {
			for (int y = 0; y < sourceTexture.height; y++) {
				for (int x = 0; x < sourceTexture.width; x++) {
					if (sourceTexture.GetPixel(x, y).a != 0) {
						if (y < firstPixelY) {
							firstPixelY = y;
						}
						if (x < firstPixelX) {
							firstPixelX = x;
						}
						if (y > maxPixelY) {
							maxPixelY = y;
						}
						if (x > maxPixelX) {
							maxPixelX = x;
						}
					}
				}
			}
		} else {
			firstPixelX = 0;
			firstPixelY = 0;
			maxPixelX = sourceTexture.width;
			maxPixelY = sourceTexture.height;
		}
	}
	
	private void CreateDestinationTexture(){
		// Created once, at the source size; every Initialize refills it with the background
		// colour, including when it was set from outside.
		if (this.destinationTexture == null) {
			this.destinationTexture = new Texture2D (sourceTexture.width, sourceTexture.height, TextureFormat.ARGB32, false);
			this.destinationTexture.wrapMode = TextureWrapMode.Clamp;
		}
		Color32[] destination = destinationTexture.GetPixels32();
		for (int i = 0; i < destination.Length; ++i) {
			destination[i] = backgroundColor;
		}
		destinationTexture.SetPixels32 (destination);
		destinationTexture.Apply(false);
	}
	
	protected void OnDestroy(){
		if (destinationTexture != null) {
			// Both textures are destroyed with the component, whether it created them or they were
			// assigned to it.
			Destroy(this.destinationTexture);
		}
		if (sourceTexture != null) {
			Destroy(sourceTexture);
		}
	}
	
	public Vector3 GetBlockWorldPosition(Block block){
		Vector3 blockWorldPosition = Vector3.zero;
		// A zero maxBlock on either axis returns Vector3.zero, which also avoids dividing by zero.
		if (maxBlock.x > 0 && maxBlock.y > 0) {
			// The block index becomes a fraction of the sprite bounds: block.x 9 with maxBlock.x
			// 16 gives (9-1)/16 = 0.5, the middle of the bounds. It needs a SpriteRenderer on the
			// same object.
			float x_center_pos = (block.x - 1.0f) / maxBlock.x;
			float y_center_pos = (block.y - 1.0f) / maxBlock.y;
			SpriteRenderer goRenderer = this.GetComponent<SpriteRenderer>();
			float worldXPosition = goRenderer.bounds.size.x * x_center_pos + goRenderer.bounds.min.x;
			float worldYPosition = goRenderer.bounds.size.y * y_center_pos + goRenderer.bounds.min.y;

			blockWorldPosition = new Vector3 (worldXPosition, worldYPosition, this.transform.position.z);
		}
		return blockWorldPosition;
	}
	
	public Vector3 GetPixelWorldPosition(int pixelX, int pixelY){
		Vector3 pixelWorldPosition = Vector3.zero;
		
		// Same mapping over the texture size: pixel 33 on a width of 64 gives (33-1)/64 = 0.5.
		float x_center_pos = (pixelX - 1.0f) / sourceTexture.width;
		float y_center_pos = (pixelY - 1.0f) / sourceTexture.height;
		SpriteRenderer goRenderer = this.GetComponent<SpriteRenderer>();
		float worldXPosition = goRenderer.bounds.size.x * x_center_pos + goRenderer.bounds.min.x;
		float worldYPosition = goRenderer.bounds.size.y * y_center_pos + goRenderer.bounds.min.y;
		
		pixelWorldPosition = new Vector3 (worldXPosition, worldYPosition, this.transform.position.z);
		return pixelWorldPosition;
	}

}
