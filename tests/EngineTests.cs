/*
 * Checks that a runtime providing the UnityEngine types behaves like Unity. It covers the order of
 * lifecycle callbacks and coroutine resumes, destroys taking effect at frame end, prefab loading
 * and instantiation, camera projection against raycasts, and transform parenting and rotations.
 * Runtime.RunFrame steps one frame of the given length. Recorder writes every callback into one
 * static list that the lifecycle test reads back by position. The test class constructor resets
 * the runtime, and xUnit builds a new instance for each test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Recorder : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all Recorders and survives between tests. The lifecycle test
    /// clears it first.
    /// </summary>
    public static List<string> calls = new List<string>();
    void Awake() { calls.Add("Awake"); }
    void OnEnable() { calls.Add("OnEnable"); }
    /// <summary>
    /// The coroutine starts inside Start, so its first step "co0" runs right away, before the first
    /// Update.
    /// </summary>
    void Start() { calls.Add("Start"); StartCoroutine(Steps()); }
    void Update() { calls.Add("Update"); }
    void LateUpdate() { calls.Add("LateUpdate"); }
    void OnDestroy() { calls.Add("OnDestroy"); }
    IEnumerator Steps()
    {
        calls.Add("co0");
        yield return null;
        calls.Add("co1");
        yield return new WaitForSeconds(1f);
        calls.Add("co2");
        yield return new WaitForEndOfFrame();
        calls.Add("co3");
    }
}

public class EngineTests
{
    /// <summary>
    /// Runs before each test, because xUnit creates a new instance for every test.
    /// </summary>
    public EngineTests() { Runtime.Reset(); }

    [Fact]
    public void LifecycleRunsInUnityOrderAndDestroyHappensAtFrameEnd()
    {
        Recorder.calls.Clear();
        var go = new GameObject("r");
        go.AddComponent<Recorder>();
        // Awake and OnEnable run inside AddComponent, before any frame runs.
        Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.calls);
        Runtime.RunFrame(0.1f);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "co0", "Update", "LateUpdate" }, Recorder.calls);
        Runtime.RunFrame(0.1f);
        // In the second frame, the step after "yield return null" resumes after Update and before
        // LateUpdate.
        Assert.Equal(new[] { "Update", "co1", "LateUpdate" }, Recorder.calls.GetRange(6, 3));
        Time.timeScale = 2f;   // WaitForSeconds counts scaled time: 1 s passes in 5 frames of 0.1 s
        for (int i = 0; i < 4; i++) Runtime.RunFrame(0.1f);
        // The wait began in frame 2. Four frames of 0.2 s scaled time make 0.8 s, short of 1 s.
        Assert.DoesNotContain("co2", Recorder.calls);
        Runtime.RunFrame(0.1f);
        // The fifth frame reaches 1.0 s. The WaitForEndOfFrame step then resumes after LateUpdate
        // in that same frame.
        Assert.Equal(new[] { "Update", "co2", "LateUpdate", "co3" }, Recorder.calls.GetRange(Recorder.calls.Count - 4, 4));
        Object.Destroy(go);
        // Destroy is deferred, so the object is still alive in this frame.
        Assert.True(go != null);
        Runtime.RunFrame(0.1f);
        Assert.True(go == null);
        // The destroyed object still gets its Update and LateUpdate in that last frame, and then
        // OnDestroy runs.
        Assert.Equal(new[] { "Update", "LateUpdate", "OnDestroy" }, Recorder.calls.GetRange(Recorder.calls.Count - 3, 3));
    }

    [Fact]
    public void InstantiatedPrefabBindsAndRemapsReferencesIntoTheClone()
    {
        var asset = (GameObject)Resources.Load("Prefabs/progress");
        var clone = (GameObject)Object.Instantiate(asset);
        var prog = clone.GetComponent<Progress>();
        Assert.Equal("progress(Clone)", clone.name);
        // The clone's fill reference points into the clone's own hierarchy, not into the asset.
        Assert.True(prog.fill.transform.IsChildOf(clone.transform));
        prog.SetProgress(0.5f);
        Assert.Equal(5f, prog.fill.transform.localScale.x, 3);
        // Changing the clone's fill (0.5 gives scale 5) leaves the asset's fill at 0.
        Assert.Equal(0f, asset.GetComponent<Progress>().fill.transform.localScale.x, 3);
        Assert.Contains(clone, Runtime.SceneRoots());
        // Only the clone is placed in the scene. The loaded asset is not.
        Assert.DoesNotContain(asset, Runtime.SceneRoots());
        // A path with no file is a blank model: a root and a child with a mesh and a renderer.
        var model = (GameObject)Resources.Load("Prefabs/32x001");
        Assert.NotNull(model.GetComponentInChildren<MeshFilter>().sharedMesh);
        Assert.NotNull(model.GetComponentInChildren<MeshRenderer>());
    }

    [Fact]
    public void ScreenPointOfAWorldPointRaysBackOntoItsCollider()
    {
        var cam = new GameObject("cam").AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 200;
        cam.transform.position = new Vector3(-300, 400, -300);
        cam.transform.rotation = Quaternion.Euler(30, 45, 0);
        var near = new GameObject("near").AddComponent<BoxCollider>();
        near.size = new Vector3(10, 10, 10);
        near.transform.position = new Vector3(20, 0, 40);
        near.transform.rotation = Quaternion.Euler(0, 30, 0);
        var far = new GameObject("far").AddComponent<BoxCollider>();
        far.size = new Vector3(10, 10, 10);
        // "far" sits 50 units further along the camera's forward, on the same ray as "near" but
        // behind it.
        far.transform.position = near.transform.position + cam.transform.forward * 50;
        Assert.Same(cam, Camera.main);

        Vector3 screen = cam.WorldToScreenPoint(near.transform.position);
        Vector3 vp = cam.WorldToViewportPoint(near.transform.position);
        // Viewport x equals screen x divided by the screen width.
        Assert.Equal(screen.x / Screen.width, vp.x, 3);
        RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screen));
        // RaycastAll returns the hits nearest first.
        Assert.Equal(new[] { "near", "far" }, System.Array.ConvertAll(hits, h => h.collider.name));
        Assert.True(Physics.Raycast(cam.ScreenPointToRay(screen), out RaycastHit hit));
        Assert.Equal("near", hit.transform.name);
        near.gameObject.SetActive(false);
        // An inactive object's collider is skipped, so "far" becomes the first hit.
        Assert.Equal("far", Physics.RaycastAll(cam.ScreenPointToRay(screen))[0].collider.name);
    }

    [Fact]
    public void TransformsKeepWorldPlacementWhenReparented()
    {
        var parent = new GameObject("p").transform;
        parent.position = new Vector3(10, 0, 0);
        parent.rotation = Quaternion.Euler(0, 90, 0);
        var child = new GameObject("c").transform;
        child.position = new Vector3(10, 0, 5);
        // Passing true keeps the world position (10, 0, 5) and changes only the local values.
        child.SetParent(parent, true);
        Assert.Equal(10f, child.position.x, 3);
        Assert.Equal(5f, child.position.z, 3);
        child.SetParent(parent, false);
        child.localPosition = new Vector3(0, 0, 1);
        child.localRotation = Quaternion.identity;
        Assert.Equal(11f, child.position.x, 3);        // local forward of a 90° yaw is world +x
        child.Translate(0, 0, 1);
        // Translate moves in local space by default, so the step follows the parent's rotated
        // forward, which is world +x.
        Assert.Equal(12f, child.position.x, 3);
        Assert.True(child.IsChildOf(parent));
        var q = Quaternion.Euler(30, 45, 10);
        // Euler angles survive a round trip through the quaternion to within 2 decimals.
        Assert.Equal(30f, q.eulerAngles.x, 2);
        Assert.Equal(45f, q.eulerAngles.y, 2);
        Assert.Equal(10f, q.eulerAngles.z, 2);
        Vector3 dir = new Vector3(1, -2, 3).normalized;
        // LookRotation turns forward onto the given direction.
        Assert.True((Quaternion.LookRotation(dir) * Vector3.forward - dir).magnitude < 1e-4f);
    }
}
