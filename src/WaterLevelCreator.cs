/*
 * Fills a water level's landscape with barriers only, through the CreateLandscape override. Slots
 * every 7.5 units from z = 10 up to below maxZ each get one of nine types, drawn at random without
 * repeating the previous slot's type.
 */
using UnityEngine;
using System;
using Assets.Scripts;
using Assets.Scripts.World;
using Assets.Scripts.Common.Environment;

public class WaterLevelCreator : BaseWorldCreator {

	protected override void CreateLandscape() {
		CreateBorders();
	}	
	
	private void CreateBorders() {
		int r0 = 0;
		for(float i = 10; i < maxZ; i+= 7.5f) {
			// Rolls 1 to 8, and a repeat is bumped by one, so type 9 appears only when 8 follows
			// 8.
			int rn = UnityEngine.Random.Range (1, 9);
			if(r0 != 0 && rn == r0)
				rn++;

			r0 = rn;

			if(rn == 1) {
				CreateSmallFullBarrier( i);
			}
			else if(rn == 2) {
				CreateRightHeightBarrier( i);
			}
			else if(rn == 3) {
				CreateLeftHeightBarrier( i);
			}			
			else if(rn == 4) {
				CreateHightLeftBarrier(i);
			}
			else if(rn == 5) {
				CreateHightRightBarrier( i);
			}
			else if(rn == 6) {
				CreateHightCenterBarrier( i);
			}
			else if(rn == 7) {
				CreateWoodMoveBarrier( i);
			}
			else if(rn == 8) {
				CreateRotateWoodBarrier( i);
			}
			else if(rn == 9) {
				CreateWoodArcBarrier( i);
			}
			else {

			}
		}
	}
	
	private void CreateRightHeightBarrier( float z) {
		Vector3 position = new Vector3(0.5f, 0, z);
		// Places BarriersPrefabs[1] with the rotation of BarriersPrefabs[0], so changing prefab
		// 0's rotation also turns both side height barriers. The two differ only in x, +0.5 or
		// -0.5.
		Instantiate(BarriersPrefabs[1], position, BarriersPrefabs[0].transform.rotation);
		
	}
	private void CreateLeftHeightBarrier(float z) {
		Vector3 position = new Vector3(-0.5f, 0, z);
		Instantiate(BarriersPrefabs[1], position, BarriersPrefabs[0].transform.rotation);
	}
	
	private void CreateSmallFullBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[0], position, Quaternion.identity);
	}
	
	private void CreateWoodMoveBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[4], position, Quaternion.identity);
	}
	
	private void CreateHightLeftBarrier(float z) {
		Vector3 position = new Vector3(-0.6f, 0, z);
		// The left, right and center variants share BarriersPrefabs[2] at x -0.6, 0.6 and 0.
		Instantiate(BarriersPrefabs[2], position, Quaternion.identity);
	}
	
	private void CreateHightRightBarrier(float z) {
		Vector3 position = new Vector3(0.6f, 0, z);
		Instantiate(BarriersPrefabs[2], position, Quaternion.identity);
	}
	
	private void CreateHightCenterBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[2], position, Quaternion.identity);
	}
	
	private void CreateRotateWoodBarrier(float z) {
		// Raised 0.34 above the ground; like the other types except the side height barriers, it
		// uses identity rotation, and all types need entries 0 to 5.
		Vector3 position = new Vector3(0, 0.34f, z);
		Instantiate(BarriersPrefabs[5], position, Quaternion.identity);
	}	
	
	private void CreateWoodArcBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[3], position, Quaternion.identity);
	}
}
