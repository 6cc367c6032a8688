/*
 * Declares the callback signatures passed around for asset and icon loading, network replies,
 * login and logout, mail, friends, charging, loading tips and mob spawning. Each is only a type,
 * so what a callback does is decided by the code that invokes it.
 */
using UnityEngine;

public delegate void AfterCreateCallBack(GameObject obj, object boxingObj);
public delegate void ChargeCB(int shopCode);
public delegate void CompleatLogOutCB();
public delegate void CompleatUnregistCB();
public delegate void CompleteMessageSend(int resultCode, string message);
/// <summary>
/// The only delegate here that returns a value. If several handlers are combined into one instance,
/// invoking it yields only the last handler's bool.
/// </summary>
public delegate bool DisappearCallBack(BaseCharInfo charInfo);
public delegate void FriendInfoBtnCallBack(int cIdx, Friend friend);
public delegate void GetFriendsCB();
public delegate void IconDataLoadCompleatCB(UnityEngine.Object obj);
public delegate void ItemTextBakerCallback(ItemTextBaker.Result result);
public delegate void LazerGrowEndCB();
public delegate void LoadPackageFromFileCompleatCB(AssetBundle bundle);
internal delegate void LoadSceneDataEndCB();
public delegate void LoadingTipCB(string text);
public delegate void LoadingTipIDListCB(int[] code);
public delegate void LoginSuccessCB();
public delegate void MailListGetTokenCB(IUIListObject listItem, int postIdx, RecvMailTokenType type, int amount);
public delegate void MailListItemCB(IUIListObject listItem, int postIdx);
public delegate void MobGenRecordRegistWaveDelegate(float eventTime, MobGenXmlElementWave r);
public delegate void MobIDRegistDelegate(int npcID);
public delegate void MsgBtnCB();
public delegate void PcDataLoadCompleatCB(UnityEngine.Object obj);
public delegate void PcTextureLoadCallBack(UnityEngine.Object obj, object loadval);
/// <summary>
/// recvData is typed as object, so a handler must cast it back to a concrete type before reading
/// it.
/// </summary>
public delegate void RecvCallBack(object recvData, int resultCode);
