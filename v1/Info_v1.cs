using ZALTETRA.Information;

namespace v1
{
    unsafe class Info_v1
    {
        public ZALTETRA.Information.Info iSection;

        public Info_v1()
        {
            iSection = new ZALTETRA.Information.Info();
            iSection.AddInfoItem(new InfoItemSN(1607));             //заводской номер счётчика (SNUMB)
            iSection.AddInfoItem(new InfoItemDlmsModelIec(1608));   //модель и версия счётчика (из идентификации)
            iSection.OnGetGetInformation += GetInformation;
        }

        //чтение информации в одной сессии: заводской номер - SNUMB (DL/T 645 - адрес), модель и версия - из ответа на идентификацию
        private static unsafe void GetInformation(SESSION Session, INFO_DESC* pInfo, uint Count, void* pProcessCallBack)
        {
            ce308.Protocol dll = ce308.Prot.dll;
            // The session is opened with identification once for all items. The finally block
            // closes it even if reading throws.
            dll.OpenSesWhithIdentif(Session, true);
            try
            {
                for (uint i = 0; i < Count; i++)
                {
                    // InfoID 0 takes the serial number, and any other InfoID takes the model and
                    // version.
                    string value = pInfo[i].InfoID == 0 ? Module1.SerialNumber() : Module1.ModelVersion();
                    // A null value leaves that item's State unchanged, so it is not reported as
                    // filled.
                    if (value == null)
                        continue;
                    // Text longer than 254 characters is cut to its first 255, so a 300-character
                    // value keeps 255.
                    ZALTETRA.Tools.StrToWchar(value.Length < 255 ? value : value.Substring(0, 255), pInfo[i].Desc);
                    pInfo[i].State = 1;
                }
            }
            finally
            {
                dll.CloseSes();
            }
        }
    }
}
