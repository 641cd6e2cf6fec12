/*
 * Builds one random track on wake: the player is spawned at the origin, then CreateWay runs a
 * fixed number of steps over the shared cursor _position and the shared state _direction. Each
 * step handler moves the cursor, places a tile and coins there, and picks the next state, so the
 * handlers form a state machine. The last step places the finish instead of a tile, offset and
 * turned according to its state. Step 28 always hands over to Forward, LeftToForward or
 * RightToForward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.World;
using Assets.Scripts.Common.Environment;


public class HexagonWorldCreator : MonoBehaviour {
	public GameObject ForwardPrefab;
	public GameObject TurnPrefab;
	public GameObject FinishPrefab;
	public GameObject GoldCoinPrefab;
	public GameObject SilverCoinPrefab;
	public GameObject BoxPrefab;
	public List<GameObject> PlayerPrefabs;

	/// <summary>
	/// Each handler moves this before placing anything, so it holds the latest tile or finish
	/// position.
	/// </summary>
	private Vector3 _position;	
	private Direction _direction;
	
	/// <summary>
	/// Once countForward exceeds this, the roll is ignored: the eighth consecutive Forward tile
	/// always starts a turn, except at step 28. HORIZONTAL_MAX caps sideways runs the same way.
	/// </summary>
	const int FORWARD_MAX = 6;
	const int HORIZONTAL_MAX = 6;
	/// <summary>
	/// Steps run from 0 to this value inclusive, so steps 0 to 29 place 30 tiles and step 30 places
	/// the finish.
	/// </summary>
	const int MAX_LENGTH = 30;
	private int countForward;
	private int countHorizontal;

	/// <summary>
	/// Forward, LeftToForward and RightToForward steps add stepZ to z. Turn and sideways steps add
	/// stepX to x and stepZLeftRight, about half of stepZ, to z.
	/// </summary>
	private float stepX = 3.048f;
	private float stepZLeftRight = 1.76F;
	private float stepZ = 3.522F;
	
	private void Awake()
	{
		CreatePlayer();
		CreateWay();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void CreatePlayer() {
		try 
		{
			// Any exception here, such as a null GameManager instance or a PlayerType index
			// outside the list, falls back to PlayerPrefabs[1], so the list needs at least two
			// entries.
			var playerType =(int)GameManager.instance.Settings.PlayerType;
	        Instantiate(PlayerPrefabs[playerType], new Vector3(0, 0, 0), PlayerPrefabs[playerType].transform.rotation);
		} 
		catch (Exception) 
		{
			Instantiate(PlayerPrefabs[1], new Vector3(0, 0, 0), PlayerPrefabs[1].transform.rotation);
		}
	}
	
	private void CreateWay()
	{
		_direction = Direction.Forward;
		_position = new Vector3(0, 0, 0);			
	
		for (int i = 0; i <= MAX_LENGTH; i++)
		{
			switch (_direction)
			{
			case Direction.Forward:
				Forward(i);
				break;
			case Direction.ForwardToRight:
				ForwardToRight(i);
				break;
			case Direction.ForwardToLeft:
				ForwardToLeft(i);
				break;
			case Direction.LeftToForward:
				LeftToForward(i);
				break;
			case Direction.RightToForward:
				RightToForward(i);
				break;
			case Direction.LeftHorizontal:
				LeftHorizontal(i);
				break;
			case Direction.RightHorizontal:
				RightHorizontal(i);
				break;
			}
		}
	}
	
	private void Forward(int i) { 
		_position.z += stepZ;			
		
		// The last step moves two stepZ ahead and half a stepX toward negative x, places the
		// finish at yaw 0, and skips the tile, the coins and the state change.
		if (i == MAX_LENGTH) {
			_position.z += stepZ * 2;
			_position.x -= stepX / 2;
			CreateFinish(0);
			return;
		}
		
		var forward = Instantiate(ForwardPrefab, _position, ForwardPrefab.transform.rotation);
		forward.name = String.Format("Forward_{0}", i);
		// GetComponent returns null if a prefab lacks BlockController, so every handler would
		// throw on the next line.
		BlockController bc = forward.GetComponent<BlockController>();
		bc.Direction = _direction;
		
		CreateCoins();

		// Integer Range(0, 100) gives 0 to 99, so rand > 50 holds for 49 of 100 values.
		int rand = UnityEngine.Random.Range(0, 100);
		if ((rand > 50 || countForward > FORWARD_MAX) && i != 28) {
			countForward = 0;
			rand = UnityEngine.Random.Range(0, 100);
			if (rand > 50){
				_direction = Direction.ForwardToLeft;
			}
			else{
				_direction = Direction.ForwardToRight;
			}
		}
		else {
			// Boxes come only from straight steps, and CreateBox keeps only steps 4, 9, 14, 19, 24
			// and 29.
			CreateBox (i);
			_direction = Direction.Forward;
			countForward++;
		}
	}
	private void ForwardToLeft(int i) {
		_position.z += stepZLeftRight;
		_position.x -= stepX;			
		
		if (i == MAX_LENGTH) {
			_position.z += stepZ * 2;
			_position.x -= stepX / 2;
			CreateFinish(0);
			return;
		}
		
		var forToLeft = Instantiate(TurnPrefab, _position, ForwardPrefab.transform.rotation);
		forToLeft.name = String.Format("ForwardToLeft_{0}", i);
		BlockController bc = forToLeft.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();
		
		int rand = UnityEngine.Random.Range(0, 100);
		// Step 28 always turns back toward forward; otherwise there are 49-in-100 odds against a
		// sideways run.
		if (rand > 50 || i == 28)
			_direction = Direction.LeftToForward;
		else
		{
			_direction = Direction.LeftHorizontal;
		}
	}
	
	private void ForwardToRight(int i) {
		_position.z += stepZLeftRight;
		_position.x += stepX;		
		
		if (i == MAX_LENGTH) {
			_position.z += stepZ * 2;
			_position.x -= stepX / 2;
			CreateFinish(0);
			return;
		}
		
		var forToRight = Instantiate(TurnPrefab, _position, ForwardPrefab.transform.rotation);
		forToRight.name = String.Format("ForwardToRight_{0}", i);
		BlockController bc = forToRight.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();
		
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand > 50 || i == 28)
			_direction = Direction.RightToForward;
		else
		{
			_direction = Direction.RightHorizontal;
		}
	}
	private void LeftToForward(int i) {
		_position.z += stepZ;			
		
		// The finish for this state sits two stepX toward negative x and half a stepZ back, yawed
		// -90.
		if (i == MAX_LENGTH) {
			_position.x -= stepX * 2;
			_position.z -= stepZ / 2;
			CreateFinish(-90);
			return;
		}
		
		var forward = Instantiate(TurnPrefab, _position, ForwardPrefab.transform.rotation);
		forward.name = String.Format("LeftToForward_{0}", i);
		BlockController bc = forward.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();
		
		
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand > 50 && i != 28)
			_direction = Direction.ForwardToLeft;
		else
		{
			_direction = Direction.Forward;
		}
	}
	private void RightToForward(int i) {
		_position.z += stepZ;			
		
		if (i == MAX_LENGTH) {
			_position.x += stepX * 2;
			_position.z += stepZ / 2;
			CreateFinish(90);
			return;
		}
		
		var forward = Instantiate(TurnPrefab, _position, ForwardPrefab.transform.rotation);
		forward.name = String.Format("RightToForward_{0}", i);
		BlockController bc = forward.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();
		
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand > 50 && i != 28)
			_direction = Direction.ForwardToRight;
		else
		{
			_direction = Direction.Forward;
		}
	}
	
	private void LeftHorizontal(int i) {
		_position.x -= stepX;
		_position.z += stepZLeftRight;			
		
		if (i == MAX_LENGTH) {
			_position.x -= stepX * 2;
			_position.z -= stepZ / 2;
			CreateFinish(-90);
			return;
		}
		
		var forHorizontalLeft = Instantiate(ForwardPrefab, _position, ForwardPrefab.transform.rotation);
		forHorizontalLeft.name = String.Format("LeftHorizontal_{0}", i);
		BlockController bc = forHorizontalLeft.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();

		int rand = UnityEngine.Random.Range(0, 100);
		// Leaves the sideways run and resets its counter on a roll above 50, at the cap, or at
		// step 28.
		if (rand > 50 || countHorizontal > HORIZONTAL_MAX || i == 28) {
			_direction = Direction.LeftToForward;
			countHorizontal = 0;
		}
		else
		{
			_direction = Direction.LeftHorizontal;
			countHorizontal++;
		}
			
	}
	private void RightHorizontal(int i) {
		_position.x += stepX;
		_position.z += stepZLeftRight;	
		
		if (i == MAX_LENGTH) {
			_position.x += stepX * 2;
			_position.z += stepZ / 2;
			CreateFinish(90);
			return;
		}
		
		var forHorinzotalRight = Instantiate(ForwardPrefab, _position, ForwardPrefab.transform.rotation);
		forHorinzotalRight.name = String.Format("RightHorizontal_{0}", i);
		BlockController bc = forHorinzotalRight.GetComponent<BlockController>();
		bc.Direction = _direction;
		CreateCoins();
		
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand > 50 || countHorizontal > HORIZONTAL_MAX || i == 28) {
			_direction = Direction.RightToForward;
			countHorizontal = 0;
		}
		else
		{
			_direction = Direction.RightHorizontal;
			countHorizontal++;
		}
	}
	
	private void CreateFinish(float rotate) {	
		var end = Instantiate(FinishPrefab, _position, Quaternion.Euler(new Vector3(0, rotate, 0)));
		end.name = "End";
	}
	
	/// <summary>
	/// Places a 3 by 3 grid of gold coins at height 1, in three rows ahead of the tile and three
	/// columns across it; the path cursor is left as it is.
	/// </summary>
	void CreateCoins()
	{
		var position = _position;
		position.y = 1;
		for(int j = 0; j < 3; j++)
		{
			position.z +=  1;
			for (int i = -1; i < 2; i++)
			{
				// For example, a tile at z = 3.522 gets coins at z 4.522, 5.522 and 6.522, each at
				// x - 1, x and x + 1: nine per tile, 270 in all.
				position.x = _position.x + i;
				
				Instantiate(GoldCoinPrefab, position, GoldCoinPrefab.transform.rotation);
			}
		}
	}
	
	private void CreateBox(int i)
	{
		// Steps 4, 9, 14, 19, 24 and 29 pass, since each leaves remainder 4.
		if(i % 5 != 4)
			return;
		
		float r;
		for(int j = 0; j < 3; j++)
		{
			for (int k = -1; k <= 1; k++)
			{
				// Each of the nine cells independently gets a box with about one-in-three odds.
				r = UnityEngine.Random.value;
				if(r < 0.33f)
				{
					// Three rows 2 apart from the tile's z, three columns 2 apart across it, at the
					// tile's y; the path cursor is left as it is.
					var position = _position;
					position.x = _position.x + k * 2;
					position.z = _position.z + j * 2;
					Instantiate(BoxPrefab, position, BoxPrefab.transform.rotation);
				}
			}
		}
	}

}
