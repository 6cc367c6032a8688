// Stand-in for the sprite UI plug-in (EZ GUI style): its interfaces and small value types.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IUIListObject : IUIObject
{
	object Data { get; set; }
	bool selected { get; set; }
	void UpdateCamera();
}

public interface IKeyFocusable { }

public delegate void UITextBankLoadCB(string text);

// the text bank labels load their line from, by its key (the game's UI string table)
public interface IUITextBank
{
	void LoadText(int code, UITextBankLoadCB callback);
}

public interface IUIFontBank { }

public interface IUISoundBank { }

public interface ITextLoadable
{
	void InitTextFromTable(IUITextBank textbank);
}

public struct POINTER_INFO { }

public struct EZDragDropParams { }
