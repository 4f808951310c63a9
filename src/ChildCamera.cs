using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ChildCamera : MonoBehaviour
{
    public static Camera thisCam;
    public Blur blurEffect;
    public RenderTexture freezeTex;
    private int oMask, fMask;

    void Awake() {
        thisCam = gameObject.GetComponent<Camera>();

        oMask = thisCam.cullingMask;
        fMask = 1 << LayerMask.NameToLayer("FreezeFrame");
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnPostRender() {
        // While a non-tutorial menu is open, the frozen frame is drawn to the screen. Otherwise
        // normal culling is restored and the frame is dropped.
        if(freezeTex != null && (Hud.instance.showingMenu == null || Hud.instance.showingMenu.GetComponent<TutorialFocus>() == null)) {
            Graphics.Blit(freezeTex, null);
        }
        else {
            thisCam.cullingMask = oMask;
            if(freezeTex != null) {
                Destroy(freezeTex);
                freezeTex = null;
            }
        }
    }

    Plane[] planes, cFarPlanes;
    Plane nearPlane, farPlane;
    float nearDist, farDist;

    void LateUpdate() {
        thisCam.orthographicSize = Camera.main.orthographicSize;

        planes = GeometryUtility.CalculateFrustumPlanes(thisCam);
        nearPlane = planes[4];// this plane will represent the camera's near distance.
        farPlane = planes[5];// this plane will represent the camera's far distance.

        if(City.instance != null) {
            //set the near and far distances for each layer's camera.
            //each layer has a differnet offset that takes large objects into account so they don't pop in and out early.

            farDist = farPlane.GetDistanceToPoint(TouchCamera.ScreenTopXZ() + new Vector3(0, -300, 0));
            // Pulls the far clip plane in to 300 units below the top screen edge's ground point.
            // The near plane below is moved out to 800 above the bottom edge's point.
            thisCam.farClipPlane -= farDist;

            Vector3 testPt = TouchCamera.ScreenBotXZ();
            // A zero bottom point is taken as no hit, so the city's minimum scroll point is used
            // instead.
            if(testPt == Vector3.zero && City.instance != null) testPt = City.instance.minScroll;
            nearDist = nearPlane.GetDistanceToPoint(testPt + new Vector3(0, 800, 0));
            thisCam.nearClipPlane += nearDist;
        }

        if(Hud.instance.showingMenu != null) {
            // A frame is captured once per menu opening, at half resolution with blur enabled.
            // Culling is then set to nothing so the live scene stops rendering behind the menu.
            if(freezeTex == null && Hud.instance.showingMenu.GetComponent<TutorialFocus>() == null) {
            	blurEffect.enabled = true;
                freezeTex = new RenderTexture(Screen.width/2, Screen.height/2, 32, RenderTextureFormat.RGB565);
                thisCam.targetTexture = freezeTex;
                thisCam.Render();
                thisCam.targetTexture = null;

                thisCam.cullingMask = 0;
                blurEffect.enabled = false;
            }
        }
        else {
            thisCam.cullingMask = oMask;
            if(freezeTex != null) {
                Destroy(freezeTex);
                freezeTex = null;
            }
        }
    }
}
