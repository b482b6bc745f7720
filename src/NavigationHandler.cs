/*
 * Routes menu buttons through a loading scene, picking the target from the sign-in state or a
 * given name and parking it in a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Auth;

public class NavigationHandler : MonoBehaviour
{
	/// <summary>
	/// Static so it survives the Single-mode load, which unloads every open scene including this
	/// one.
	/// </summary>
	public static string SceneToLoadAsync = string.Empty;


	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	}
  public void GetSceneByLoggedIn()
	{
		if(SignInHandler.LoggedIn)
		{
			SceneToLoadAsync = "BusAR-4-BusInspection";
		} else
		{
			SceneToLoadAsync = "BusAR-3-SignIn";
		}

		SceneManager.LoadScene("BusAR-6-Loading", LoadSceneMode.Single);
	}

	public void GetSceneByLoggedIn2()
	{
		if(SignInHandler.LoggedIn)
		{
			SceneToLoadAsync = "BusAR-2-Saved";
		} else
		{
			SceneToLoadAsync = "BusAR-3-SignIn";
		}

		SceneManager.LoadScene("BusAR-6-Loading", LoadSceneMode.Single);
	}

	public void GetScene(string scene)
	{
		SceneToLoadAsync = scene;
		SceneManager.LoadScene ("BusAR-6-Loading",LoadSceneMode.Single);
	}
}
