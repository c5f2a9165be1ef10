/*
 * A Journal_ElPL source that also keeps two caption ids and overrides GetEventText. Both
 * constructors set up the same state; the six-argument one sets capt_none to 0x14dd.
 */
namespace v1
{
	using System.Runtime.CompilerServices;
	using ZALTETRA;
	using ZALTETRA.Journal;

	internal class LOG_SelfTestEvents : Journal_ElPL
{
		private int capt_V0, capt_none;

		public LOG_SelfTestEvents(int CaptionID, int SourceID, int logNumber,
			int capt_V0, bool isWriteJournal, int capt_none, int maxCount)
		{
			this.Init(CaptionID, SourceID);
			JournalEventList list = new JournalEventList();
			this.list = list;
			list.ClearList();
			this.logNumber = logNumber;
			this.capt_V0 = capt_V0;
			this.isWriteJournal = isWriteJournal;
			this.capt_none = capt_none;
			this.maxCount = maxCount;
		}

		public LOG_SelfTestEvents(int CaptionID, int SourceID, int logNumber,
			int capt_V0, bool isWriteJournal, int maxCount)
		{
			this.Init(CaptionID, SourceID);
			JournalEventList list = new JournalEventList();
			this.list = list;
			list.ClearList();
			this.logNumber = logNumber;
			this.capt_V0 = capt_V0;
			this.isWriteJournal = isWriteJournal;
			this.capt_none = 0x14dd;
			this.maxCount = maxCount;
		}

		//нет события (код 0) - текст capt_V0
		protected override string GetEventText(JournalEvent ev)
		{
			// Only the Gethex8 result is tested for zero; the text for every other event is the
			// Gethex32 string, not a caption lookup.
			return ev.Gethex8() == 0 ? Service.GetCaption(capt_V0) : ev.Gethex32();
		}

}
}
