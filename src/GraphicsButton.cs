/*
 * Runs an options panel that this object's own button shows and hides, with two submenus, one for
 * light shadows and one for a hold-to-run movement setting. Each button moves through None, Hover
 * and Pressed: a polling loop marks Hover under the mouse, TouchDown promotes Hover to Pressed,
 * and TouchUp acts on any button still Pressed. Shadow choices set the directional light's shadow
 * mode, and both settings are written to PlayerPrefs and read back in Start, so they persist
 * between sessions. The movement setting is also handed to a CanWalkManager when one is present.
 */
using UnityEngine;

public class GraphicsButton : MonoBehaviour {
    
    //Enums
	enum Hovering { None, OnTarget };

    //References
    Camera cam;
    /// <summary>
    /// The light whose shadows field SetShadowOption changes; found by name in Start.
    /// </summary>
    Light mainLight;

    #region buttons and their properties

    private GameObject OptionsWindow;
    
    private GameObject ShadowOptionWindow;
    /// <summary>
    /// True while the shadow choice list is shown; TouchUp closes the movement list before opening
    /// this one, so the two lists are not open together.
    /// </summary>
    private bool shadowMenuOpen;

    private GameObject MovementOptionWindow;
    private bool movementMenuOpen;
    /// <summary>
    /// Current movement setting as saved under HoldMouseToRun; TouchUp reads it to decide which way
    /// to toggle.
    /// </summary>
    private int movementOption;

    private float clickDelay;
    private bool buttonPressed;
    private bool isPressing;

    /// <summary>
    /// Bound to this component's own object in Start; pressing it shows or hides OptionsWindow.
    /// </summary>
    private ButtonClass GraphicsMenuButton = new ButtonClass();
    
    private ButtonClass ShadowButton = new ButtonClass();
    
    private ButtonClass ShadowNoneButton = new ButtonClass();
    private ButtonClass ShadowHardButton = new ButtonClass();
    private ButtonClass ShadowSoftButton = new ButtonClass();
    
    private ButtonClass MovementButton = new ButtonClass();

    private ButtonClass MovementRunButton = new ButtonClass();

    /// <summary>
    /// Shadow setting as stored under ShadowOption: 0 none, 1 hard, 2 soft.
    /// </summary>
    int shadowOption = 1;


    #endregion

    #region other vars

    bool isRedSelected = true;
    bool isGreenSelected = true;
    bool isBlueSelected = true;

    /// <summary>
    /// Starts true so CloseWindow at the end of Start passes its guard and hides the panel.
    /// </summary>
    private bool windowOpen = true;

    #endregion

    /// <summary>
    /// Resolves scene references by name, binds each button to its child object, then applies the
    /// saved settings. The choice buttons are looked up under the ShadowOption and MovementOption
    /// children of their parent buttons, so a missing child makes these lookups throw.
    /// </summary>
    void Start()
    {
        if (cam == null)
        {
            cam = GameObject.Find("MenuCam").GetComponent<Camera>();
        }

        if(mainLight == null)
        {
            mainLight = GameObject.Find("Directional Light").GetComponent<Light>();
        }

        #region button game object setting
        if (OptionsWindow == null)
        {
            OptionsWindow = transform.FindChild("OptionsBG").gameObject;
        }
        if (GraphicsMenuButton.gameObject == null)
        {
            GraphicsMenuButton.SetGameObject(gameObject, false, false);
        }
        if (ShadowButton.gameObject == null)
        {
            ShadowButton.SetGameObject(OptionsWindow.transform.FindChild("ShadowOptionButton").gameObject, false, false);
        }

        if (ShadowOptionWindow == null)
        {
            // The shadow list is a child of the shadow button, so hiding the list leaves the
            // button itself visible.
            ShadowOptionWindow = ShadowButton.gameObject.transform.FindChild("ShadowOption").gameObject;
        }

        if (ShadowNoneButton.gameObject == null)
        {
            ShadowNoneButton.SetGameObject(ShadowButton.gameObject.transform.FindChild("ShadowOption").FindChild("1 - None").gameObject, false, true);
        }
        if (ShadowHardButton.gameObject == null)
        {
            ShadowHardButton.SetGameObject(ShadowButton.gameObject.transform.FindChild("ShadowOption").FindChild("2 - Hard").gameObject, false, true);
        }
        if (ShadowSoftButton.gameObject == null)
        {
            ShadowSoftButton.SetGameObject(ShadowButton.gameObject.transform.FindChild("ShadowOption").FindChild("3 - Soft").gameObject, false, true);
        }

        

        if (MovementButton.gameObject == null)
        {
            MovementButton.SetGameObject(OptionsWindow.transform.FindChild("MovementOptionButton").gameObject, false, false);
        }

        if (MovementOptionWindow == null)
        {
            MovementOptionWindow = MovementButton.gameObject.transform.FindChild("MovementOption").gameObject;
        }

        if (MovementRunButton.gameObject == null)
        {
            MovementRunButton.SetGameObject(MovementButton.gameObject.transform.FindChild("MovementOption").FindChild("1 - Run").gameObject, false, true);
        }
        #endregion

        #region setting shadow & movements

        // A first run writes the default of 1 (hard) so the key exists before it is read.
        if (!PlayerPrefs.HasKey("ShadowOption"))
        {
            PlayerPrefs.SetInt("ShadowOption", 1);
            PlayerPrefs.Save();
        }

        // The fallback of 1 matches the default written just above.
        shadowOption = PlayerPrefs.GetInt("ShadowOption", 1);
        // Both choice lists start hidden, matching shadowMenuOpen and movementMenuOpen starting
        // false.
        ShadowOptionWindow.SetActive(false);
        MovementOptionWindow.SetActive(false);
        // Ticks the saved choice and reapplies it to the light; a stored value outside 0 to 2
        // matches no case, leaving every checkbox and the light unchanged.
        switch(shadowOption)
        {
            case 0:
                ShadowNoneButton.SetCheckboxChecked(true);                
                SetShadowOption(0);
                break;
            case 1:
                ShadowHardButton.SetCheckboxChecked(true);                
                SetShadowOption(1);
                break;
            case 2:
                ShadowSoftButton.SetCheckboxChecked(true);
                SetShadowOption(2);
                break;
        }

        //getting movements
        if (!PlayerPrefs.HasKey("HoldMouseToRun"))
        {
            PlayerPrefs.SetInt("HoldMouseToRun", 0);
            PlayerPrefs.Save();
        }

        // Default 0 is written on first run; a stored value other than 0 or 1 skips both branches
        // below, so the checkbox and CanWalkManager are not touched.
        movementOption = PlayerPrefs.GetInt("HoldMouseToRun", 0);

        if (movementOption == 0)
        {
            MovementRunButton.SetCheckboxChecked(false);
            SetMovementOption(movementOption);
        }
        else if (movementOption == 1)
        {
            MovementRunButton.SetCheckboxChecked(true);
            SetMovementOption(movementOption);
        }

        #endregion

        // Starts hover polling after one second; CheckHover then reschedules itself every 0.1
        // seconds.
        Invoke("CheckHover", 1.0f);

        // Hides the panel last, after the settings have been applied.
        CloseWindow();
    }

    /// <summary>
    /// EasyTouch keeps these handlers until OnDisable removes the same ones.
    /// </summary>
    void OnEnable()
    {

        EasyTouch.On_TouchUp += TouchUp;
		EasyTouch.On_TouchDown += TouchDown;
    }
    void OnDisable()
    {        
        EasyTouch.On_TouchUp -= TouchUp;
        EasyTouch.On_TouchDown -= TouchDown;
    }

    /// <summary>
    /// Sets Hover on buttons under the mouse and clears Hover from buttons it has left; Pressed
    /// buttons are left alone, so a press survives the pointer drifting off. Panel buttons are
    /// checked only while the window is open, and choice buttons only inside the open submenu.
    /// </summary>
    void CheckHover()
    {
        if (cam != null)
        {
			// Uses the mouse position rather than a touch, so Hover follows Input.mousePosition.
			Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			RaycastHit hit;
            
            if (GraphicsMenuButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
            {
                if (GraphicsMenuButton.state == ButtonClass.ButtonState.None)
                {
                    GraphicsMenuButton.SetState(ButtonClass.ButtonState.Hover);
                }
            }
            else
            {
                if (GraphicsMenuButton.state == ButtonClass.ButtonState.Hover)
                {
                    GraphicsMenuButton.SetState(ButtonClass.ButtonState.None);
                }
            }

            if (windowOpen)
            {
            

                if (ShadowButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    if (ShadowButton.state == ButtonClass.ButtonState.None)
                    {
                        ShadowButton.SetState(ButtonClass.ButtonState.Hover);
                    }
                }
                else
                {
                    if (ShadowButton.state == ButtonClass.ButtonState.Hover)
                    {
                        ShadowButton.SetState(ButtonClass.ButtonState.None);
                    }
                }

                if (MovementButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    if (MovementButton.state == ButtonClass.ButtonState.None)
                    {
                        MovementButton.SetState(ButtonClass.ButtonState.Hover);
                    }
                }
                else
                {
                    if (MovementButton.state == ButtonClass.ButtonState.Hover)
                    {
                        MovementButton.SetState(ButtonClass.ButtonState.None);
                    }
                }

                // The else-if tests the shadow list first; with only one list open at a time, that
                // list's buttons are the ones checked.
                if(shadowMenuOpen)
                {

                    if (ShadowNoneButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowNoneButton.state == ButtonClass.ButtonState.None)
                        {
                            ShadowNoneButton.SetState(ButtonClass.ButtonState.Hover);
                        }
                    }
                    else
                    {
                        if (ShadowNoneButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowNoneButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }

                    if (ShadowHardButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowHardButton.state == ButtonClass.ButtonState.None)
                        {
                            ShadowHardButton.SetState(ButtonClass.ButtonState.Hover);
                        }
                    }
                    else
                    {
                        if (ShadowHardButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowHardButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }

                    if (ShadowSoftButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowSoftButton.state == ButtonClass.ButtonState.None)
                        {
                            ShadowSoftButton.SetState(ButtonClass.ButtonState.Hover);
                        }
                    }
                    else
                    {
                        if (ShadowSoftButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowSoftButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }

                }
                else if (movementMenuOpen)
                {

                    if (MovementRunButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (MovementRunButton.state == ButtonClass.ButtonState.None)
                        {
                            MovementRunButton.SetState(ButtonClass.ButtonState.Hover);
                        }
                    }
                    else
                    {
                        if (MovementRunButton.state == ButtonClass.ButtonState.Hover)
                        {
                            MovementRunButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }

                }
            }
        }
        // Reschedules on every pass, including when cam is null, so polling never stops once
        // started.
        Invoke("CheckHover", 0.1f);
	}

    /// <summary>
    /// Promotes a button from Hover to Pressed when the touch lands on it and drops Pressed from
    /// buttons the touch misses. A button the last hover poll left at None stays None, so a tap
    /// only counts where a poll has already seen the pointer.
    /// </summary>
    void TouchDown(Gesture gesture)
    {
        if (cam != null)
        {
            Ray ray = cam.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y, 30));
            RaycastHit hit;
            
            
            // Raycasts reach at most 100 units from cam.
            if (GraphicsMenuButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
            {
                if (GraphicsMenuButton.state == ButtonClass.ButtonState.Hover)
                {
                    GraphicsMenuButton.SetState(ButtonClass.ButtonState.Pressed);
                }
            }
            else
            {
                if (GraphicsMenuButton.state == ButtonClass.ButtonState.Pressed)
                {
                    GraphicsMenuButton.SetState(ButtonClass.ButtonState.None);
                }
            }

            // Panel and choice buttons respond only while the window is open, and TouchUp acts
            // only on buttons that reached Pressed here.
            if (windowOpen)
            {

                if (ShadowButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    if (ShadowButton.state == ButtonClass.ButtonState.Hover)
                    {
                        ShadowButton.SetState(ButtonClass.ButtonState.Pressed);
                    }
                }
                else
                {
                    if (ShadowButton.state == ButtonClass.ButtonState.Pressed)
                    {
                        ShadowButton.SetState(ButtonClass.ButtonState.None);
                    }
                }

                // Unlike CheckHover, the shadow and movement choice blocks here are tested
                // separately, each behind its own open flag.
                if(shadowMenuOpen)
                {
                    if (ShadowNoneButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowNoneButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowNoneButton.SetState(ButtonClass.ButtonState.Pressed);
                        }
                    }
                    else
                    {
                        if (ShadowNoneButton.state == ButtonClass.ButtonState.Pressed)
                        {
                            ShadowNoneButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }
                    if (ShadowHardButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowHardButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowHardButton.SetState(ButtonClass.ButtonState.Pressed);
                        }
                    }
                    else
                    {
                        if (ShadowHardButton.state == ButtonClass.ButtonState.Pressed)
                        {
                            ShadowHardButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }
                    if (ShadowSoftButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (ShadowSoftButton.state == ButtonClass.ButtonState.Hover)
                        {
                            ShadowSoftButton.SetState(ButtonClass.ButtonState.Pressed);
                        }
                    }
                    else
                    {
                        if (ShadowSoftButton.state == ButtonClass.ButtonState.Pressed)
                        {
                            ShadowSoftButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }
                }

                if (MovementButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    if (MovementButton.state == ButtonClass.ButtonState.Hover)
                    {
                        MovementButton.SetState(ButtonClass.ButtonState.Pressed);
                    }
                }
                else
                {
                    if (MovementButton.state == ButtonClass.ButtonState.Pressed)
                    {
                        MovementButton.SetState(ButtonClass.ButtonState.None);
                    }
                }

                if (movementMenuOpen)
                {
                    if (MovementRunButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        if (MovementRunButton.state == ButtonClass.ButtonState.Hover)
                        {
                            MovementRunButton.SetState(ButtonClass.ButtonState.Pressed);
                        }
                    }
                    else
                    {
                        if (MovementRunButton.state == ButtonClass.ButtonState.Pressed)
                        {
                            MovementRunButton.SetState(ButtonClass.ButtonState.None);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Both helpers test windowOpen first, so calling either one twice changes nothing.
    /// </summary>
    void OpenWindow()
    {
        if (!windowOpen)
        {
            windowOpen = true;
            OptionsWindow.SetActive(true);
        }
    }

    void CloseWindow()
    {
        if (windowOpen)
        {
            windowOpen = false;
            OptionsWindow.SetActive(false);
        }
    }
    
    /// <summary>
    /// Acts on every button left Pressed and resets each to None; the release point is not raycast
    /// again. The panel, submenu and choice blocks are separate ifs, so more than one can run for
    /// the same release.
    /// </summary>
    void TouchUp(Gesture gesture)
    {
        isPressing = false;

        
        // Toggles the options panel; closing it leaves the submenu flags and lists as they were.
        if (GraphicsMenuButton.state == ButtonClass.ButtonState.Pressed)
        {            
            GraphicsMenuButton.SetState(ButtonClass.ButtonState.None);
            if(!windowOpen)
            {
                OpenWindow();
            }
            else
            {
                CloseWindow();
            }
        }



        // Toggles the shadow list, closing the movement list first so only one list is shown.
        if (ShadowButton.state == ButtonClass.ButtonState.Pressed)            
        {            
            ShadowButton.SetState(ButtonClass.ButtonState.None);
            if (shadowMenuOpen)
            {
                shadowMenuOpen = false;
                ShadowOptionWindow.SetActive(false);
            }
            else
            {
                // Closing the other list here keeps shadowMenuOpen and movementMenuOpen from both
                // being true.
                if (movementMenuOpen)
                {
                    movementMenuOpen = false;
                    MovementOptionWindow.SetActive(false);
                }
                shadowMenuOpen = true;
                ShadowOptionWindow.SetActive(true);
            }
        }

        // Applies the picked shadow mode and unticks the other two boxes; the else-if chain means
        // one choice wins per release, None before Hard before Soft.
        if (ShadowNoneButton.state == ButtonClass.ButtonState.Pressed)
        {            
            ShadowNoneButton.SetState(ButtonClass.ButtonState.None);
            SetShadowOption(0);
            ShadowHardButton.SetState(ButtonClass.ButtonState.None);
            ShadowHardButton.SetCheckboxChecked(false);
            ShadowSoftButton.SetState(ButtonClass.ButtonState.None);
            ShadowSoftButton.SetCheckboxChecked(false);
        }
        else if (ShadowHardButton.state == ButtonClass.ButtonState.Pressed)
        {
            ShadowHardButton.SetState(ButtonClass.ButtonState.None);
            SetShadowOption(1);
            ShadowSoftButton.SetState(ButtonClass.ButtonState.None);
            ShadowSoftButton.SetCheckboxChecked(false);
            ShadowNoneButton.SetState(ButtonClass.ButtonState.None);
            ShadowNoneButton.SetCheckboxChecked(false);
        }
        else if (ShadowSoftButton.state == ButtonClass.ButtonState.Pressed)
        {
            ShadowSoftButton.SetState(ButtonClass.ButtonState.None);
            SetShadowOption(2);
            ShadowHardButton.SetCheckboxChecked(false);
            ShadowNoneButton.SetCheckboxChecked(false);
        }

        //movement
        if (MovementButton.state == ButtonClass.ButtonState.Pressed)
        {
            // Toggles the movement list, closing the shadow list first.
            MovementButton.SetState(ButtonClass.ButtonState.None);
            if (movementMenuOpen)
            {
                movementMenuOpen = false;
                MovementOptionWindow.SetActive(false);
            }
            else
            {
                if (shadowMenuOpen)
                {
                    shadowMenuOpen = false;
                    ShadowOptionWindow.SetActive(false);
                }
                movementMenuOpen = true;
                
                MovementOptionWindow.SetActive(true);
            }
        }

        // Flips the setting: 0 becomes 1 with the box ticked, and any other value becomes 0 with
        // the box cleared.
        if (MovementRunButton.state == ButtonClass.ButtonState.Pressed)
        {
            MovementRunButton.SetState(ButtonClass.ButtonState.None);

            //default mode
            if(movementOption == 0)
            {
                SetMovementOption(1);
                MovementRunButton.SetCheckboxChecked(true);
            }
                //classic mode
            else
            {
                SetMovementOption(0);
                MovementRunButton.SetCheckboxChecked(false);
            }
        }
    }

    /// <summary>
    /// Saves the choice at once, then maps 0, 1 and 2 to the light's None, Hard and Soft shadows;
    /// other values are saved but leave the light unchanged.
    /// </summary>
    void SetShadowOption(int option)
    {
        PlayerPrefs.SetInt("ShadowOption", option);
        PlayerPrefs.Save();

        switch (option)
        {
            case 0://none
                mainLight.shadows = LightShadows.None;
                break;
            case 1://hard
                mainLight.shadows = LightShadows.Hard;
                break;
            case 2://soft
                mainLight.shadows = LightShadows.Soft;
                break;
        }
    }

    /// <summary>
    /// Saves the choice and stores it in movementOption so the next toggle flips from the new
    /// value, then hands it to the CanWalkManager on an object named CanWalk.
    /// </summary>
    void SetMovementOption(int option)
    {

        PlayerPrefs.SetInt("HoldMouseToRun", option);
        PlayerPrefs.Save();
        movementOption = option;
        // The CanWalk object may be absent in the current scene; then the choice lives only in
        // PlayerPrefs and movementOption.
        if(GameObject.Find("CanWalk") != null && GameObject.Find("CanWalk").GetComponent<CanWalkManager>() != null)
        {
            GameObject.Find("CanWalk").GetComponent<CanWalkManager>().SetOption(option);
        }
    }
}
