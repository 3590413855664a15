namespace Utils
{
    public static class Tools
    {
        /// <summary>
        /// What one of an item's four equipment slots holds.
        /// </summary>
        public struct ItemSlot
        {
            public int count;
        }

        /// <summary>
        /// The slot numbered from 0; another number, or a slot with no count, holds 0.
        /// </summary>
        public static ItemSlot GetItemSlotData(StaticData.item item, int slotNumber)
        {
            var slot = new ItemSlot();
            switch (slotNumber)
            {
                case 0:
                    slot.count = item.eq_slot1_count.GetValOrDefault(0);
                    break;
                case 1:
                    slot.count = item.eq_slot2_count.GetValOrDefault(0);
                    break;
                case 2:
                    slot.count = item.eq_slot3_count.GetValOrDefault(0);
                    break;
                case 3:
                    slot.count = item.eq_slot4_count.GetValOrDefault(0);
                    break;
            }
            return slot;
        }
    }
}
