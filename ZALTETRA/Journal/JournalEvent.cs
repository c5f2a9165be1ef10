using System;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Событие 
    /// </summary>
    partial class JournalEvent
    {
        // dt (время события) и numbVal (идентификатор события, который указывает на Caption в интерфейсе) -
        // в части класса EventList.cs

        /// <summary>
        /// Поля ниже не все используются для каждого журнала
        /// </summary>

        /// <summary>
        /// Время окончания события
        /// </summary>
        private DateTime dtEnd;

        /// <summary>
        /// Максимальное отклонение
        /// </summary>
        private double maxValue;

        /// <summary>
        /// Продолжительность превышения
        /// </summary>
        private int timeelapsed;

        /// <summary>
        /// Идентификация
        /// </summary>
        private int identification;

        /// <summary>
        /// Событие или содержимое
        /// </summary>
        private int event_or_content;

        /// <summary>
        /// Причина переключения
        /// </summary>
        private int switch_reason;

        /// <summary>
        /// The deviation fields get fixed fillers: maxValue 0 and timeelapsed -1. hex8 stays 0 and
        /// hex32 stays null, so Gethex32 returns null for such events.
        /// </summary>
        public JournalEvent(DateTime dt, DateTime dtEnd, int numbVal, int identification, int event_or_content, int switch_reason)
        {
            this.dt = dt;
            this.numbVal = numbVal;
            this.dtEnd = dtEnd;
            maxValue = 0;
            // -1 here, unlike 0, keeps this constructor's events apart from any real duration of
            // zero that the other constructor may receive.
            timeelapsed = -1;
            this.identification = identification;
            this.event_or_content = event_or_content;
            this.switch_reason = switch_reason;
        }

        /// <summary>
        /// The switching fields get fixed fillers: identification, event_or_content and
        /// switch_reason are 0. hex8 stays 0 and hex32 stays null.
        /// </summary>
        public JournalEvent(DateTime dt, Int32 numbVal, DateTime dtEnd, double maxValue, Int32 timeelapsed)
        {
            this.dt = dt;
            this.numbVal = numbVal;
            this.dtEnd = dtEnd;
            this.maxValue = maxValue;
            this.timeelapsed = timeelapsed;

            identification = 0;
            event_or_content = 0;
            switch_reason = 0;
        }

        /// <summary>
        /// Возвращает идентификатор 
        /// </summary>
        /// <returns></returns>
        public Int32 GetIdentification()
        {
            return identification;
        }

        /// <summary>
        /// Возвращает причину переключения
        /// </summary>
        /// <returns></returns>
        public Int32 GetSwitch_reason()
        {
            return switch_reason;
        }

        /// <summary>
        /// Событие или содержимое
        /// </summary>
        /// <returns></returns>
        public Int32 GetEvent_or_content()
        {
            return event_or_content;
        }

        /// <summary>
        /// Возвращает время окончания события
        /// </summary>
        /// <returns></returns>
        public DateTime GetDTEnd()
        {
            // Set only by these two constructors. Events built with the four-argument constructor
            // return default(DateTime).
            return dtEnd;
        }

        /// <summary>
        /// Возвращает макс. значение
        /// </summary>
        /// <returns></returns>
        public Double GetMaxValue()
        {
            return maxValue;
        }

        /// <summary>
        /// Возвращает продолжительность
        /// </summary>
        /// <returns></returns>
        public Int32 GetTimeelapsed()
        {
            // -1 for events from the switching constructor. Events from the four-argument
            // constructor return 0.
            return timeelapsed;
        }
    }
}
