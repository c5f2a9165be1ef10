using System;

namespace ZALTETRA
{
    /// <summary>
    /// Элемент дерева раздела (конфигурация, состояние, данные, журнал, команда):
    /// идентификатор, заголовок, видимость, родитель, тип элемента (ItemType) и раздел (SectionType).
    /// </summary>
    public class TreeItem
    {
        private int ID;
        private int CaptionID;
        private byte Visible;
        private int ParentID;
        private byte ItemType;
        private byte sectionType;

        public TreeItem()
        {
            // -1 marks an item with no parent, i.e. a root item; the full Init overwrites it.
            ParentID = -1;
        }

        public void Init(int ID, int CaptionID, byte Visible, int ParentID, byte ItemType, byte sectionType)
        {
            this.ID = ID;
            this.CaptionID = CaptionID;
            this.Visible = Visible;
            this.ParentID = ParentID;
            this.ItemType = ItemType;
            this.sectionType = sectionType;
        }

        //страница (ItemType.PAGE) в корне дерева своего раздела
        public void Init(int ID, int CaptionID, bool Visible)
        {
            // Visible is stored as 1 or 0, and the section comes from the runtime type, so each
            // subclass gets its own section without passing it.
            Init(ID, CaptionID, (byte)(Visible ? 1 : 0), -1, (byte)ZALTETRA.ItemType.PAGE, GetSectionType());
        }

        public void Init(int ID, int CaptionID)
        {
            Init(ID, CaptionID, true);
        }

        private byte GetSectionType()
        {
            if (this is Config.ConfigItem) return (byte)ZALTETRA.SectionType.CONFIG;
            if (this is State.StateItem) return (byte)ZALTETRA.SectionType.STATE;
            if (this is Data.DataItem) return (byte)ZALTETRA.SectionType.DATA;
            if (this is Journal.JJournal) return (byte)ZALTETRA.SectionType.JOURNAL;
            if (this is Command.CommandItem) return (byte)ZALTETRA.SectionType.COMMAND;
            // Any type not matched above, including a plain TreeItem, is reported as FUNCTION.
            return (byte)ZALTETRA.SectionType.FUNCTION;
        }

        public int ItemID
        {
            get { return ID; }
        }

        public int ItemCaptionID
        {
            get { return CaptionID; }
        }

        public void SetParentID(int ParentID)
        {
            this.ParentID = ParentID;
        }

        public unsafe void GetItemDescription(ITEM_DESC* pDesc)
        {
            // Writes into caller-owned memory, so pDesc must point to a writable ITEM_DESC;
            // sectionType is not copied.
            pDesc->Visible = Visible;
            pDesc->ParentID = ParentID;
            pDesc->CaptionID = CaptionID;
            pDesc->ItemType = ItemType;
            pDesc->ID = ID;
        }
    }
}
