namespace ZALTETRA.Config
{
	class aq
	{
		/// <summary>
		/// Элемент пользовательского интерфейса
		/// </summary>
		public int captionID; //Элемент интерфейса
		/// <summary>
		/// Значение
		/// </summary>
		public long value;

		public aq(int captionID, long value)
		{
			this.captionID = captionID;
			this.value = value;
		}
	}
}
