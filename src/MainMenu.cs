/*
 * Drives the bus main menu: Start hides the top navigation and info bar, SubmitBusInfo brings them
 * back and raises the safety-devices canvas, and LoadSubMenu raises or lowers that canvas by menu
 * item. Static fields carry the chosen category, subcategory and menu flags across scene loads for
 * the question screens to read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
 





public class MainMenu : MonoBehaviour
{
	public Canvas MainMenuCanvas;
	public Canvas SelectBusMenuCanvas;
	public Canvas SafetyDevices;
	public Button but1;
	public GameObject TopNav;
	public GameObject InfoBar;

	/// <summary>
	/// Static, so the value outlives this component; the question screen sets it to true when it
	/// returns to the menu.
	/// </summary>
	public static bool isMainMenuVisible;
	public static bool isAboutScreenVisible;
	private static bool isInfoScreenVisible = false;
	/// <summary>
	/// The question screen drops the first four characters of a name and turns underscores into
	/// spaces for its heading, so Main_Engine becomes " Engine".
	/// </summary>
	public enum MainCategories {Main_Safety_Devices, Main_Engine, Main_Inside_The_Bus, Main_Lights, Main_Brakes, Main_Special_Needs};
	public enum SubCategories {Bus_Exterior, Tires, Safety_Devices,Mirrors, Engine, Leaks, Belts_and_Hoses, Safety_Equiptment, Passenger_Entry,Emergency_Exits,Mirrors_Inside,Windshield, Gauges, Warning_Lights, Control_Panel, DriverKit, Live_Communication, Lights, Safety_Lights, Interior_Lights, Brakes, Air_Leakage, Service_Brake, Special_Needs, Under_Hood_Fire_Extinguisher}
	public static MainCategories mainCat;
	public static SubCategories subCat;
	public const string MenuScene = "BusAR-1-Menu";
	public const string LoadingScene= "BusAR-2-Loading";
	private static Dictionary<string, int> bx;

	void Start ()
	{

		TopNav.SetActive (false);
		InfoBar.SetActive (false);

		

	}
	/// <summary>
	/// Static so other screens can return to the menu without holding a MainMenu instance.
	/// </summary>
	public static void LoadScene(string scene)
	{
			SceneManager.LoadScene(scene);
	}
	public void SubmitBusInfo(){
			TopNav.SetActive (true);
			InfoBar.SetActive (true);
			SafetyDevices.sortingOrder = 1;
	}	
	
	/// <summary>
	/// Raises the safety-devices canvas for its own item and lowers it for the others; unknown
	/// names leave the sorting order as it is.
	/// </summary>
	public void LoadSubMenu(string itemSelected){
			switch(itemSelected) 
			{
					case "SafetyDevices": 
							SafetyDevices.sortingOrder = 1;
							break;
					case "Engine": 
							SafetyDevices.sortingOrder = -1;
							break;
					case "InsideTheBus": 
							SafetyDevices.sortingOrder = -1;
							break;
					case "Lights": 
							SafetyDevices.sortingOrder = -1;
							break;									
					case "Brakes": 
							SafetyDevices.sortingOrder = -1;
							break;
					case "SpecialNeeds": 
							SafetyDevices.sortingOrder = -1;
							break;
					case "NewBus": 
							SafetyDevices.sortingOrder = -1;
							break;
			}
	}	

	public void TogglEngineTransparency() {

			
	}	
}
