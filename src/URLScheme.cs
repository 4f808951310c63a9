/*
 * Delivers an incoming URL string to one registered callback by two routes: a direct onOpenUrl
 * message, or a URL left under the "URLScheme_url" PlayerPrefs key. The stored URL is read,
 * deleted and passed on when the callback is set and each time the app resumes. Outside the
 * editor, setting the callback first creates a persistent host object, so that messages and pause
 * events have a receiver.
 */
using UnityEngine;

public class URLScheme : MonoBehaviour
{
    public static URLScheme instance;
	public static string URLPrefix = "bitcity";
	private static GameObject _go;

	private static void RefChecks()
	{
		if (_go == null)
		{
			_go = new UnityEngine.GameObject("URLScheme");
			DontDestroyOnLoad(_go);
			instance = _go.AddComponent<URLScheme>();
		}
	}

    private static System.Action<string> _urlCallback;
    public static void SetCallback(System.Action<string> cback)
    {
        if (!Application.isEditor)
            RefChecks();
        _urlCallback = cback;
        checkUrl();
    }

    public void onOpenUrl(string msg)
    {
        if (!Application.isEditor)
        {
            //bitcity://campaign=fb
            Debug.Log("URLScheme: onOpenUrl:" + msg);
            if (_urlCallback != null)
                _urlCallback(msg);
        }
    }

	private static void checkUrl()
	{
        if (_urlCallback == null)
            return;
		Debug.Log("URLScheme: CheckURL:" + PlayerPrefs.GetString("URLScheme_url"));
        if (PlayerPrefs.HasKey("URLScheme_url"))
        {
            string url = PlayerPrefs.GetString("URLScheme_url");
            // Deleting the key before invoking the callback makes each stored URL fire at most
            // once.
            PlayerPrefs.DeleteKey("URLScheme_url");
			PlayerPrefs.Save();
            if (url != null)
                _urlCallback(url);
        }
	}

	private void OnApplicationPause(bool pauseStatus)
	{
        if (!Application.isEditor)
        {
            Debug.Log("URLScheme: OnApplicationPause:" + pauseStatus);
            if (!pauseStatus)
            {
                checkUrl();
            }
        }
	}
}
