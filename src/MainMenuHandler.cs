/*
 * Resets the shared inspection data, saved flag and chosen items whenever the menu scene starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MainMenuHandler: MonoBehaviour
{


	void Start ()
	{
		//Clear inspection dictionary for new inspection
		MainHandler.inspectionData.Clear();
		MainHandler.savedInspection = false;
		QuestionsData.individualItemsQD.Clear();
	}

	void Update ()
	{

	}
}
