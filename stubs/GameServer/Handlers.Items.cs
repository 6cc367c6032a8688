// The game server's stand-in: inventory, shops, billing, treasure boxes and evolution gubuns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class LocalGameServer
	{
		private object GetInven(Call c)
		{
			return new[] { Inven(c.User, c.Char) };
		}

		private object InvenAction(Call c)
		{
			ReqInvenActionData req = c.Data<ReqInvenActionData>();
			Character ch = c.NeedChar();
			if (req.reqType == InvenActionType.sort)
			{
				int order = 0;
				foreach (Item i in c.User.Bag.OrderBy(i => i.Code).ToList())
					i.Order = order++;
				return new[] { new RecvInvenActionData() };
			}
			Item item = c.NeedItem(req.invenIdx);
			int result = item.Iid;
			switch (req.reqType)
			{
				case InvenActionType.equip:
					if (item.EquipCIdx != 0)
						return Fail(ItemDiff);
					foreach (Item worn in c.User.Items.Where(i => i.EquipCIdx == ch.CIdx && i.Order == req.seq))
						worn.EquipCIdx = 0;
					item.EquipCIdx = ch.CIdx;
					item.Order = req.seq;
					break;
				case InvenActionType.unequip:
					if (item.EquipCIdx != ch.CIdx)
						return Fail(ItemDiff);
					if (c.User.Bag.Count() >= c.User.InvenMax)
						return Fail(InvenFull);
					item.EquipCIdx = 0;
					item.Order = c.User.Items.Count;
					break;
				case InvenActionType.sell:
					int count = Math.Max(1, req.seq);
					if (item.EquipCIdx != 0 || count > item.Pcs)
						return Fail(ItemDiff);
					Take(c.User, item, count);
					result = c.User.Leaf += ServerState.Catalog[item.Code][0] * count;
					break;
				case InvenActionType.use:
					Take(c.User, item, 1);
					result = item.Pcs;
					break;
				case InvenActionType.inchen:
					if (item.Level >= 10 || (req.seq < -100 && !c.User.Items.Any(i => i.Code == (req.seq == -200 ? 600006 : 600005))))	// -100: the tutorial's, needing no stone
						return Fail(NoLevelUp);
					result = ServerState.Catalog[item.Code][4];
					c.Pay(0, result);
					item.Level++;
					item.LvUpCount++;
					break;
				case InvenActionType.reset_inchen:
					if (req.seq == -200)
						return Fail(NotExistItem);
					result = c.Pay(1, State.ItemResetCaramel);
					item.Level = item.LvUpCount = item.Vested = 0;
					break;
				default:
					return Fail(BadRequest);
			}
			return new[] { new RecvInvenActionData { invenResult = result, invenIdx = item.Iid } };
		}

		private object ShopList(Call c)
		{
			return State.Shop.Select(s => new RecvShopListData
			{
				shopIdx = s.ShopIdx, itemCode = s.ItemCode, category = s.Category, pcs = s.Pcs, cashType = s.CashType, price = s.Price, ectLevel = s.Level, rcmd = s.Recommended,
			}).ToArray();
		}

		private object ShopBuy(Call c)
		{
			int shopIdx = c.Data<ReqShopBuyData>().shopIdx;
			ShopEntry s = State.Shop.Find(o => o.ShopIdx == shopIdx);
			if (s == null)
				return Fail(NotExistItem);
			Item item = c.Buy(s.CashType, s.Price, s.ItemCode, s.Pcs);
			return new[] { new RecvShopBuyData { cashType = s.CashType, price = s.Price, shopIdx = s.ShopIdx, invenIdx = item.Iid, pcs = item.Pcs } };
		}

		private object CashShopList(Call c)
		{
			return State.CashShop.Select(s => new CashItemInfo { shopCode = s.ShopCode, type = s.Type, pcs = s.Pcs, cashType = s.CashType, pid = s.Pid, Price = s.Price, pid2 = s.Pid, Price2 = s.Price }).ToArray();
		}

		// Only leaf- or caramel-paid goods are sold here; goods for money go through billStart / billEnd.
		private object CashShopBuy(Call c)
		{
			int shopCode = c.Data<ReqCashShopBuy>().shopCode;
			CashEntry s = State.CashShop.Find(o => o.ShopCode == shopCode);
			try
			{
				if (s == null)
					return Fail(NotExistItem);
				c.Pay((int)s.CashType, s.Price);
			}
			catch (Refused refused)
			{
				return Fail(refused.Code, new[] { Balances(c, refused.Code) });
			}
			switch (s.Type)
			{
				case ChargeType.Caramel: c.User.Caramel += s.Pcs; break;
				case ChargeType.Leaf: c.User.Leaf += s.Pcs; break;
				case ChargeType.Ticket: c.User.Ticket += s.Pcs; break;
				case ChargeType.Key: c.User.ArenaKey += s.Pcs; break;
				case ChargeType.Stamina: c.NeedChar().Stamina += s.Pcs; break;
			}
			return new[] { Balances(c, Success) };
		}

		// The price goes by the expansions made (InventoryCtrler's lock row): InvenExpandLeaf in leaf, then InvenExpandCaramel.
		private object InvenExpand(Call c)
		{
			int step = (c.User.InvenMax - State.InvenStart) / State.InvenExpandStep, costType = step < State.InvenExpandLeaf.Length ? 0 : 1, balance;
			try { balance = c.Pay(costType, costType == 0 ? State.InvenExpandLeaf[step] : State.InvenExpandCaramel); }
			catch (Refused) { return Fail(-4); }
			c.User.InvenMax += State.InvenExpandStep;
			return new[] { new RecvInventoryExpand { invenResult = balance, costType = costType } };
		}

		// An order is opened, but no store here ever pays it: billEnd refuses and grants nothing.
		private object BillStart(Call c)
		{
			ReqBillingStart req = c.Data<ReqBillingStart>();
			if (!State.CashShop.Any(s => s.ShopCode == req.shopCode && s.CashType == PaymentType.Cash))
				return Fail(NotExistItem);
			int order = State.NextOrder++;
			c.User.Orders[order] = req.shopCode;
			return new[] { new RecvBillingStart { orderIdx = order } };
		}

		private object BillEnd(Call c)
		{
			c.Data<ReqBillingEnd>();
			return Fail(Unpaid, new[] { new RecvBillingEnd { caramel = c.User.Caramel, leaf = c.User.Leaf } });
		}

		// The box is the bag item boxIdx (the tooltip), or with boxIdx 0 (the box menu) a bag box of code bCode, opened by the character
		// of the job the request names; opening spends it and an arena key, unless a key coupon pays (isKey). Into a full bag the menu's
		// open (which reads -300 as opened) sends the reward to the mailbox; the tooltip's (which reads it as not opened) is refused.
		private object BoxOpen(Call c)
		{
			ReqTreasureOpen req = c.Data<ReqTreasureOpen>();
			Item box = req.boxIdx > 0 ? c.NeedItem(req.boxIdx) : c.User.Items.Find(i => i.Code == req.bCode && i.EquipCIdx == 0) ?? throw new Refused(NotExistItem, null);
			if (box.Code != req.bCode || box.EquipCIdx != 0)
				return Fail(ItemDiff);
			if (req.jobCode != c.NeedChar().Job)
				return Fail(NoChar);
			if (req.isKey == 0 && c.User.ArenaKey < 1)
				return new[] { new RecvTreasureOpen { ErrorNumber = NotEnoughKey, arenaKey = c.User.ArenaKey } };
			int code = BoxReward(c.User, req.bCode, req.jobCode);
			Take(c.User, box, 1);
			Item item = State.AddItem(c.User, code, 1);
			if (item == null && req.boxIdx > 0)
			{
				State.AddItem(c.User, box.Code, 1);
				return new[] { new RecvTreasureOpen { ErrorNumber = (int)MissionEndError.Inven_Full, arenaKey = c.User.ArenaKey } };
			}
			if (item == null)
				RewardMail(c, RecvMailType.Item, code, 1);
			c.User.ArenaKey -= req.isKey == 0 ? 1 : 0;
			Opened(c, req.bCode);
			return new[] { new RecvTreasureOpen { ErrorNumber = item == null ? (int)MissionEndError.Inven_Full : 0, arenaKey = c.User.ArenaKey, itemIdx = item == null ? 0 : item.Iid, rwItem = code, rwPcs = 1, cnt = c.User.BoxesOpened[req.bCode], lastTime = c.Now } };
		}

		// The opening combo of each code of box opened (the menu matches a notice to its box by grade = the box's code).
		private object BoxNotice(Call c)
		{
			return c.User.BoxesOpened.Select(b => new RecvTreasureNotice { grade = b.Key, cnt = b.Value, lastTime = c.User.LastBoxTime[b.Key] }).ToArray();
		}

		private object BoxOpenWing(Call c)
		{
			int bCode = c.Data<ReqTreasureWingOpen>().bCode;
			int code = BoxReward(c.User, bCode, c.NeedChar().Job);
			Item item;
			try { item = c.Buy(1, State.WingBoxCaramel, code, 1); }
			catch (Refused refused) when (refused.Code == InvenFull)		// a full bag: the menu reads ErrorNumber, nothing paid
			{
				return new[] { new RecvTreasureWingOpen { ErrorNumber = (int)MissionEndError.Inven_Full, dbCash = c.User.Caramel } };
			}
			Opened(c, bCode);
			return new[] { new RecvTreasureWingOpen { dbCash = c.User.Caramel, rwItem = code, itemIdx = item.Iid } };
		}

		// A box's reward: of the catalog's items for any job or the job given (not boxes), the one that its code and its opens so far pick, so that each open gives the next.
		private static int BoxReward(Account a, int bCode, int job)
		{
			int[] codes = ServerState.Catalog.Keys.Where(k => k != 3001 && (k < 100000 || k / 1000 % 10 == job)).ToArray();	// the job's items: its digit in the thousands (ItemTable job_limit)
			return codes[Math.Abs(bCode + a.BoxesOpened.GetValueOrDefault(bCode)) % codes.Length];
		}

		private static void Opened(Call c, int bCode)
		{
			c.User.BoxesOpened[bCode] = c.User.BoxesOpened.GetValueOrDefault(bCode) + 1;
			c.User.LastBoxTime[bCode] = c.Now;
		}

		// baseItem is the evolving item's code (the panel shows it and reads its table row by it); rate in hundredths of a percent, as the panel reads it;
		// frndHelp the helpers' uIdx, comma separated.
		private object GetEvolve(Call c)
		{
			ReceiveInvenList inven = Inven(c.User, c.Char);
			EvolutionStatusData[] evolve = c.User.Evolutions.Select(e => new EvolutionStatusData
			{
				idx = e.Idx, baseItem = c.User.Items.Find(i => i.Iid == e.Iid).Code, status = EvolDone(e, c.Now) ? 1 : 0, rate = e.Rate, startTime = e.StartTime,
				frndHelp = string.Join(",", e.Helpers),
			}).ToArray();
			return new[] { new ReceiveEvolveList { inven = inven.inven, slots = inven.slots, evolve = evolve } };
		}

		// An item with an evolution result (ItemTable evolResultItem) evolves in 60 s, spending two 2001 potions.
		private object EvolStart(Call c)
		{
			Item item = c.NeedItem(c.Data<ReqEvolutionStart>().itemIdx);
			Item potion = c.User.Items.Find(i => i.Code == 2001 && i.Pcs >= 2 && i.EquipCIdx == 0);
			if (ServerState.Catalog[item.Code][2] == 0 || item.EquipCIdx != 0 || item.Vested > 1 || c.User.Evolutions.Any(e => e.Iid == item.Iid))
				return Fail(ItemDiff);
			if (potion == null)
				return Fail(NotExistItem);
			Take(c.User, potion, 2);
			c.User.Evolutions.Add(new Evolution { Idx = State.NextEvol++, Iid = item.Iid, Rate = ServerState.Catalog[item.Code][3], StartTime = c.Now });
			return null;
		}

		private object EvolEnd(Call c)
		{
			Evolution e = NeedEvolution(c, c.Data<ReqEvolutionEnd>().evolIdx);
			if (!EvolDone(e, c.Now))
				return Fail(NotYet);
			return new[] { new RecvEvolutionEndData { invenFull = FinishEvolution(c, e) } };
		}

		private object EvolEndCash(Call c)
		{
			Evolution e = NeedEvolution(c, c.Data<ReqEvolutionEnd>().evolIdx);
			c.Pay(1, State.EvolEndCaramel);
			return new[] { new RecvEvolCashEndData { dbCash = c.User.Caramel, invenFull = FinishEvolution(c, e) } };
		}

		// Help mails go to each named friend; a name that isn't a friend refuses the lot.
		private object EvolReqHelp(Call c)
		{
			ReqEvolutionHelpData req = c.Data<ReqEvolutionHelpData>();
			Evolution e = NeedEvolution(c, req.evolIdx);
			int[] friends = (req.fUIdxSet ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
			if (friends.Length == 0 || friends.Any(f => !c.User.Friends.Contains(f)))
				return Fail(NotFriend);
			foreach (int f in friends)
				State.Account(f).Mails.Add(new Mail { Idx = State.NextMail++, FromIdx = c.User.UIdx, Type = RecvMailType.Help, Name = c.User.Name, EvolIdx = e.Idx, Code = c.User.Items.Find(i => i.Iid == e.Iid).Code, Pcs = 1, RegDate = c.Now });
			return null;
		}

		private object EvolHelpCash(Call c)
		{
			ReqCashFriend req = c.Data<ReqCashFriend>();
			Evolution e = NeedEvolution(c, req.evolIdx);
			if (req.isTut == 0)
				c.Pay(1, State.EvolHelpCaramel);
			e.Rate = Math.Min(10000, e.Rate + 500);
			e.Helpers.Add(0);
			return new[] { new RecvCashFriend { rate = e.Rate, dbCash = c.User.Caramel } };
		}

		private object EvolUnlock(Call c)
		{
			ReqEvolUnlock req = c.Data<ReqEvolUnlock>();
			Item item = c.NeedItem(req.itemIdx);
			if (item.Vested <= 1)
				return Fail(ItemDiff);
			if (req.isKey != 0)
				return Fail(NotExistItem);
			c.Pay(1, State.EvolUnlockCaramel);
			item.Vested = 0;
			return new[] { new RecvEvolUnlock { dbCash = c.User.Caramel } };
		}

		private Evolution NeedEvolution(Call c, int evolIdx)
		{
			return c.User.Evolutions.Find(o => o.Idx == evolIdx) ?? throw new Refused(NotExistItem, null);
		}

		private static bool EvolDone(Evolution e, int now)
		{
			return now - e.StartTime >= 60;
		}

		// Success when the rate is 50% (5000) or more (no dice, so answers are repeatable); a failed item is locked (vested 2) until evolResCsh unlocks it.
		private int FinishEvolution(Call c, Evolution e)
		{
			Item item = c.User.Items.Find(i => i.Iid == e.Iid);
			c.User.Evolutions.Remove(e);
			if (item == null)
				throw new Refused(NotExistItem, null);
			if (e.Rate >= 5000)
				item.Code = ServerState.Catalog[item.Code][2];
			else
				item.Vested = 2;
			return c.User.Bag.Count() >= c.User.InvenMax ? 1 : 0;
		}

		private static void Take(Account a, Item item, int count)
		{
			item.Pcs -= count;
			if (item.Pcs <= 0)
				a.Items.Remove(item);
		}

		private static RecvCashShopBuy Balances(Call c, int code)
		{
			return new RecvCashShopBuy { resultCode = code, leaf = c.User.Leaf, caramel = c.User.Caramel, stamina = c.Char == null ? 0 : c.Char.Stamina, ticket = c.User.Ticket, arenaKey = c.User.ArenaKey };
		}

		// Bag items and the character's worn items; d4 packs pieces, level, level-up count and vested, high byte to low.
		private static ReceiveInvenList Inven(Account a, Character ch)
		{
			Func<Item, ServerItemData> pack = i => new ServerItemData { d1 = i.Iid, d2 = i.Code, d3 = i.Order, d4 = (i.Pcs << 24) | (i.Level << 16) | (i.LvUpCount << 8) | i.Vested };
			int cIdx = ch == null ? -1 : ch.CIdx;
			return new ReceiveInvenList { inven = J(a.Bag.Select(pack).ToArray()), slots = J(a.Items.Where(i => i.EquipCIdx == cIdx).Select(pack).ToArray()) };
		}
	}
}
