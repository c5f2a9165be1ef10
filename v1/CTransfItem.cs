/*
 * Configuration item with one group of two parameters, FSC01 and FSC02, handled by СFSCParametr
 * and edited through one double editor with bounds 1 and 10000 and format F3. The constructor runs
 * Init with caption 0x1198, stores group and calls InitDop, and disposes the item if any step
 * throws. A nonzero group gives both parameters read type 0 and a last argument of 1; a zero group
 * gives 2 and -1.
 */
using ZALTETRA.Config;

namespace v1
{
    unsafe class CTransfItem : ConfigItem
    {
        private int group;
        public CTransfItem(int idItem, int group)
        {
            // Set only after every step succeeds; otherwise finally disposes the item, and the
            // exception propagates.
            bool bDispose = false;
            try
            {
                Init(idItem, 0x1198, true);
                // Stored before InitDop, because CreateTransfItem reads it.
                this.group = group;
                InitDop();

                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }

            }
        }

        #region TRANSFORM
        private ConfigGroup CreateTransfItem(int eFC_ID)
        {
            
            ConfigParametr lFSC01;
            ConfigParametr lFSC02;

            ConfigGroup lGroup = new ConfigGroup(0x1198);
            lGroup.AddValue(6002);
            // isOneBefore is set on this group only. Both parameters also hook BeforWriteValue as
            // their before-execute handler.
            lGroup.isOneBefore = true;
            //Номер параметра (коснт),
            //Тип редактор не используется,
            //group = 2 для адресного параметра,
            //Название категории (для MDENR, MDTAR)
            lFSC01 = new ConfigParametr(0x1199, (byte)((group != 0) ? 0 : 2), -1, "FSC01", (group != 0) ? -(-1) : -1);
            lFSC01.OnRead += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.ReadValue);
            lFSC01.OnWrite += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.WriteValue);
            lFSC01.OnGetToRead += new ConfigParametr.GetToReadValueHandler(v1.СFSCParametr.GetToReadParam);
            lFSC01.OnSetReadData += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.SetReadValue);
            lFSC01.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.BeforWriteValue);
            lFSC01.AddEditor(eFC_ID);
            lGroup.AddParametr(lFSC01);

            lFSC02 = new ConfigParametr(0x119a, (byte)((group != 0) ? 0 : 2), -1, "FSC02", (group != 0) ? -(-1) : -1);
            lFSC02.OnRead += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.ReadValue);
            lFSC02.OnWrite += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.WriteValue);
            // FSC02 adds the same handlers in a different order. Each event gets its own handler,
            // so the order between events does not change what runs.
            lFSC02.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.BeforWriteValue);
            lFSC02.OnGetToRead += new ConfigParametr.GetToReadValueHandler(v1.СFSCParametr.GetToReadParam);
            lFSC02.OnSetReadData += new ConfigParametr.ExecuteValueHandler(v1.СFSCParametr.SetReadValue);
            lFSC02.AddEditor(eFC_ID);
            lGroup.AddParametr(lFSC02);   
            return lGroup;
        }
        private void InitDop()
        {
            // A single editor shared by both parameters.
            ConfigDoubleEditor lspTime = new ConfigDoubleEditor(1, 10000, "F3");
            int FC_Editor = AddEditor(lspTime);   

            AddGroup(CreateTransfItem(FC_Editor));
        }
        #endregion
    }
}
