/*
 * Moves its own transform and a list of other objects by one block row in world units each time
 * the knit reaches a new row. Initialize records the objects' positions the first time, puts them
 * back there on every call and places this object relative to initialKnitPosition. After that
 * OnBlockChanged tracks the row number and applies one step for each row change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VMoveLinealKnitController : LinealKnitController {

	public List<GameObject> affectedObjectToMove;
	public Transform initialKnitPosition;

	/// <summary>
	/// Filled only on the first Initialize, so every later Initialize restores the positions from
	/// that first time.
	/// </summary>
	private List<Vector3> affectedObjectOriginalPositions = null;
	private Transform transformToMove;
	/// <summary>
	/// -1 means no row seen since the last Initialize.
	/// </summary>
	private int currentBlockY;
	private int currentMaxPixelY;
	private float yFactorToMove;


	protected override void Awake() {
		base.Awake();
		transformToMove = transform;
		currentMaxPixelY = -1;
	}

	public override void Initialize(Texture2D texture, Material material, float scaleFactorX, float scaleFactorY){
		base.Initialize (texture, material, scaleFactorX, scaleFactorY);
		currentBlockY = -1;
		currentMaxPixelY = -1;
		// The step has to be known before positioning, since
		// GeneratePositionDependsOnFirstPixelToPaint adds it.
		yFactorToMove = linealKnit.GetYFactorToMove();
		ObtainAffectedObjectsOriginalPositions();
		ResetAffectedObjectsPositions();
		GeneratePositionDependsOnFirstPixelToPaint();
	}

	private void GeneratePositionDependsOnFirstPixelToPaint(){
		if(initialKnitPosition != null){
			Vector3 firstPixelToPaint = linealKnit.GetFirstPixelToPaintWorldPosition();
			int modFactor = 1; 
			if(linealKnit.verticalDirection != KnitVerticalDirection.DOWN_TO_UP){
				modFactor = -1;
			}
			// Example: initial position y 0, a distance of 1.5 to the first pixel and DOWN_TO_UP
			// give 1.5, then 1.5 + (-0.125) = 1.375 after one step.
			float yPos = initialKnitPosition.position.y + modFactor * Mathf.Abs(transform.position.y - firstPixelToPaint.y);
			transformToMove.position = new Vector3(transformToMove.position.x, yPos + yFactorToMove, transformToMove.position.z);
		}
	}

	protected override void OnBlockChanged(Block newBlock){
		base.OnBlockChanged(newBlock);

		// Only a change of row moves anything. The first row seen only records its limit and row.
		if(currentBlockY != newBlock.y && newBlock.y != -1){
			int minPixelX; 
			int minPixelY; 
			int maxPixelX; 
			int maxPixelY;
			this.linealKnit.GetBlockPixelLimits(newBlock, out minPixelX, out minPixelY, out maxPixelX, out maxPixelY);
			if(currentMaxPixelY == -1){
				currentMaxPixelY = maxPixelY;
				currentBlockY = newBlock.y;
			} else {
				// Moves one step per detected row change, however far y jumped, for instance over
				// rows skipped for being transparent.
				transformToMove.position = new Vector3(transformToMove.position.x, transformToMove.position.y + yFactorToMove, transformToMove.position.z);
				currentMaxPixelY = maxPixelY;
				currentBlockY = newBlock.y;
				MoveAffectedObjects();
			}
		}
	}

	private void MoveAffectedObjects(){
		if(affectedObjectToMove != null && affectedObjectToMove.Count > 0){
			for (int i = 0; i < affectedObjectToMove.Count; i++) {
				// This local variable hides the field of the same name, so only the listed object
				// moves here.
				Transform transformToMove = affectedObjectToMove[i].transform;
				transformToMove.position = new Vector3(transformToMove.position.x, transformToMove.position.y + yFactorToMove, transformToMove.position.z);
			}
		}
	}

	private void ObtainAffectedObjectsOriginalPositions(){
		if(affectedObjectOriginalPositions == null) {
			affectedObjectOriginalPositions = new List<Vector3>();
			if(affectedObjectToMove != null && affectedObjectToMove.Count > 0){
				affectedObjectOriginalPositions.Clear();
				for (int i = 0; i < affectedObjectToMove.Count; i++) {
					affectedObjectOriginalPositions.Add(affectedObjectToMove[i].transform.position);
				}
			}
		}
	}

		private void ResetAffectedObjectsPositions(){
		// Requires as many recorded positions as objects, so an object added after the first
		// Initialize turns off the restore.
		if(affectedObjectToMove != null && affectedObjectToMove.Count > 0 && affectedObjectOriginalPositions.Count == affectedObjectToMove.Count){
			for (int i = 0; i < affectedObjectToMove.Count; i++) {
				affectedObjectToMove[i].transform.position = affectedObjectOriginalPositions[i];
			}
		}
	}

	/// <summary>
	/// Clears the list of objects that move along with the knit.
	/// </summary>
	public void Clean(){
		if (affectedObjectToMove != null) {
			affectedObjectToMove.Clear();
		}
	}
}
