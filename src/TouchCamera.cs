using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Main camera controller. One finger pans over the ground plane (y = 0) and keeps a velocity
/// that decays after release; two fingers pinch the orthographic zoom. Touches are ignored while
/// a menu or dialog is open, or when they began on the UI, until every finger is lifted.
/// </summary>
public class TouchCamera : MonoBehaviour
{
    public static TouchCamera instance;
    public float minZoom = 50f;
    public float maxZoom = 600f;
    public float decay = 4f; // fraction of the pan velocity lost per second, as an exponent

    private Camera cam;
    private Vector3 velocity;
    private Vector2 lastPos;
    private float lastDist;
    private int fingers;
    private bool ignoring;

    void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        // Unscaled, so double time does not speed up the camera.
        float dt = Time.unscaledDeltaTime;
        int n = Input.touchCount;
        bool blocked = (Hud.instance != null && Hud.instance.showingMenu != null) || NavController.IsShowingDialog();
        if (blocked)
        {
            velocity = Vector3.zero;
        }
        if (n == 0)
        {
            ignoring = false;
            fingers = 0;
            if (!blocked && velocity.sqrMagnitude > 0.01f)
            {
                Move(velocity * dt);
                velocity *= Mathf.Exp(-decay * dt);
            }
            return;
        }
        if (!ignoring)
        {
            bool began = false;
            for (int i = 0; i < n; i++)
                began |= Input.GetTouch(i).phase == TouchPhase.Began;
            ignoring = blocked || (began && Hud.IsPointerOverUI());
        }
        if (ignoring)
        {
            fingers = 0;
            return;
        }

        if (n == 1)
        {
            Vector2 p = Input.GetTouch(0).position;
            Vector3 a, b;
            // The ground point under the last finger position is moved under the new one.
            if (fingers == 1 && Ground(lastPos, out a) && Ground(p, out b))
            {
                Move(a - b);
                if (dt > 0f)
                    velocity = Vector3.Lerp(velocity, (a - b) / dt, 0.5f);
            }
            lastPos = p;
            fingers = 1;
        }
        else
        {
            float dist = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            // Spreading the fingers zooms in: the view shrinks by the ratio of the distances.
            if (fingers == 2 && dist > 1f && lastDist > 1f)
                cam.orthographicSize = Mathf.Clamp(cam.orthographicSize * lastDist / dist, minZoom, maxZoom);
            lastDist = dist;
            velocity = Vector3.zero;
            fingers = 2;
        }
    }

    void Move(Vector3 d)
    {
        transform.position += new Vector3(d.x, 0f, d.z);
        // The look point stays inside the city's scroll bounds; hitting them stops the coast.
        if (City.instance != null && !PrettyCity.IsActive())
        {
            Vector3 c = LookingAtXZ();
            Vector3 k = new Vector3(Mathf.Clamp(c.x, City.instance.minScroll.x, City.instance.maxScroll.x), 0f,
                                    Mathf.Clamp(c.z, City.instance.minScroll.z, City.instance.maxScroll.z));
            if (k != c)
            {
                CenterOn(k);
                velocity = Vector3.zero;
            }
        }
    }

    /// <summary>Drops the touches in progress; they are ignored until every finger is lifted.</summary>
    public void ClearTouches()
    {
        ignoring = Input.touchCount > 0;
        fingers = 0;
    }

    public static void ClearVelocities()
    {
        if (instance != null)
            instance.velocity = Vector3.zero;
    }

    // Where the ray through a screen point meets the ground plane; false when it never does.
    static bool Ground(Vector2 screenPt, out Vector3 hit)
    {
        hit = Vector3.zero;
        Camera c = Camera.main;
        if (c == null) return false;
        Ray r = c.ScreenPointToRay(screenPt);
        if (r.direction.y > -0.0001f) return false;
        hit = r.origin - r.direction * (r.origin.y / r.direction.y);
        hit.y = 0f;
        return true;
    }

    static Vector3 GroundAt(float x, float y)
    {
        Vector3 p;
        Ground(new Vector2(x, y), out p);
        return p;
    }

    public static Vector3 LookingAtXZ() { return GroundAt(Screen.width / 2f, Screen.height / 2f); }
    public static Vector3 ScreenTopXZ() { return GroundAt(Screen.width / 2f, Screen.height); }
    public static Vector3 ScreenBotXZ() { return GroundAt(Screen.width / 2f, 0f); }

    /// <summary>Slides the camera so the screen centre looks at the point's x and z.</summary>
    public static void CenterOn(Vector3 point)
    {
        if (Camera.main == null) return;
        Vector3 c = LookingAtXZ();
        Camera.main.transform.position += new Vector3(point.x - c.x, 0f, point.z - c.z);
    }

    /// <summary>
    /// Captures the screen at the end of this frame, then calls onTaken (the caller restores any
    /// UI it hid) and onComplete with the picture. photoMode is true from the photo-mode canvas;
    /// the capture is the same either way.
    /// </summary>
    public static void StartScreenshot(Action onTaken, Action<Texture2D> onComplete, bool photoMode)
    {
        instance.StartCoroutine(instance.Capture(onTaken, onComplete));
    }

    IEnumerator Capture(Action onTaken, Action<Texture2D> onComplete)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        if (onTaken != null) onTaken();
        if (onComplete != null) onComplete(tex);
    }
}
