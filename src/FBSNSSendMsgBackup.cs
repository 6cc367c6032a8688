/*
 * Plain holder for the three arguments of a SendSNSMessage call: receiver id, text and message
 * type.
 */
using UnityEngine;

public class FBSNSSendMsgBackup
{
	public string receiverID;
	public string message;
	public SendMsg_type msgType;
}
