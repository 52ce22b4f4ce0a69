using UnityEngine;

/// <summary>
/// Root of a scene: Escape goes to OnPressEscape, and the application going to the background or
/// coming back goes to OnPause and OnResume.
/// </summary>
public abstract class BaseScene : MonoBehaviour
{
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPressEscape();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OnPause();
        }
        else
        {
            OnResume();
        }
    }

    protected abstract void OnPause();

    protected abstract void OnResume();

    protected abstract void OnPressEscape();
}
