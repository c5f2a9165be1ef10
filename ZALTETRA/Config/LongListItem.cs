namespace ZALTETRA.Config
{
	/// <summary>
	/// Caption/value pair. Its fields are public and can change after construction.
	/// </summary>
	class LongListItem
	{
		/// <summary>
		/// Элемент пользовательского интерфейса
		/// </summary>
		public int captionID; //Элемент интерфейса
		/// <summary>
		/// Значение
		/// </summary>
		public long value;

		public LongListItem(int captionID, long value)
		{
			this.captionID = captionID;
			this.value = value;
		}
	}
}
