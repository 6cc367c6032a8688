// The name the inventory gives an equipment position (ItemManager.FindEquipPos).
global using EquipSlot = ItemEquipPos;
