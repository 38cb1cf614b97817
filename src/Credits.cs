using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
    JoystickInput joystickInput;

    // Start is called before the first frame update
    void Start()
    {
        joystickInput = new JoystickInput(1);
    }

    // Update is called once per frame
    void Update()
    {
        // Only controller 1's A button returns to scene 0.
        if (Input.GetKeyDown(joystickInput.A))
        {
            SceneManager.LoadScene(0);
        }
    }
}
