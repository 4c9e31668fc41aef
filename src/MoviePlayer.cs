using UnityEngine;

[System.Serializable]
public class MoviePlayer : MonoBehaviour
{
	// Use this for initialization
	public virtual void Start ()
	{
		print ("trying to play");
		// Plays the final cutscene, then returns to scene 0, the main menu.
		Handheld.PlayFullScreenMovie ("FinalCutscene.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		Application.LoadLevel (0); //Main menu
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
	}
}
