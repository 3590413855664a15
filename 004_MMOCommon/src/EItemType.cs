namespace MMO.Common
{
    /// <summary>
    /// Массива типов объектов
    /// </summary>
    public enum EItemType : byte
	{
		/// <summary>
		/// Explicit byte values 0 to 3 identify the item kind.
		/// </summary>
		Avatar = 0,
		Bullet = 1,
		Drop = 2,
		Npc = 3,
    }
}
