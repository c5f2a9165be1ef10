/*
 * Describes one value column of a journal event for the host, as a caption, a display format, a
 * viewer type byte and an optional list of caption IDs for list choices. JJournal keeps these in
 * order and forwards calls by ValueID. GetEventValueDesc reports how many list items exist, and
 * the host then asks for each caption through GetEventValueItemDesc. All state is set in the
 * constructor and AddItem; nothing is removed afterwards.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Journal
{
    class JEventValue
    {
        /// <summary>
        /// Caption IDs of the list choices, in the order they were added; a choice's position here
        /// is the ItemID the host later asks for.
        /// </summary>
        private List<int> items;
        private int CaptionID;
        private String Format;

        private ViewerTypes vt;

        /// <summary>
        /// Each member's numeric value equals the byte GetViewerType returns for it.
        /// </summary>
        public enum ViewerTypes
        {
            Int64TextBox = 0,
            DoubleTextBox = 1,
            StringTextBox = 2,
            DateTimePicker = 3,
            ListBox = 4,
        }

        public JEventValue(int captionID, String format, ViewerTypes vt)
        {
            CaptionID = captionID;
            Format = format;
            this.vt = vt;
            items = new List<int>();
        }

        /// <summary>
        /// Returns the count after adding, which is one more than the new item's ItemID: the first
        /// call returns 1, and that item is read back with ItemID 0.
        /// </summary>
        public int AddItem(int ItemCaptionID)
        {
            items.Add(ItemCaptionID);
            return items.Count;
        }

        /// <summary>
        /// Запрашивает описание значения события
        /// </summary>
        /// <param name="pDesc">Описание значения события</param>
        public unsafe void GetEventValueDesc(EVENT_VALUE_DESC* pDesc)
        {
            pDesc->CaptionID = CaptionID;
            pDesc->ViewerType = GetViewerType(vt);
            // The host may query ItemIDs 0 to ItemCount-1; with no items added this is 0.
            pDesc->ItemCount = items.Count;
            Tools.StrToWchar(Format, pDesc->Format);
        }

        /// <summary>
        /// Запрос идентификатора Caption вариантов для список-поля комбобокса, если тип Viewer 
        /// поля значения события выбран <b>ViewerTypes.ListBox</b>
        /// </summary>
        /// <param name="ItemID">Номер списка</param>
        /// <param name="pCaptionID">Указатель на идентификатор Caption</param>
        public unsafe void GetEventValueItemDesc(int ItemID, int* pCaptionID)
        {
            // An ItemID at or past the count leaves *pCaptionID as it was; a negative ItemID
            // passes this test and the List indexer throws ArgumentOutOfRangeException.
            if (ItemID < items.Count)
                *pCaptionID = items[ItemID];
        }

        private static byte GetViewerType(ViewerTypes vt)
        {
            switch (vt)
            {
                case ViewerTypes.Int64TextBox:
                    return 0;
                case ViewerTypes.DoubleTextBox:
                    return 1;
                case ViewerTypes.StringTextBox:
                    return 2;
                case ViewerTypes.DateTimePicker:
                    return 3;
                case ViewerTypes.ListBox:
                    return 4;
                // A value outside the enum, such as a cast integer, is reported as 0, the same
                // code as Int64TextBox.
                default:
                    return 0;
            }
        }
    }
}
