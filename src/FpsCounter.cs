/*
 * Counts Update calls in real-time windows of just over a second and draws the last count in the
 * top-left corner; F1 toggles whether it is drawn.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour 
{
    int frame;
    double frameStartTime;
    float fps;
    bool bShow;

    void Start() 
    {
        frameStartTime = Time.realtimeSinceStartup;
        bShow = true;
    }

    void Update() 
    {
        frame++;
        // Because the window closes only after more than one second, fps is a whole frame count
        // and slightly below the true rate.
        if(Time.realtimeSinceStartup - frameStartTime > 1) 
        {
            fps = frame;
            frame = 0;
            frameStartTime = Time.realtimeSinceStartup;
        }

        if(Input.GetKeyDown(KeyCode.F1))
        {
            if(bShow) bShow = false;
            else bShow = true;
        }
    }

    void OnGUI()
    {
        if(bShow)
        {
            GUI.Label(new Rect(0, 0, 200, 20), "FPS : " + fps.ToString("f2"));
        }
    }
}
