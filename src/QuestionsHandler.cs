using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;


/// <summary>
/// Shows one question at a time for the current subCat, and advances on each yes/no choice from the
/// dropdown.
/// </summary>
public class QuestionsHandler: MonoBehaviour
{
	// Ref to Dropdown component
	public Dropdown myDropdown;
	// Ref to Question Text
	public Text Question;
	public Text Heading;
	private QuestionsData questionsData;
	/// <summary>
	/// Current question number. It starts at 1 to match the first dictionary key and only ever goes
	/// up.
	/// </summary>
	private int q = 1;
	void Start ()
	{

		// Add listener for onValueChanged event when Dropdown value changes
		myDropdown.onValueChanged.AddListener (delegate {myDropdownValueChangedHandler (myDropdown); });
		//Check if QuestionsData class is exist,if not create a new instance
		if (questionsData == null )
			questionsData = new QuestionsData();
		// Intitalize Question text
		Heading.text = MainMenu.mainCat.ToString().Remove(0,4).Replace("_"," ")+" | "+ MainMenu.subCat.ToString().Replace("_"," ");
		Debug.Log("Heading "+Heading);
		// subCat names such as Bus_Exterior do not match any category key in GetQuestion, so this
		// lookup depends on that mismatch.
		Question.text = questionsData.GetQuestion (MainMenu.subCat.ToString(), q.ToString());
		Debug.Log("Question "+Question);
	}

	// method to handle YES NO selection from QuestionsPanel
	void myDropdownValueChangedHandler (Dropdown target)
	{
		// check if end of list of Questions is reached?
		string nextQuestion = questionsData.GetQuestion (MainMenu.subCat.ToString(), q.ToString());
		// The check reads question q, and q is already the next question after the last answer. So
		// finishing the last question shows the sentinel text, and the next dropdown change
		// returns to the menu.
		if (nextQuestion == "Key not found.")
		{
			// load main menu
			MainMenu.LoadScene(MainMenu.MenuScene);
			// Set isMainMenuVisible to true
			MainMenu.isMainMenuVisible = true;
			// Clear Question Text
			Question.text = string.Empty;
		}
		else 
		{
			Debug.Log ("selected: " + target.value);
			switch (target.value)
			{
				// Index 0 is the placeholder option. Resetting to it below fires this handler
				// again, and this case makes that repeat call do nothing.
				case (0):
					break;
				case (1):
					logAnswer("yes");
					q++;
					Question.text = questionsData.GetQuestion (MainMenu.subCat.ToString(), q.ToString());
					Debug.Log(MainMenu.subCat.ToString()+" and "+q.ToString());
					break;
				case (2):
					logAnswer("no");
					q++;
					Question.text = questionsData.GetQuestion (MainMenu.subCat.ToString(), q.ToString());
					Debug.Log(MainMenu.subCat.ToString()+" and "+q.ToString());
					break;
			}
			// reset the selection index to first '---Select---' option
			SetDropdownIndex (0);
		}
	}

	//Log Answer YES or NO
	public void logAnswer(string answer)
	{
	}

	/// <summary>
	/// Unity never calls a method named Destroy on its own, so this runs only if some other code
	/// calls it.
	/// </summary>
	void Destroy ()
	{
		// Remove listener for onValueChanged event when Dropdown value changes
		myDropdown.onValueChanged.RemoveAllListeners ();
	}

	public void SetDropdownIndex (int index)
	{
		myDropdown.value = index;
	}
}//End of Class
