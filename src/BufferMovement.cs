/*
 * Keeps fixed pools of placed child objects for four kinds of movement marker and hands them out
 * in order instead of creating new ones. Start takes the first children of MovementStraights,
 * MovementTurns, MovementBacks and MovementArrows and deactivates them. GetObjectByType activates,
 * renames and untags the next free object. ResetObjects puts every handed-out object back under
 * its pool parent, tags it BufferObject and deactivates it. Start must run before any request.
 */
using UnityEngine;

public class BufferMovement : MonoBehaviour
{
	Transform straightLine;
	Transform turnLine;
	Transform backLine;
	Transform arrowLine;
	
	GameObject[] Straight = new GameObject[50];
	GameObject[] Turn = new GameObject[50];
	GameObject[] Back = new GameObject[50];
	GameObject[] Arrow = new GameObject[2];
	/// <summary>
	/// Each pool parent must have at least this many children, because Start reads that many
	/// through GetChild.
	/// </summary>
	int sizeStraight = 50;
	int sizeTurn = 50;
	int sizeBack = 50;
	int sizeArrow = 2;
	
	/// <summary>
	/// These counters hold the index of the next free object in each pool, which is also how many
	/// have been handed out since the last reset.
	/// </summary>
	int straightNumber;
	int turnNumber;
	int backNumber;
	int arrowNumber;

	/// <summary>
	/// Retrieves object of certain type. Normal for level.
	/// </summary>
	/// <returns>The object by type.</returns>
	public GameObject GetObjectByType(MovementType type)
	{
		switch(type){
			case MovementType.Straight:
				Straight[straightNumber].SetActive(true);
				Straight[straightNumber].name = "MovementStraight";
				Straight[straightNumber].tag = "Untagged";
				// The post-increment returns the current object and moves the counter on for the
				// next request.
				return Straight[straightNumber++];
			case MovementType.Turn:
				Turn[turnNumber].SetActive(true);
				Turn[turnNumber].name = "MovementTurn";
				Turn[turnNumber].tag = "Untagged";
				return Turn[turnNumber++];
			case MovementType.Back:
				Back[backNumber].SetActive(true);
				Back[backNumber].name = "MovementBack" ;
				Back[backNumber].tag = "Untagged";
				return Back[backNumber++];
			case MovementType.Arrow:
				// Only two arrows exist. The first request gets Arrow[0], and every later one gets
				// Arrow[1] again, because the counter is pulled back from 2 to 1.
				if(arrowNumber > 1)
					arrowNumber = 1;
				Arrow[arrowNumber].SetActive(true);
				Arrow[arrowNumber].name = "MovementArrow" ;
				Arrow[arrowNumber].tag = "Untagged";
				return Arrow[arrowNumber++];
		}
		return null;
	}
	
	public enum MovementType{
		Straight,
		Turn,
		Back,
		Arrow
	}
	
	/// <summary>
	/// Reset's number of objects for the next level
	/// </summary>
	public void ResetObjects(){
		// Only the first straightNumber entries were handed out, so only they are reparented and
		// deactivated. Callers may have moved them elsewhere in the hierarchy.
		for(int i = 0; i < straightNumber; i++)
		{
			Straight[i].transform.parent = straightLine;
			Straight[i].name = "BMovementStraight";
			Straight[i].tag = "BufferObject";
			Straight[i].SetActive(false);
		}
		for(int i = 0; i < turnNumber; i++)
		{
			Turn[i].transform.parent = turnLine;
			Turn[i].name = "BMovementTurn";
			Turn[i].tag = "BufferObject";
			Turn[i].SetActive(false);
		}
		for(int i = 0; i < backNumber; i++)
		{
			Back[i].transform.parent = backLine;
			Back[i].name = "BMovementBack";
			Back[i].tag = "BufferObject";
			Back[i].SetActive(false);
		}
		for(int i = 0; i < arrowNumber; i++)
		{
			Arrow[i].transform.parent = arrowLine;
			Arrow[i].name = "BMovementArrow";
			Arrow[i].tag = "BufferObject";
			
			Arrow[i].SetActive(false);
		}
		
		// Zeroing the counters after the loops lets the next level reuse the same objects from
		// index 0.
		straightNumber = 0;
		turnNumber = 0;
		backNumber = 0;
		arrowNumber = 0;
	}
	
	void Start () 
	{
		straightLine = transform.FindChild("MovementStraights");
		for(int i = 0; i < sizeStraight; i++)
		{
			Straight[i] = straightLine.GetChild(i).gameObject;
			Straight[i].SetActive(false);
		}
		
		turnLine = transform.FindChild("MovementTurns");
		for(int i = 0; i < sizeTurn; i++)
		{
			Turn[i] = turnLine.GetChild(i).gameObject;
			Turn[i].SetActive(false);
		}
		
		backLine = transform.FindChild("MovementBacks");
		for(int i =0; i < sizeBack; i++)
		{
			Back[i] = backLine.GetChild(i).gameObject;
			Back[i].SetActive(false);
		}
		
		arrowLine = transform.FindChild("MovementArrows");
		for(int i = 0; i < sizeArrow; i++)
		{
			Arrow[i] = arrowLine.GetChild(i).gameObject;
			Arrow[i].SetActive(false);
		}
	}
	
	public void InitiateAfterLoad(){
		
	}
}
