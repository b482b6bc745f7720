using UnityEngine;

public class spinner : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rotates 90 degrees per second about Z regardless of frame rate, so a full turn takes 4
        // seconds.
        transform.Rotate(Vector3.forward, 90 * Time.deltaTime);
    }
}
