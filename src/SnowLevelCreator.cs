/*
 * Fills a snow level's landscape through the CreateLandscape override. Trees go in pairs along
 * both sides up to maxZ, then barriers are spaced down the track, and each slot's type is drawn at
 * random without repeating the previous slot's type.
 */
using UnityEngine;
using System;
using Assets.Scripts;
using Assets.Scripts.World;
using Assets.Scripts.Common.Environment;

public class SnowLevelCreator : BaseWorldCreator {

	protected override void CreateLandscape() {		
		CreadTrees();
		CreateBorders();
	}
	
	private void CreadTrees() {
		float leftXMin = -4;
		float leftXMax = -2;
		float rightXMin = 2;
		float rightXMax = 4;
		
		// Every 2 units from z = 2, one tree goes at x in [-4, -2] and one at x in [2, 4], each
		// jittered up to 0.5 in z.
		for(int i = 2; i < maxZ; i+=2) {
			CreateTree(new Vector3(UnityEngine.Random.Range(leftXMin, leftXMax),0, UnityEngine.Random.Range(i-0.5f, i + 0.5f)) );
			CreateTree(new Vector3(UnityEngine.Random.Range(rightXMin, rightXMax),0, UnityEngine.Random.Range(i-0.5f, i + 0.5f)) );
		}
	}
	
	private void CreateTree(Vector3 position) {
		int index = UnityEngine.Random.Range(0, LandPrefabs.Count);
		GameObject tree = Instantiate(LandPrefabs[index], position, Quaternion.identity);
		// Every tree gets a RoadBlockController.
		tree.AddComponent<RoadBlockController>();
	}
	
	private void CreateBorders() {
		int r0 = 0;
		// Slots sit at z = 10, 17.5, 25 and so on below maxZ.
		for(float i = 10; i < maxZ; i+= 7.5f) {
			// Rolls 1 to 4, and a repeat is bumped by one, so type 5 appears only when 4 follows
			// 4.
			int rn = UnityEngine.Random.Range (1, 5);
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
				CreateSnowArcBarrier(i);
			}
			else if(rn == 5) {
				CreateSnowSphereBarrier( i);
			}
			else {
			}
		}
	}
	
	private void CreateRightHeightBarrier( float z) {
		Vector3 position = new Vector3(1.3f, 0, z);
		// Both height barriers share BarriersPrefabs[0] and differ only in x; all types together
		// need entries 0 to 3.
		Instantiate(BarriersPrefabs[0], position, BarriersPrefabs[0].transform.rotation);
		
	}
	private void CreateLeftHeightBarrier(float z) {
		Vector3 position = new Vector3(0.2f, 0, z);
		Instantiate(BarriersPrefabs[0], position, BarriersPrefabs[0].transform.rotation);
	}
	
	private void CreateSmallFullBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[1], position, BarriersPrefabs[1].transform.rotation);
	}
	
	private void CreateSnowArcBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[2], position, Quaternion.identity);
	}
	
	private void CreateSnowSphereBarrier(float z) {
		Vector3 position = new Vector3(0, 0, z);
		Instantiate(BarriersPrefabs[3], position, Quaternion.identity);
	}
}
