using UnityEngine;

/// <summary>
/// Shows either the controller or the keyboard set of control-hint objects, based on
/// InputDetectionManager's current input state. The scheme is set once in Start and again each time
/// the "controls" event fires while enabled. Any other input state leaves the objects untouched.
/// </summary>
public class ControlMappingPause : MonoBehaviour
{
    [SerializeField]
    GameObject[] controller;
    [SerializeField]
    GameObject[] keyboard;

    private void OnEnable()
    {
        EventManager.StartListening("controls", SetCorrectScheme);
    }

    private void OnDisable()
    {
        EventManager.StopListening("controls", SetCorrectScheme);
    }

    // Use this for initialization
    void Start()
    {
        SetCorrectScheme();
    }

    public void SetCorrectScheme()
    {
        switch (InputDetectionManager.instance.m_State)
        {
            case InputDetectionManager.eInputState.MouseKeyboard:
                // Both arrays are indexed with one length, so controller and keyboard objects must
                // be paired element by element and be of equal size.
                for (int i = 0; i < controller.Length; i++)
                {
                    controller[i].SetActive(false);
                    keyboard[i].SetActive(true);
                }
                break;
            case InputDetectionManager.eInputState.Controller:
                for (int j = 0; j < keyboard.Length; j++)
                {
                    controller[j].SetActive(true);
                    keyboard[j].SetActive(false);
                }
                break;
        }
    }
}
