namespace ce308
{
	public class Prot
	{
		public Prot()
		{
		}
		/// <summary>
		/// Created once before first use; all callers share this one instance.
		/// </summary>
		public static Protocol dll = new Protocol();
	}
}
