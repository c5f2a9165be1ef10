using System.Windows.Forms;

namespace v1
{
    class Journal_v1
    {
        public ZALTETRA.Journal.JournalSection jsection;
        public Journal_v1()
        {
            jsection = new ZALTETRA.Journal.JournalSection();
            JJournalsInits ji = new JJournalsInits();

            jsection.AddItem(ji.CreateJournalOverLimits(50, 4));
            jsection.AddItem(ji.CreateJournalsSelfChecking(51, 4));
            jsection.AddItem(ji.CreateJJournalsMeterinitialization(52, 4));
            jsection.AddItem(ji.CreateJJournalsTimeWrite(53, 4));
            jsection.AddItem(ji.CreateJJournalsTimeCorrection(54, 4));
            jsection.AddItem(ji.CreateJJournalsCalibrationParameter(55, 4));
            jsection.AddItem(ji.CreateJJournalsLossZeroLine(56, 4));
            jsection.AddItem(ji.CreateJJournalsPasswordError(57, 4));
            jsection.AddItem(ji.CreateJJournalsWriteLocking(58, 4));
            jsection.AddItem(ji.CreateJJournalsPoweroff(59, 4));
            jsection.AddItem(ji.CreateJJournalsTOpenTerminalCover(60, 4));//вскрытие клеммной крышки
            jsection.AddItem(ji.CreateJJournalsMagnetic(61, 4));
            jsection.AddItem(ji.CreateJJournalsVoltageNegative(62, 4));
            jsection.AddItem(ji.CreateJJournalsRelayEvent(63, 4));
            jsection.AddItem(ji.CreateJJournalsWrite(70, 4));
        }
    }
}
