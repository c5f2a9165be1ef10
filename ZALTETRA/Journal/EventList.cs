using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ZALTETRA.Journal
{
    partial class JournalEvent
    {
        private DateTime dt;
        private int numbVal;
        private int hex8;
        private String hex32;

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// <param name="dt">Время события.</param>
        /// <param name="numbVal">Номер события..</param>
        /// <param name="hex8">Значение события для подтверждения.</param>
        /// <param name="hex32">Текстовое описание события.</param>
        /// </summary>
        public JournalEvent(DateTime dt, int numbVal, int hex8, String hex32)
        {
            this.dt = dt;
            this.numbVal = numbVal;
            this.hex8 = hex8;
            this.hex32 = hex32;
        }
        /// <summary>
        /// Проверка на то, что текущее сообщение находится в заданном диапазоне
        /// </summary>
        /// <param name="StartDT">DateTime.</param>
        /// <param name="EndDT">DateTime.</param>
        /// <returns>true/false</returns>
        public bool InInterval(DateTime StartDT, DateTime EndDT)
        {
            // Both bounds are inclusive: an event stamped exactly at StartDT or EndDT counts as
            // inside.
            return this.dt >= StartDT && this.dt <= EndDT;
        }
        public DateTime GetDT()
        {
            return dt;
        }
        /// <returns>номер события</returns>
        public uint GetEvNumb()
        {
            // A negative number wraps around, for example -1 becomes 4294967295 (0xFFFFFFFF).
            return (uint)(this.numbVal);
        }

        public uint Gethex8()
        {
            // Returns the same value as GetEventValue. Hex parsed in ReadFromMeter round-trips:
            // "FFFFFFFF" is stored as -1 and comes back as 0xFFFFFFFF.
            return (uint)hex8;
        }

        public String Gethex32()
        {
            return hex32;
        }

        public uint GetEventValue()
        {
            return (uint)hex8;
        }
    }

    partial class JournalEventList
    {
        private List<JournalEvent> eventsList;

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        public JournalEventList()
        {
            this.eventsList = new List<JournalEvent>();
        }

        /// <summary>
        /// 0xFFFFFFFF equals (uint)-1, so FindByID matches events whose stored number is -1.
        /// </summary>
        private static uint valID = 0xFFFFFFFF;

        static private bool FindByID(JournalEvent entity)
        {
            return entity.GetEvNumb() == valID;
        }
        /// <summary>
        /// Добавление нового сообщения в лист
        /// </summary>
        /// <param name="dt">DateTime.</param>
        /// <param name="numbVal">Номер события.</param>
        /// <param name="hex8">Значение события для подтверждения</param>
        /// <param name="hex32">Текстовое описание события</param>
        /// <returns>true/false</returns>
        public bool AddEvent(DateTime dt, int numbVal, int hex8, String hex32)
        {
            this.eventsList.Add(new JournalEvent(dt, numbVal, hex8, hex32));
            // Always true. This overload does no interval check and appends at the end, unlike the
            // interval overloads, which insert at the front.
            return true;
        }

        /// <summary>
        /// Добавление нового сообщения в лист
        /// </summary>
        /// <param name="dt">DateTime.</param>
        /// <param name="StartDT">DateTime.</param>
        /// <param name="EndDT">DateTime.</param>
        /// <param name="numbVal">Номер события.</param>
        /// <param name="hex8">Значение события для подтверждения</param>
        /// <param name="hex32">Текстовое описание события</param>
        /// <returns>true/false</returns>
        public bool AddEvent(DateTime dt, int numbVal, int hex8, String hex32, DateTime StartDT, DateTime EndDT)
        {
            JournalEvent ev = new JournalEvent(dt, numbVal, hex8, hex32);
            if (ev.InInterval(StartDT, EndDT))
            {
                // Inserting at index 0 stores events in reverse arrival order, so records read
                // oldest first end up newest first. Revers flips the list back.
                this.eventsList.Insert(0, ev);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Добавление нового сообщения в лист
        /// </summary>
        /// <param name="ev">JournalEvent.</param>
        /// <param name="StartDT">DateTime.</param>
        /// <param name="EndDT">DateTime.</param>
        /// <returns>true/false</returns>
        public bool AddEvent(JournalEvent ev, DateTime StartDT, DateTime EndDT)
        {
            if (ev.InInterval(StartDT, EndDT))
            {
                this.eventsList.Insert(0, ev);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Очищает список содержимого.
        /// </summary>
        public void ClearList()
        {
            this.eventsList.Clear();
        }

        /// <summary>
        /// Возвращает количество элементов в списке строк
        /// </summary>
        /// <returns>количество найденных элементов</returns>
        public int GetCount()
        {
            return this.eventsList.Count;
        }
        /// <summary>
        /// Возвращает строку по индексу из списка сообщений.
        /// </summary>
        /// <param name="indexEvent">int.</param>
        /// <returns>JournalEvent</returns>
        public JournalEvent GetEvent(int indexEvent)
        {
            // An index past the end returns a placeholder event (number 0, hex8 0, text "----")
            // instead of throwing. A negative index still throws.
            if (indexEvent >= this.eventsList.Count)
            {
                DateTime df = new DateTime(2014, 1, 12, 0, 0, 0);
                return new JournalEvent(df, 0, 0, "----");
            }
            return this.eventsList[indexEvent];
        }

        public void Revers()
        {
            this.eventsList.Reverse();
        }

        /// <summary>
        /// Чтение записей журнала name из счётчика (списком: name(), далее name(start,len) до конца, SYMONStateItem.GetList).
        /// Запись - "дд.мм.гг,чч:мм:сс,номер,код hex8,данные hex32"; в список - записи интервала, по времени.
        /// Сессию открывает, если не открыта (закрывает раздел журналов).
        /// </summary>
        /// <returns>количество событий в списке</returns>
        public int ReadFromMeter(SESSION Session, String name, int maxCount, DateTime StartDT, DateTime EndDT)
        {
            // The list is rebuilt on every call, and earlier contents are discarded.
            ClearList();
            // The open call happens only while the shared JournalSection flag is clear. After
            // that, later reads reuse the session without reopening it.
            if (!JournalSection.isOpenSes)
            {
                ce308.Prot.dll.OpenSesWhithIdentif(Session, true);
                JournalSection.isOpenSes = true;
            }
            foreach (String rec in v0.SYMONStateItem.GetList(Session, name, maxCount))
            {
                String[] f = rec.Split(',');
                DateTime dt;
                int numb, hex8;
                // Needs at least four fields: date and time, joined with a space and parsed as
                // dd.MM.yy HH:mm:ss, then a decimal number, then hex8 in hex ("1A" gives 26). A
                // record that is short or has any unparsable field is skipped silently.
                if (f.Length < 4 || !DateTime.TryParseExact(f[0] + " " + f[1], "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                    || !int.TryParse(f[2], out numb) || !int.TryParse(f[3], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex8))
                    continue; //пустая запись
                // Fields after the fourth are joined back with commas, so commas inside the data
                // survive. With no fifth field the text is empty. Records outside StartDT..EndDT
                // are dropped.
                AddEvent(dt, numb, hex8, f.Length > 4 ? String.Join(",", f, 4, f.Length - 4) : "", StartDT, EndDT);
            }
            // Counts only the records that fell in the interval, so the result can be below
            // maxCount.
            return GetCount();
        }
    }
}
