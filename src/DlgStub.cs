/*
 * Holds the text, optional model path, extra data and selection callback for one dialog.
 */
using System;

public class DlgStub
{
	public string title;

	public string body;

	public string leftOption;

	public string rightOption;

	public string modelPath;

	public object data;

	public event Action<int, DlgStub> onSelection;

	public DlgStub(string title, string body, string leftOption, string rightOption, Action<int, DlgStub> onSelect, object data, string mPath)
	{
		this.title = title;
		this.body = body;
		this.leftOption = leftOption;
		this.rightOption = rightOption;
		onSelection = onSelect;
		this.data = data;
		modelPath = mPath;
	}

	public void InvokeSelection(int btnIndex)
	{
		// With no handler attached a selection is ignored; otherwise the handler gets the button
		// index and this stub.
		if (onSelection != null)
		{
			onSelection(btnIndex, this);
		}
	}
}
