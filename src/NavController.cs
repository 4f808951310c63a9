using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog queue: one dialog open at a time on the HUD canvas, the rest wait in order.
/// </summary>
public static class NavController
{
	// The head is the open dialog's stub.
	static List<DlgStub> queue = new List<DlgStub>();
	static DialogController current;

	public static void ShowDialog(string title, string body, string leftOption = "", string rightOption = "OK", Action<int, DlgStub> onSelect = null, object data = null, string modelPath = null)
	{
		queue.Add(new DlgStub(title, body, leftOption, rightOption, onSelect, data, modelPath));
		if (current == null)
		{
			OpenNext();
		}
	}

	public static bool IsShowingDialog()
	{
		return current != null;
	}

	public static DialogController CurrentDialog()
	{
		return current == null ? null : current;
	}

	/// <summary>
	/// Called by the open dialog once dismissed: drops it and opens the next.
	/// </summary>
	public static void DequeueDialog()
	{
		if (queue.Count > 0)
		{
			queue.RemoveAt(0);
		}
		current = null;
		OpenNext();
	}

	/// <summary>
	/// Closes the open dialog at once with no callback (its dismiss coroutine dies with it) and
	/// opens the next.
	/// </summary>
	public static void ClearCurrentDialog()
	{
		if (current == null) return;
		current.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(current.gameObject);
		DequeueDialog();
	}

	static void OpenNext()
	{
		if (queue.Count == 0) return;
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Dialog"));
		if (Hud.instance != null)
		{
			obj.transform.SetParent(Hud.instance.gameObject.transform, false);
		}
		current = obj.GetComponent<DialogController>();
		current.LoadStub(queue[0]);
	}
}
