// Result codes of the shop purchase answers that the shop and charge panels name (0 is success).
public enum Packet_result
{
	result_success = (int)ResultCode.SUCCESS,
	result_not_enough_cash = (int)ResultCode.NOT_ENOUGH_CASH,
	result_player_not_exist_error = -10,
	result_item_purchase_limit_error = -210,
	result_passed_network_timeout = PacketDef.c_resultCodeConnectFailed,
}
