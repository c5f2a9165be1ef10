/*
 * Builds the journal section from three sources: instance methods of one JJournalsInits object,
 * static methods of JJournalsInits, and static methods of v2.JJournalsInitsIEC. Each journal gets
 * a distinct number. Items are added in source order, which is not numeric order.
 */
using System.Windows.Forms;

namespace v1
{
    class Journal_v1
    {
        public ZALTETRA.Journal.JournalSection jsection;
        public Journal_v1()
        {
            jsection = new ZALTETRA.Journal.JournalSection();
            // Only the first block uses this instance; the later blocks call static factory
            // methods that take the number alone.
            JJournalsInits ji = new JJournalsInits();

            // Every call in this block passes the journal number first and 4 second.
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

            // Журналы ce308 (IEC 61107); номера 50-63 и 70 - у журналов ce208 выше
            jsection.AddItem(JJournalsInits.CreateJournalElPl(100));
            jsection.AddItem(JJournalsInits.CreateJournalWriteTime(101));
            jsection.AddItem(JJournalsInits.CreateJournalTimeSync(102));
            jsection.AddItem(JJournalsInits.CreateJournalRtcFail(103));
            jsection.AddItem(JJournalsInits.CreateJournalSelfTest(104));
            jsection.AddItem(JJournalsInits.CreateJournalClearRetro(105));
            jsection.AddItem(JJournalsInits.CreateJournalStatBattery(106));
            jsection.AddItem(JJournalsInits.CreateJournalExistMagnet(107));
            jsection.AddItem(JJournalsInits.CreateJournalSwGrpTar(108));
            jsection.AddItem(JJournalsInits.CreateJournalSwGrpCfg(109));
            jsection.AddItem(JJournalsInits.CreateJournalTimeQualState(110));
            jsection.AddItem(JJournalsInits.CreateJournalTimeQualWRBuf(111));
            jsection.AddItem(JJournalsInits.CreateJournalTimeSUMWIN(112));
            jsection.AddItem(JJournalsInits.CreateJournalWriteRele(113));
            // Added after journal 113 although its number is 64. Numbers 64 to 69 fill the gap
            // between 63 and 70 left by the first block.
            jsection.AddItem(JJournalsInits.CreateJournalReleState(64));
            jsection.AddItem(JJournalsInits.CreateJournalKONTROL_W(65));
            jsection.AddItem(JJournalsInits.CreateJournalKONTROL_WB(66));
            jsection.AddItem(JJournalsInits.CreateJournalKONTROL_STAT(67));
            jsection.AddItem(JJournalsInits.CreateJournalBuffWrite(68));
            jsection.AddItem(JJournalsInits.CreateJournalWrite(69));
            // 120 is the only number in the hundreds that does not follow straight on from 100 to
            // 113.
            jsection.AddItem(JJournalsInits.CreateJournalPSW(120));
            // Журналы ce308 (DLMS, OBIS 0.0.99.98.x.255)
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalDenia(80));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalCorti(81));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalWrite(82));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalPhase(83));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalJover(84));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalStat(85));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalElock(86));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalElock2(87));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalIover(88));
            jsection.AddItem(v2.JJournalsInitsIEC.CreateJournalRele(89));
        }
    }
}
