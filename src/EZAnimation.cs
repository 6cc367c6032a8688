/*
 * Declares shared delegate signatures for drag-and-drop, keyboard commit, value change, pointer
 * input, asset path lookup, asset loading and arena data registration. It also declares a small
 * friend item record and the phases of a drag-and-drop. These types only fix signatures and
 * layouts, and no delegate is invoked here.
 */
using System;
using UnityEngine;
using Mem = System.Runtime.InteropServices.Marshal;

public delegate void EZDragDropDelegate( EZDragDropParams parms );
public delegate void EZKeyboardCommitDelegate( IKeyFocusable control );
public delegate void EZValueChangedDelegate( IUIObject obj );
/// <summary>
/// The pointer is passed by ref, so a handler's changes reach the caller's copy.
/// </summary>
public delegate void EZInputDelegate( ref POINTER_INFO ptr );

public delegate string GUIDFromPathDelegate( string guid );
public delegate string GetAssetPathDelegate( UnityEngine.Object asset );

// 리소스 로딩 델리게이트
public delegate UnityEngine.Object AssetLoaderDelegate(string path, System.Type type);
/// <summary>
/// Receives the GameObject after it has been loaded.
/// </summary>
public delegate void AfterLoadCallbackDelegate(GameObject loadedObj);

public delegate void ArenaMobTypeDataListRegistDelegate(ArenaMobTypeDataInfo arenaMobDataInfo);
public delegate void ArenaWaveTypePcPushInfoDelegate(ArenaWavePcDataInfo typePcInfo);
public delegate void ArenaWaveTypeMobPushInfoDelegate(ArenaWaveMobDataInfo typeMobInfo);

public struct FriendItemData
{
    public int cIdx;
    public int d1;
    public int d2;
    public int d3;
    public int d4;
}

public enum EZDragDropEvent
{
	/// <summary>
	/// Numbered from 0 in declaration order, so Dropped is 6.
	/// </summary>
	Begin,
	Update,
	DragEnter,
	DragExit,
	Cancelled,
	CancelDone,
	Dropped,
}
