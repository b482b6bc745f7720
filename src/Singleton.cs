using UnityEngine;

/// <summary>
/// Base class of the app's single-instance scripts (MainHandler, QuestionsData,
/// TMP_TextSelector_C); QuestionsData is also created with new.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}
