/*
 * Holds the logical arrow direction of a directional tile, turns it a quarter step at a time and
 * can animate a spin arrow. Rotate and SetDirection save the old value in previousTileDirection
 * before they change tileDirection. GetDirectionInt and SetDirection share a numbering of Left 0,
 * Up 1, Right 2, Down 3. For spin tiles, spinLeft picks both the turn direction used by
 * RotateSpinArrow and the pose of the Circle Arrow child that SetSpinDirection sets.
 */
using UnityEngine;

public class OneWayTile : MonoBehaviour 
{
	public bool isIceTile, isSpinTile, isSpinning;						// If the tile is special
	public TileDirection tileDirection = TileDirection.Left;			// Current direction of the arrow
	public TileDirection previousTileDirection = TileDirection.Left;	// Direction of the arrow before rotation
	public bool spinLeft = true;

	/// <summary>
	/// 0 turns left through Up, Left, Down, Right, and any other value turns the opposite way; the
	/// old direction is saved first so that GetPreviousDirection reports it.
	/// </summary>
	public void Rotate(int dir)
	{
		previousTileDirection = tileDirection;
		
		if(dir == 0)
			RotateLeft();
		else
			RotateRight();
	}
	
	private void RotateLeft()
	{
		switch(tileDirection)
		{
		case TileDirection.Up:
			tileDirection = TileDirection.Left;
			break;
		case TileDirection.Left:
			tileDirection = TileDirection.Down;
			break;
		case TileDirection.Down:
			tileDirection = TileDirection.Right;
			break;
		case TileDirection.Right:
			tileDirection = TileDirection.Up;
			break;
		}
	}
	
	private void RotateRight()
	{
		switch(tileDirection)
		{
		case TileDirection.Up:
			tileDirection = TileDirection.Right;
			break;
		case TileDirection.Right:
			tileDirection = TileDirection.Down;
			break;
		case TileDirection.Down:
			tileDirection = TileDirection.Left;
			break;
		case TileDirection.Left:
			tileDirection = TileDirection.Up;
			break;
		}
	}
	
	public TileDirection GetDirection()
	{
		return tileDirection;
	}
	
	public int GetDirectionInt()
	{
		// This numbering differs from the enum's underlying values, where Up is 0 and Left is 1;
		// None returns -1.
		switch(tileDirection)
		{
		case TileDirection.Left:
			return 0;
		case TileDirection.Up:
			return 1;
		case TileDirection.Right:
			return 2;
		case TileDirection.Down:
			return 3;
		}
		
		return -1;
	}
	
	public int GetPreviousDirectionInt()
	{
		// Derived from the current direction and the spin direction, not from
		// previousTileDirection. With spinLeft, a left turn took Up to Left, so Left maps back to
		// 1 (Up); with right spin, Down turned into Left, giving 3. Non-spin tiles and None return
		// -1.
		if(isSpinTile)
		{
			switch(tileDirection)
			{
			case TileDirection.Left:
				if(spinLeft)
					return 1;
				else
					return 3;
			case TileDirection.Up:
				if(spinLeft)
					return 2;
				else
					return 0;
			case TileDirection.Right:
				if(spinLeft)
					return 3;
				else
					return 1;
			case TileDirection.Down:
				if(spinLeft)
					return 0;
				else
					return 2;
			}
		}
		
		return -1;
	}
	
	public void SetDirection(int dir)
	{
		previousTileDirection = tileDirection;
		
		// Values outside 0 to 3 leave the direction unchanged, but previousTileDirection is still
		// overwritten.
		switch(dir)
		{
		case 0:
			tileDirection = TileDirection.Left;
			break;
		case 1:
			tileDirection = TileDirection.Up;
			break;
		case 2:
			tileDirection = TileDirection.Right;
			break;
		case 3:
			tileDirection = TileDirection.Down;
			break;
		}
	}
	
	public void RotateSpinArrow()
	{
		isSpinning = true;
		
		Debug.LogWarning("prev tile dir: " + previousTileDirection);
		if(spinLeft)
		{
			// RotateBy counts in whole rotations, so 0.25 is a quarter turn over 0.5 seconds.
			// tileDirection changes at once while the animation runs, and OnComplete clears
			// isSpinning when it ends.
			iTween.RotateBy(gameObject, iTween.Hash("z", -0.25f, "time", 0.5f, "onComplete", "OnComplete"));
			Rotate(0);
		}
		else
		{
			iTween.RotateBy(gameObject, iTween.Hash("z", 0.25f, "time", 0.5f, "onComplete", "OnComplete"));
			Rotate(1);
		}
	}
	
	/// <summary>
	/// iTween finds this method by its name given in onComplete, so the string and the method name
	/// must stay the same.
	/// </summary>
	private void OnComplete()
	{
		isSpinning = false;
	}
	
	public void SetSpinDirection(int dir)
	{
		// 0 selects left spin; any other value selects right spin and moves the arrow child to the
		// matching pose.
		if(dir == 0)
		{
			spinLeft = true;
			
			transform.FindChild("Circle Arrow").localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
			transform.FindChild("Circle Arrow").localPosition = new Vector3(0, 0, 1);
		}
		else
		{
			spinLeft = false;
			
			transform.FindChild("Circle Arrow").localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
			transform.FindChild("Circle Arrow").localPosition  = new Vector3(-0.2f, 0f, 0.6f);
		}
	}
	
	public TileDirection GetPreviousDirection()
	{
		return previousTileDirection;
	}
	
	// Enums
	public enum TileDirection
	{
		Up,		// 0
		Left,		// 1
		Right,		// 2
		Down,		// 3
		None,		// 4
	}
}
