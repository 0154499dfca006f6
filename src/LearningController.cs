/*
 * Shows tutorial objects tagged "learn" until each one is dismissed. A flag named "learn_" plus
 * the object name is set to 1 in PlayerPrefs, and from then on the object is destroyed at Start.
 */
using UnityEngine;

public class LearningController : MonoBehaviour {

	public static LearningController main = null;

	void Awake()
	{
		if (main == null)
		{
			main = this;
		}
	}



	// Use this for initialization
	void Start () {
	
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("learn");

		foreach (GameObject obj in objs) {
			if (!isLearnShow(obj.name)){
				HideLearning(obj.name);
			}
		}
	}

	public bool isLearnShow(string tag){
		return PlayerPrefs.GetInt ("learn_" + tag, 0) == 0;
	}

	public void LearnHide(string tag){
		
		// Writes and saves only the first time, so repeated calls do not save again.
		if (PlayerPrefs.GetInt ("learn_" + tag, 0) == 0) {
			PlayerPrefs.SetInt ("learn_" + tag, 1);
			PlayerPrefs.Save ();
		}
		
		HideLearning (tag);
	}

	private void HideLearning(string name){
		// Finds the object by name, so the object's name must match the tag used for its flag.
		GameObject obj = GameObject.Find(name);
		if (obj) {
			Destroy (obj);
		}
	}
}
