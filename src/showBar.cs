using AndroidStatusBarTools;
using UnityEngine;

public class showBar : MonoBehaviour {

    // Use this for initialization
    void Start () 
	{
        // Shows the Android status bar drawn over the app's content.
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.VisibleOverContent;
	} 
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
