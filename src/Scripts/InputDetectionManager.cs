using UnityEngine;

/// <summary>
/// Class keeping which kind of device the player used last
/// </summary>
public class InputDetectionManager : MonoBehaviour
{
    public enum eInputState
    {
        MouseKeyboard,
        Controller
    }

    /// <summary>
    /// Public instance to get access from other scripts
    /// </summary>
    public static InputDetectionManager instance;

    public eInputState m_State;

    /// <summary>
    /// Method invoked when this monobehaviour is first activated
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (this != instance)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Method invoked every Update: a controller button or any other key tells the device, and a change raises "controls"
    /// </summary>
    private void Update()
    {
        eInputState used = m_State;
        if (ControllerButton())
        {
            used = eInputState.Controller;
        }
        else if (Input.anyKeyDown)
        {
            used = eInputState.MouseKeyboard;
        }

        if (used != m_State)
        {
            m_State = used;
            EventManager.TriggerEvent("controls");
        }
    }

    bool ControllerButton()
    {
        for (int i = 0; i < 20; i++)
        {
            if (Input.GetKey("joystick button " + i))
            {
                return true;
            }
        }
        return false;
    }
}
