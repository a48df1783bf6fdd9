using UnityEngine;

/*
This script handles offline saving of game progress to PlayerPrefs.
*/
public class OfflineManager : MonoBehaviour
{
    //References to required scripts
    private LevelManager levelManager;
    private LifeManager lifeManager;
    private CharacterManager charManager;
    private OfflineLifeManager offlineLife;

    int gold;
    bool cowCharacter;

    public enum SaveType { Integer, Float, String }; //different types of data

    //Temporary variables
    int currentCharacter;
    /// <summary>
    /// Cleared after the first world map load so the fade broadcast happens only once per run.
    /// </summary>
    bool isStarting = true;

    //Stored variables
    int savedLevel = 1;

    void Awake ()
    {        
         // Runs in Awake so billing is initialised before any Start method in the scene runs.
         BillingManager.init();
    }
    
    // Use this for initialization 
    void Start ()
    {
	    if (levelManager == null) //find and store level loading manager
        {
            // GameObject.Find returns null when no object has this name, so GetComponent would
            // then throw; each manager object must exist in the first scene.
            levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        }
        if (lifeManager == null) //find and store life manager
        {
            lifeManager = GameObject.Find("LifeManager").GetComponent<LifeManager>();
        }
        if (charManager == null) //find and store character manager
        {
            charManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
        }
        if (offlineLife == null) //find and store offline life manager
        {
            // The OfflineLifeManager sits on the same "LifeManager" object as LifeManager.
            offlineLife = GameObject.Find("LifeManager").GetComponent<OfflineLifeManager>();
        }
	}


    void OnLevelWasLoaded(int level) //on the first load of the world map, start fading it in
    {
        // Scene index 1 is taken to be the world map.
        if (isStarting && level == 1)
        {
            Messenger<bool>.Broadcast("StartFadingWorldMap", true);
            isStarting = false;
        }
    }
      
    /// <summary>
    /// Only persists the choice; the CharacterManager is not updated here.
    /// </summary>
    public void SetCurrentCharacter(int n)
    {
        SaveInt("CurrentCharacter", n);
    }   


    ///<summary>
    ///Requests to end the current level, requires int of the level and a bool to state if the win door was touched or if the player quit, defaults to false because a level was never won
    ///</summary>
    public void EndLevelRequest(int level, bool won, bool loadWorld = false)
    {

        // The level is always cleared first, whether the player won, replayed or quit.
        levelManager.Recycle(); //clear the level
     
        if(won) 
        {
            //The level passed to this method is always the level just played, if this is the same as the SavedLevel the player has never completed it, and so we save their progress
            if (level == savedLevel)
            {//save if this is a new level
                // savedLevel holds the next level to play, not the last one cleared. Clearing
                // level 3 while savedLevel is 3 stores 4. Replaying level 2 leaves it at 4.
                savedLevel = level + 1;
                Debug.LogWarning("Setting SavedLevel - " + savedLevel);
                // SaveInt flushes to disk straight away, so the unlock survives the app being
                // killed right after the win.
                SaveInt("CurrentLevel", savedLevel);

                levelManager.SetCurrentLevel(savedLevel);
                if (!loadWorld)
                {
                    // Without loadWorld the next level starts in place instead of returning to the
                    // map.
                    levelManager.SetLevelStartNum(savedLevel);
                }
                else
                {
                    Application.LoadLevel("World");
                }
            }
            else // do not save if this level has been played before
            {
                if (!loadWorld)
                {
                    // A replayed level still moves on to the following level, but the saved
                    // progress is left alone.
                    levelManager.SetLevelStartNum(level + 1);
                }
                else
                {
                    Application.LoadLevel("World");
                }
            }

        } else { //the level was quit, go back to the world map.
            Application.LoadLevel("World");
        }
    }

    
    // Check if a "life" can be 'used' to play a level
    
    public bool StartLevelRequest()
    {
        // The level is recycled only when a life was taken; on false nothing is cleared.
        if (offlineLife.StartGameRequest()) //send a request to the life manager to see if you can remove a life.
        {
            levelManager.Recycle(); //upon SUCCESS recycle the level so we have a blank slate to work with

            return true;
        }
        
        return false;
        
    }
    
    
    ///<summary>
    ///Loads all data for the game, may need to call on load of gamemanager so this doesn't happen instantly and cause a race condition
    ///</summary>
    public void Load()
    {
        
        // Defaults to 1 on a fresh install, so level 1 is the first one available.
        savedLevel = LoadIntPref("CurrentLevel", 1); //load saved level

        //Saved level() will have the LEVEL TO START ON PLUS 1
        //e.g. completing 3 and booting up the game at level select will put you in level 4
        Debug.Log("SavedLevel - " + savedLevel);
        levelManager.SetCurrentLevel(savedLevel); //set the current level, which determines the last available level		



        // Missing gold reads as 0, so no warning is logged for it. The broadcast lets listeners
        // show the loaded amount.
        gold = LoadIntPref("Gold", 0);
        Messenger<int>.Broadcast("GoldAmountChanged", gold);



        // These need savedLevel already loaded, because LoadLevelGuides re-applies it.
        LoadCharacters(); //load all characters
        LoadLevelGuides(); //load guides
        LoadLives(); //load lives
                

        //Load everything and set game state
        
        TextBox.ShowText("Welcome!", "Welcome", true, 3f, 1);
        Application.LoadLevel("World");
        // The game state is set right after the world scene is requested.
        GameState.SetState(GameState.GState.WorldMap, GameState.SubGState.WorldMap);        
        FbDebug.Log("Loading World");
    }

    void LoadCharacters()
    {
        //only loads in the cow character
        if (LoadIntPref("CowCharacter", -1) == 1)
        {
            cowCharacter = true;
            charManager.SetCharacterOwned(Characters.Cow, true);
        }

        // With no saved choice, character 0 is selected.
        currentCharacter = LoadIntPref("CurrentCharacter", 0);
        charManager.SetCurrentCharacter(currentCharacter);
    }

    void LoadLevelGuides()
    {
        // Guide keys are 1-based: i = 0 reads "LG1", up to "LG" + MaxLevel. A missing key reads -1
        // and is skipped.
        for (int i = 0; i < LevelManager.MaxLevel; i++)
        {//loads all guides that were completed
            if (LoadIntPref("LG" + (i + 1)) == 1)
            {
                levelManager.SetLevelGuide(i + 1);
            }
        }

        // The current level is set again after all guides are applied.
        levelManager.SetCurrentLevel(savedLevel);      
    }
       
    void LoadLives()
    {
        offlineLife.LoadLives();//load all previously calculated details about the lives loaded        
        lifeManager.SetStart(5, 5);//display start on the UI
    }
    
    
    /// <summary>
    /// HELP METHODS - USE ONLY WHEN TESTING, this method is generic so it can work on every single method
    /// 
    /// Load data directly from playerprefs
    /// Designer's should never need to use this method as all data required is stored as a variable on the OfflineManager
    /// </summary>
    /// <param name="type"> use OfflineManager.SaveType.(ENUM VALUE) to tell the method which type of value type it is</param>
    /// <param name="name"> when saving data the name with which it is stored can be used to load it from memory</param>    
    public object LoadPref(SaveType type, string name)
    {
        if (type == SaveType.Integer)
        {
            return LoadIntPref(name);
        }
        else if (type == SaveType.Float)
        {
            return LoadFloatPref(name);
        }
        else if (type == SaveType.String)
        {
            return LoadStringPref(name);
        }
        return null;
    }

    /// <summary>
    /// HELP METHODS - USE ONLY WHEN TESTING
    /// 
    /// Saves the given data directly to playerprefs
    /// Designer's should never need to use this method
    /// 
    /// The type is checked for integer/float, and the string is saved as a string presently
    /// </summary>
    /// <param name="type">use OfflineManager.SaveType.(ENUM VALUE) to tell the method which type of value type it is</param>
    /// <param name="name">the name it will be stored as</param>
    /// <param name="value">the value it will be stored as, parsed according to the given type</param>    
    public void SavePref(SaveType type, string name, string value)
    {
        if (type == SaveType.Integer)
        {
            // int.Parse and float.Parse throw FormatException on text that is not a number.
            // float.Parse reads the text using the current culture.
            SaveInt(name, int.Parse(value));
        }
        else if (type == SaveType.Float)
        {
            SaveFloat(name, float.Parse(value));
        }
        else if (type == SaveType.String)
        {
            SaveString(name, value);
        }
    }
    
    /// <summary>
    /// ***EXTERNAL***
    /// 
    /// Load method for loading integers that are determined, can specify a default value to load with if needed.
    /// Do not need to interact when modifying a mobile game, this is used specifically, creating a variable of the specific type on the OfflineManager class
    /// is the correct way to load
    /// </summary>
    /// <param name="name">the name the data is stored as</param>
    /// <param name="defaultVal">the default value to initialise if the data is not able to be found</param>
    /// <returns>an integer loaded from memory, or default val if none was found</returns>
    public int LoadIntPref(string name, int defaultVal = -1)
    {
        //load data from playerprefs.
        int result = PlayerPrefs.GetInt(name, defaultVal);

        // -1 is treated as "not found". A stored -1 also logs, and a caller passing another
        // default never logs when the key is missing.
        if (result == -1)
            Debug.LogWarning(string.Format("Did not have Integer: '{0}' stored in playerprefs", name));

        //return the data as the corresponding type
        return result;
    }

    /// <summary>
    /// ***EXTERNAL***
    /// 
    /// Load method for loading float values that are determined, can specify a default value to load with if needed.
    /// Do not need to interact when modifying a mobile game, this is used specifically, creating a variable of the specific type on the OfflineManager class
    /// is the correct way to load
    /// </summary>
    /// <param name="name">the name the data is stored as</param>
    /// <param name="defaultVal">the default value to initialise if the data is not able to be found</param>
    /// <returns>a float loaded from memory, or default val if none was found</returns>
    public float LoadFloatPref(string name, float defaultVal = -1)
    {
        float result = PlayerPrefs.GetFloat(name, defaultVal);

        // Any negative result logs, whether it was stored or came from the default.
        if (result < 0)
            Debug.LogWarning(string.Format("Did not have Float: '{0}' stored in playerprefs", name));

        return result;
    }

    /// <summary>
    /// ***EXTERNAL***
    /// 
    /// Load method for loading string values that are determined, can specify a default value to load with if needed.
    /// Do not need to interact when modifying a mobile game, this is used specifically, creating a variable of the specific type on the OfflineManager class
    /// is the correct way to load
    /// </summary>
    /// <param name="name">the name the data is stored as</param>
    /// <param name="defaultVal">the default value to initialise if the data is not able to be found</param>
    /// <returns>a string loaded from memory, or default val if none was found</returns>
    public string LoadStringPref(string name, string defaultVal = "Error1")
    {
        string result = PlayerPrefs.GetString(name, defaultVal);

        // "Error1" marks a missing string. A stored "Error1" also logs.
        if (result == "Error1")
            Debug.LogWarning(string.Format("Did not have String: '{0}' stored in playerprefs", name));

        return result;
    }


    /// <summary>
    /// INTERNAL METHOD - DO NOT CALL THIS FROM ANOTHER CLASS
    /// 
    /// Saves a value to playerprefs
    /// The .Save() method of playerprefs saves to the actual memory on the device without delay, this is specifically useful for when haggling over IAP's
    /// As it prevents abusing the ability to reset the game
    /// </summary>
    /// <param name="name"> the name to store the value as</param>
    /// <param name="val"> the value to store</param>
    public void SaveInt(string name, int val)
    {
        PlayerPrefs.SetInt(name, val);
        // Each call writes to disk, so many saves in a row each pay that cost.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// INTERNAL METHOD - DO NOT CALL THIS FROM ANOTHER CLASS
    /// 
    /// Saves a value to playerprefs
    /// The .Save() method of playerprefs saves to the actual memory on the device without delay, this is specifically useful for when haggling over IAP's
    /// As it prevents abusing the ability to reset the game
    /// </summary>
    /// <param name="name"> the name to store the value as</param>
    /// <param name="val"> the value to store</param>
    public void SaveFloat(string name, float val)
    {
        PlayerPrefs.SetFloat(name, val);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// INTERNAL METHOD - DO NOT CALL THIS FROM ANOTHER CLASS
    /// 
    /// Saves a value to playerprefs
    /// The .Save() method of playerprefs saves to the actual memory on the device without delay, this is specifically useful for when haggling over IAP's
    /// As it prevents abusing the ability to reset the game
    /// </summary>
    /// <param name="name"> the name to store the value as</param>
    /// <param name="val"> the value to store</param>
    public void SaveString(string name, string val)
    {
        PlayerPrefs.SetString(name, val);
        PlayerPrefs.Save();
    }

}
