/*
 * Adds nothing to Journal_ElPL beyond its constructor, which runs Init, gives the instance its own
 * cleared JournalEventList and sets the inherited log number, write flag and maximum count.
 */
namespace v1
{
	using System.Runtime.CompilerServices;
	using ZALTETRA;
	using ZALTETRA.Journal;

	internal class LOG_DeviatVolta : Journal_ElPL
{
		public LOG_DeviatVolta(int CaptionID, int SourceID, int logNumber,
			bool isWriteJournal, int maxCount)
		{
			this.Init(CaptionID, SourceID);
			JournalEventList list = new JournalEventList();
			this.list = list;
			list.ClearList();
			this.logNumber = logNumber;
			this.isWriteJournal = isWriteJournal;
			this.maxCount = maxCount;
		}

}
}
