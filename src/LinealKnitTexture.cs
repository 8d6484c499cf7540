/*
 * Knits the whole texture block by block in a fixed scan order: along a row in
 * horizontalDirection, then on to the next row in verticalDirection, skipping blocks with no
 * non-transparent pixel. Each KnitNextBlock call paints one block, moves currentBlock to the
 * following block and raises OnCurrentBlockChanged with it. (-1,-1) marks that no block is left,
 * after which end is set and further calls do nothing. With pongKnit, the row direction flips at
 * each row end and the same column starts the next row.
 */
using UnityEngine;

public class LinealKnitTexture : KnitTextureBase {
	
	public KnitVerticalDirection verticalDirection = KnitVerticalDirection.DOWN_TO_UP;
	public KnitHorizontalDirection horizontalDirection = KnitHorizontalDirection.LEFT_TO_RIGHT;
	/// <summary>
	/// The flip changes horizontalDirection itself, so after a run it can differ from the value set
	/// in the inspector.
	/// </summary>
	public bool pongKnit = false;
	
	/// <summary>
	/// The next block to try, not the last one painted; (-1,-1) means the scan is finished.
	/// </summary>
	private Block currentBlock;
	
	public void KnitNextBlock(){
		if(end){
			return;
		}
		// Finds the first block that has an opaque pixel, starting at currentBlock; if there is
		// none before the end corner, this gives (-1,-1).
		this.currentBlock = FindNextBlockToReplace (this.currentBlock);
		if (this.currentBlock.x != -1 && this.currentBlock.y != -1) {
			PaintBlock(this.currentBlock);
			paintMe = true;
			// Moving on after painting makes the next call start beyond this block, and the event
			// receives that following block.
			this.currentBlock = GetNextBlock(this.currentBlock); 
			//If the result is (-1, -1) then it is end block, if not go to the next block to make it the current
		} else {
			end = true;
		}
		// Fire current block changed
		if (OnCurrentBlockChanged != null) {
			OnCurrentBlockChanged(currentBlock);
		}
	}
	
	public override void Initialize(Texture2D sourceTexture, bool colorizeBlock) {
		// Forced to false so that the area always covers the whole texture, whatever the inspector
		// says.
		this.calculateFilledPixelsArea = false;
		base.Initialize(sourceTexture, colorizeBlock);
		this.currentBlock = InitializeCurrentBlock();
	}
	

	public float GetYFactorToMove(){
		float yFactor = 1f;
		if(verticalDirection == KnitVerticalDirection.DOWN_TO_UP){
			// Negative for DOWN_TO_UP, so the step moves down while the rows go up.
			yFactor = -1f;
		}

		// World height of one block row. Example: bounds 2 units high, texture 64 pixels high,
		// blocks 4 pixels high: 2/64*4 = 0.125.
		return (transform.renderer.bounds.max.y - transform.renderer.bounds.min.y) / sourceTexture.height * blockPixelSizeY * yFactor;
	}
	
	#region Methods and functions for knit
	/// <summary>
	/// Start corner for the current directions; combinations not listed keep the default field
	/// values of Block.
	/// </summary>
	private Block InitializeCurrentBlock(){
		Block block = new Block();
		if (horizontalDirection == KnitHorizontalDirection.LEFT_TO_RIGHT) {
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				block.x = 0;
				block.y = 0;
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				block.x = 0;
				block.y = this.maxBlock.y;
			}
		} else if (horizontalDirection == KnitHorizontalDirection.RIGHT_TO_LEFT) {
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				block.x = this.maxBlock.x;
				block.y = 0;
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				block.x = this.maxBlock.x;
				block.y = this.maxBlock.y;
			}
		}
		return block;
	}
	
	/// <summary>
	/// Tests each candidate: it stops at the first block to paint, or at the end corner, or at
	/// (-1,-1), which IsEndBlock also treats as the end. In the last two cases it returns (-1,-1).
	/// </summary>
	private Block FindNextBlockToReplace(Block block) {
		Block blockToKnit = new Block(-1, -1);
		bool nextBlockFound = false;
		Block posibleBlockToKnit = block;
		bool endBlock = false;
		
		// Basic cases
		if (block.x == -1 && block.y == -1) {
			return block;
		}
		while (!nextBlockFound && !endBlock) {
			nextBlockFound = IsBlockToReplace(posibleBlockToKnit);
			if (nextBlockFound) {
				blockToKnit = posibleBlockToKnit;
			} else {
				if (IsEndBlock(posibleBlockToKnit)) {
					endBlock = true;
				} else {
					posibleBlockToKnit = GetNextBlock(posibleBlockToKnit);
				}
			}
		}
		return blockToKnit;
	}
	
	/// <summary>
	/// Stops at the first pixel with alpha other than 0; these bounds match GetBlockPixelLimits.
	/// </summary>
	private bool IsBlockToReplace(Block block) {
		if (block.x == -1 && block.y == -1) {
			return false;
		}
		int minPixelX;
		int minPixelY;
		minPixelX = this.firstPixelX + block.x * blockPixelSizeX;
		minPixelY = this.firstPixelY + block.y * blockPixelSizeY;
		int maxPixelX = Mathf.Min (minPixelX + blockPixelSizeX, sourceTexture.width);
		int maxPixelY = Mathf.Min (minPixelY + blockPixelSizeY, sourceTexture.height);
		
		int newMinPixelY = minPixelY;
		int newMaxPixelY = maxPixelY;
		int newMinPixelX = minPixelX;
		int newMaxPixelX = maxPixelX;
		
		
		bool isBlockToKnit = false;
		for (int y = newMinPixelY; y < newMaxPixelY && !isBlockToKnit; y++) {
			for (int x = newMinPixelX; x < newMaxPixelX && !isBlockToKnit; x++) {
				if (sourceTexture.GetPixel(x, y).a != 0) {
					isBlockToKnit = true;
				}
			}
		}
		return isBlockToKnit;
	}
	
	/// <summary>
	/// The end corner is the last block in scan order: for LEFT_TO_RIGHT with DOWN_TO_UP it is the
	/// top-right one.
	/// </summary>
	private bool IsEndBlock(Block block) {
		if (block.x == -1 && block.y == -1) {
			return true;
		}
		
		if (horizontalDirection == KnitHorizontalDirection.LEFT_TO_RIGHT) {
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				if (block.x >= this.maxBlock.x && block.y >= this.maxBlock.y) {
					return true;
				}
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				if (block.x >= this.maxBlock.x && block.y <= 0) {
					return true;
				}
			}
		} else if (horizontalDirection == KnitHorizontalDirection.RIGHT_TO_LEFT) {
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				if (block.x <= 0 && block.y >= this.maxBlock.y) {
					return true;
				}
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				if (block.x <= 0 && block.y <= 0) {
					return true;
				}
			}		
		}
		
		return false;
	}
	
	/// <summary>
	/// Steps one block along the row; at the row end it goes to the next row, starting at the
	/// opposite edge or, with pongKnit, at the same column with horizontalDirection flipped. After
	/// the last row it returns (-1,-1). Example: LEFT_TO_RIGHT, DOWN_TO_UP and maxBlock (3,3) turn
	/// (3,1) into (0,2), or into (3,2) going RIGHT_TO_LEFT with pongKnit.
	/// </summary>
	private Block GetNextBlock(Block block) {
		Block resultBlock = new Block(-1, -1);
		if (horizontalDirection == KnitHorizontalDirection.LEFT_TO_RIGHT) {
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				if (block.x >= this.maxBlock.x) {
					if (block.y < this.maxBlock.y) {
						if (!pongKnit) {
							resultBlock.x = 0;
						} else {
							resultBlock.x = block.x;
							horizontalDirection = KnitHorizontalDirection.RIGHT_TO_LEFT;
						}
						resultBlock.y = block.y + 1;
					}
				} else {
					resultBlock.x = block.x + 1;
					resultBlock.y = block.y;
				}
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				if (block.x >= this.maxBlock.x) {
					if (block.y > 0) {
						if (!pongKnit) {
							resultBlock.x = 0;
						} else {
							resultBlock.x = block.x;
							horizontalDirection = KnitHorizontalDirection.RIGHT_TO_LEFT;
						}
						resultBlock.y = block.y - 1;
					}
				} else {
					resultBlock.x = block.x + 1;
					resultBlock.y = block.y;
				}
			}
			
			
		} else if (horizontalDirection == KnitHorizontalDirection.RIGHT_TO_LEFT) {
			
			if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
				if (block.x <= 0) {
					if (block.y < this.maxBlock.y) {
						if (!pongKnit) {
							resultBlock.x = this.maxBlock.x;
						} else {
							resultBlock.x = block.x;
							horizontalDirection = KnitHorizontalDirection.LEFT_TO_RIGHT;
						}
						resultBlock.y = block.y + 1;
					}
				} else {
					resultBlock.x = block.x - 1;
					resultBlock.y = block.y;
				}
			} else if (verticalDirection == KnitVerticalDirection.UP_TO_DOWN) {
				if (block.x <= 0) {
					if (block.y > 0) {
						if (!pongKnit) {
							resultBlock.x = this.maxBlock.x;
						} else {
							resultBlock.x = block.x;
							horizontalDirection = KnitHorizontalDirection.LEFT_TO_RIGHT;
						}
						resultBlock.y = block.y - 1;
					}
				} else {
					resultBlock.x = block.x - 1;
					resultBlock.y = block.y;
				}
			}
		}
		return resultBlock;
	}
	
	#endregion
	
	
	public Vector3 GetCurrentBlockWorldPosition(){
		// currentBlock is the next block to try, so this is where the coming step starts.
		return GetBlockWorldPosition(this.currentBlock);
	}
	
	public Vector3 GetFirstPixelToPaintWorldPosition(){
		// DOWN_TO_UP uses the lower area corner; any other direction uses the upper corner at the
		// max pixel values.
		if (verticalDirection == KnitVerticalDirection.DOWN_TO_UP) {
			return GetPixelWorldPosition(firstPixelX, firstPixelY);
		}else{
			return GetPixelWorldPosition(maxPixelX, maxPixelY);
		}
	}
	
	
	public delegate void CurrentBlockChangedAction(Block newCurrentBlock);
	/// <summary>
	/// Raised after every KnitNextBlock that is not ignored, with the next block or with (-1,-1).
	/// </summary>
	public event CurrentBlockChangedAction OnCurrentBlockChanged;

}
