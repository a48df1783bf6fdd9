/*
 * Holds the game's current screen state in static fields and allows changes only along fixed
 * routes. SetState checks the requested state against a table keyed by the current state, and it
 * ignores requests the table does not allow. An accepted change may also set the sub-state and
 * broadcasts debug strings. It also pushes the state just left onto a three-slot history.
 * SetOverrideState skips the table but uses the same history. The two "previous state" helpers
 * read that history.
 */
using UnityEngine;

public static class GameState {
    /// <summary>
    /// QuitMenu and FacebookLogin have no case in SetState and are never a SetState target, so only
    /// SetOverrideState enters or leaves them.
    /// </summary>
    public enum GState { Start, WorldMap, Gameplay, GameMenu, WinLoseMenu,  GoldConfirmationMenu, BuyGoldMenu, InviteMenu, BuyGuideMenu, QuitMenu, FacebookLogin }; //sets specific state
	/// <summary>
	/// Changes only when a non-None value comes with an accepted move out of WorldMap, Gameplay,
	/// WinLoseMenu or GoldConfirmationMenu. The other cases ignore sState.
	/// </summary>
	public enum SubGState { None, BuyMoves, BuyLives, WorldMap, Gameplay, WinLoseMenu, BuyGuideMenu }; //sets specific state
    static private GState State = GState.Start;
	static private SubGState SubState = SubGState.WorldMap;
	/// <summary>
	/// Newest first: slot 0 is the state most recently left. Unfilled slots hold Start, the enum's
	/// default.
	/// </summary>
	static private GState [] previousStates = new GState[3];
	static private SubGState previousSubState = SubGState.None;
	
	/// <summary>
	/// Updated only on moves out of Start, WorldMap, Gameplay or WinLoseMenu.
	/// </summary>
	static private GState LastPlayableState = GState.WorldMap;
	static int statesSet = 0;
	
    static public void SetState(GState s, SubGState sState)
    {
		GState previousState = State;
		bool stateChanged = false;
		
        // Example: while in Start, SetState(Gameplay, ...) matches nothing and changes neither
        // state nor history.
        switch (State)
        {
            case GState.Start:
				if(s == GState.WorldMap)
				{
					LastPlayableState = State;
					State = GState.WorldMap;
					stateChanged = true;
				}
            break;
            case GState.WorldMap:
				if(s == GState.Gameplay || s == GState.BuyGoldMenu || s == GState.GoldConfirmationMenu || s == GState.InviteMenu)
				{
					LastPlayableState = State;
					State = s;
					stateChanged = true;
					
					if(sState != SubGState.None)
					{
						SubState = sState;
						Messenger<string>.Broadcast("ChangingStateDebug", "Setting SubState: " + SubState);
					}
				}
			
            break;
            case GState.Gameplay:
				if(s == GState.WinLoseMenu || s == GState.GoldConfirmationMenu || s == GState.GameMenu || s == GState.BuyGoldMenu || s == GState.InviteMenu || s == GState.BuyGuideMenu)
				{
					LastPlayableState = State;
					State = s;
					stateChanged = true;
					
					if(sState != SubGState.None)
					{
						SubState = sState;
						Messenger<string>.Broadcast("ChangingStateDebug", "Setting SubState: " + SubState);
					}
				}
					
            break;
            case GState.WinLoseMenu:
				if(s == GState.WorldMap || s == GState.GoldConfirmationMenu || s == GState.Gameplay)
				{
					LastPlayableState = State;
					State = s;
					stateChanged = true;
						
					if(sState != SubGState.None)
					{
						SubState = sState;
						Messenger<string>.Broadcast("ChangingStateDebug", "Setting SubState: " + SubState);
					}
				}
			
            break;
            case GState.GameMenu:
				if(s == GState.Gameplay || s == GState.WorldMap)
				{
					State = s;
					stateChanged = true;
				}
            break;
            case GState.GoldConfirmationMenu:
				if(s == GState.BuyGoldMenu || s == GState.Gameplay || s == GState.WorldMap || s == GState.WinLoseMenu)
				{
					State = s;
					stateChanged = true;
					
					if(sState != SubGState.None)
					{
						SubState = sState;
						Messenger<string>.Broadcast("ChangingStateDebug", "Setting SubState: " + SubState);
					}
				}
				
            break;
            case GState.BuyGoldMenu:
				if(s == GState.Gameplay || s == GState.WorldMap || s == GState.GoldConfirmationMenu || s == GState.BuyGuideMenu)
				{
					State = s;
					stateChanged = true;
				}
            break;
            case GState.InviteMenu:
				if(s == GState.GameMenu || s == GState.WorldMap)
				{
					State = s;
					stateChanged = true;
				}
				
            break;
			case GState.BuyGuideMenu:
				if(s == GState.Gameplay || s == GState.WorldMap || s == GState.BuyGoldMenu)
				{
					State = s;
					stateChanged = true;
				}
				
				break;
        }
		
		if(stateChanged)
		{
			Messenger<string>.Broadcast("ChangingStateDebug", "Setting State: " + State);
			statesSet++;
			
			// Slots not yet written already hold Start, so the first three branches have the same
			// effect as the final shift. After Start to WorldMap to Gameplay, the history reads
			// [WorldMap, Start, Start].
			if(statesSet == 1)
			{
				previousStates[0] = GState.Start;
				previousStates[0] = previousState;
			}
			else if(statesSet == 2)
			{
				previousStates[1] = GState.Start;
				previousStates[1] = previousStates[0];
				previousStates[0] = previousState;
			}
			else if(statesSet == 3)
			{
				previousStates[2] = GState.Start;
				previousStates[2] = previousStates[1];
				previousStates[1] = previousStates[0];
				previousStates[0] = previousState;
			}
			else
			{
				previousStates[2] = previousStates[1];
				previousStates[1] = previousStates[0];
				previousStates[0] = previousState;
			}
		}
    }
	
	/// <summary>
	/// Skips the transition table, the sub-state, LastPlayableState and the debug broadcasts, but
	/// records history the same way as SetState.
	/// </summary>
	static public void SetOverrideState(GState s)
	{
		GState previousState = State;
		State = s;
		
		statesSet++;
		
		if(statesSet == 1)
		{
			previousStates[0] = GState.Start;
			previousStates[0] = previousState;
		}
		else if(statesSet == 2)
		{
			previousStates[1] = GState.Start;
			previousStates[1] = previousStates[0];
			previousStates[0] = previousState;
		}
		else if(statesSet == 3)
		{
			previousStates[2] = GState.Start;
			previousStates[2] = previousStates[1];
			previousStates[1] = previousStates[0];
			previousStates[0] = previousState;
		}
		else
		{
			previousStates[2] = previousStates[1];
			previousStates[1] = previousStates[0];
			previousStates[0] = previousState;
		}
	}
	
	static public void SetOverrideToPreviousState()
	{
		// The current state is pushed into the history, so two calls swap back: in Gameplay with
		// WorldMap in slot 0, one call gives WorldMap, and a second gives Gameplay again.
		SetOverrideState(previousStates[0]);
	}
	
	static public void SetToPreviousState()
	{
		// Goes through the transition table, so the call does nothing, history included, when the
		// route is not allowed.
		SetState(previousStates[0], SubGState.None);
	}
	
    static public GState GetState()
    {
        return State;
    }
	
	static public GState GetPreviousStateByNum(int num)
	{
		// Out-of-range indices are clamped to 0 to 2, so 5 reads the oldest entry.
		if(num > 2)
		{
			num = 2;
		}
		else if(num < 0)
		{
			num = 0;
		}
		
		return previousStates[num];
	}
	
	static public SubGState GetSubState()
	{
		return SubState;
	}
	
	static public GState GetLastPlayableState()
	{
		return LastPlayableState;
	}
}
