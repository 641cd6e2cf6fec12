/*
 * Fills a volcano level's landscape through the CreateLandscape override. Barrier slots down the
 * track come first, then randomly scaled stones are scattered on both sides up to maxZ. Each
 * slot's barrier type is drawn at random without repeating the previous slot's type.
 */
using UnityEngine;
using System;
using Assets.Scripts;
using Assets.Scripts.World;
using Assets.Scripts.Common.Environment;

public class VulcanoLevelCreator : BaseWorldCreator {

	protected override void CreateLandscape() {		
		CreateBorders();
		CreadStones();
	}
	
	private void CreadStones() {
		float minX = 2;
		float maxX = 6;
		
		// Every 1.5 units from z = 2, one stone goes at x in [-6, -2] (the roll negated) and one
		// at x in [2, 6], each jittered up to 0.5 in z.
		for(float i = 2; i < maxZ; i+=1.5f) {
			CreateStone(new Vector3(UnityEngine.Random.Range(minX, maxX) * (-1), 0, UnityEngine.Random.Range(i-0.5f, i + 0.5f)) );
			CreateStone(new Vector3(UnityEngine.Random.Range(minX, maxX), 0, UnityEngine.Random.Range(i-0.5f, i + 0.5f)) );
		}
	}
	
	private void CreateStone(Vector3 position) {
		int index = UnityEngine.Random.Range(0, LandPrefabs.Count);
		// One uniform factor from 0.5 to 1 is used for all three axes and replaces the prefab's
		// scale.
		float scale = UnityEngine.Random.Range(0.5f, 1);
		GameObject stone = Instantiate(LandPrefabs[index], position, Quaternion.identity);
		stone.transform.localScale = new Vector3(scale, scale, scale);
		stone.AddComponent<RoadBlockController>();
	}
	
	private void CreateBorders() {
		int r0 = 0;
		for(float i = 10; i < maxZ; i+= 7.5f) {
			// Rolls 1 to 6 for slots every 7.5 units from z = 10; a repeat is bumped by one, so
			// type 7 appears only when 6 follows 6.
			int rn = UnityEngine.Random.Range (1, 7);
			if(r0 != 0 && rn == r0)
				rn++;

			r0 = rn;

			if(rn == 1) {
				CreateRightHeightBarrier( i);
			}
			else if(rn == 2) {
				CreateLeftHeightBarrier( i);
			}
			else if(rn == 3) {				
				CreateSmallFullBarrier( i);
			}			
			else if(rn == 4) {
				CreateHightFullBarrier(i);
			}
			else if(rn == 5) {
				CreateSmallFullBarrier2( i);
			}
			else if(rn == 6) {
				CreateUpDownMoveRockBarrier( i);
			}
			else if(rn == 7) {
				CreateLeftRigthMoveRockBarrier( i);
			}
			else {
			}
		}
	}
	
	private void CreateRightHeightBarrier( float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[0], position, BarriersPrefabs[0].transform.rotation);
		
	}
	private void CreateLeftHeightBarrier(float z) {
		Vector3 position = new Vector3(-1, 0, z);
		Instantiate(BarriersPrefabs[0], position, BarriersPrefabs[0].transform.rotation);
	}
	
	private void CreateSmallFullBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		// All types except the two height barriers use identity rotation, and together the types
		// need BarriersPrefabs entries 0 to 5.
		Instantiate(BarriersPrefabs[1], position, Quaternion.identity);
	}
	
	private void CreateHightFullBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[2], position, Quaternion.identity);
	}
	
	private void CreateSmallFullBarrier2(float z) {
		Vector3 position = new Vector3(0, 0.03f, z);
		Instantiate(BarriersPrefabs[3], position, Quaternion.identity);
	}	
	
	private void CreateUpDownMoveRockBarrier(float z) {
		Vector3 position = new Vector3(0, -0.6f, z);
		Instantiate(BarriersPrefabs[4], position, Quaternion.identity);
	}
	
	private void CreateLeftRigthMoveRockBarrier(float z) {
		Vector3 position = new Vector3(-0.6f, 0, z);
		Instantiate(BarriersPrefabs[5], position, Quaternion.identity);
	}
}
