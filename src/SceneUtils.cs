using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;
using HSGlobals;
using HyperSentinel.Localization;

public static class SceneUtils
{
    private static GameObject _prompt;
    private static float _timeScaleBeforePrompt = 1f;

    // English is always loaded; the machine's language is used when its text is shipped.
    public static void LoadLocalizations()
    {
        string locale = LocalizationManager.PrepareCountryCode(PlatformServiceManager.GetLanguageCode());
        LocalizationManager.Instance.LoadLocalizedText("en-gb");
        LocalizationManager.Instance.LoadLocalizedText(locale);
        LocalizationManager.Instance.CurrentLocale = locale;
    }

    public static void RefreshGamertag(string name)
    {
        Debug.Log("Signed in as " + name);
    }

    // Shows a message over the game, freezes it and holds off game input until a press or
    // CancelSystemPrompt removes it; a press then loads sceneName, if one is given.
    public static void SystemPrompt(string message, string button, string sceneName)
    {
        CancelSystemPrompt();
        Debug.Log("SystemPrompt: " + message);

        _prompt = new GameObject("SystemPrompt");
        Camera cam = CameraHelper.GetSceneCamera();
        if (cam != null)
            _prompt.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 0f);
        AddPromptText(message, 20f);
        if (!string.IsNullOrEmpty(button))
            AddPromptText(button, -20f);
        _prompt.AddComponent<PromptDismiss>().SceneName = sceneName;
        GameGlobals.IsSystemPromptDisplayed = true;
        _timeScaleBeforePrompt = Time.timeScale;
        GameHelper.SetTimeScale(0f);
    }

    public static void CancelSystemPrompt()
    {
        if (_prompt != null)
        {
            Debug.Log("SystemPrompt cancelled");
            Object.Destroy(_prompt);
            GameHelper.SetTimeScale(_timeScaleBeforePrompt);
        }
        _prompt = null;
        GameGlobals.IsSystemPromptDisplayed = false;
    }

    public static float DistanceBetweenObjects(GameObject a, GameObject b)
    {
        return Vector2.Distance(a.transform.position, b.transform.position);
    }

    private static void AddPromptText(string text, float y)
    {
        Rect rect;
        GameObject line = Charset.Instance.GetStringAsSprite(text, out rect, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.HUD);
        line.transform.parent = _prompt.transform;
        line.transform.localPosition = new Vector3(0f, y, 0f);
    }

    private class PromptDismiss : MonoBehaviour
    {
        public string SceneName;

        // Starts as held, so the press that opened the prompt must be let go first.
        private bool _wasDown = true;

        void Update()
        {
            bool down = Input.anyKey || InputManager.ActiveDevice.AnyButton.IsPressed;
            if (down && !_wasDown)
            {
                // Input stays held off for the rest of this frame, until the object is gone.
                Destroy(gameObject);
                if (!string.IsNullOrEmpty(SceneName))
                    SceneManager.LoadScene(SceneName);
            }
            _wasDown = down;
        }

        void OnDestroy()
        {
            // A scene change that takes the prompt away also ends it.
            if (_prompt == null || _prompt == gameObject)
            {
                _prompt = null;
                GameGlobals.IsSystemPromptDisplayed = false;
                GameHelper.SetTimeScale(_timeScaleBeforePrompt);
            }
        }
    }
}
