/*
 * Builds the settings item for one interface. The constructor stores the port number and calls
 * InitProt, which registers every editor with AddEditor, keeps the returned ids, and then adds
 * three groups whose parameters refer to those ids. The interface group holds five CDP parameters,
 * the SIZ group one parameter with two editors, and the hidden group fifteen parameters that share
 * one editor. Reading and writing are delegated to the static handlers of CCDPParametr,
 * CSIZParametr and CHIDParametr, and each parameter carries the port number as its index.
 */
using System;
using ZALTETRA.Config;

namespace v1
{
    partial class CPortItem : ConfigItem
    {
        //-------------------------- Private Function --------------------------------    
        int numberPort;

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// <param name="idItem">Id элемента.</param>
        /// <param name="numberPort">Номер интерфейса.</param>
        /// <param name="captionID">Хэш строки имени.</param>
        /// </summary>
        public CPortItem(int idItem, int numberPort, int captionID)
        {
            // The flag is cleared only after Init and InitProt both return; if either throws, the
            // finally block calls Dispose(true) before the exception leaves the constructor.
            bool needDisposeInConstructor = true;
            try
            {
                this.Init(idItem, captionID, true);
                // numberPort has to be set before InitProt, which reads it to size the
                // service-interface list and to index every parameter.
                this.numberPort = numberPort;
                this.InitProt();
                needDisposeInConstructor = false; //добрались досюда без эксепшенов - всё очищать не надо
            }
            finally
            {
                if (needDisposeInConstructor)
                {
                    Dispose(true);
                }
            }
        }


        void InitProt()
        {
            int portID, time01_30_ID, comprt0_8, edPort_ID;
            int формDann_ID, eSIZ_ID, timeStopPortID, opokDI_ID;
            NumericEditor u200;
            EnumEditor u4170;
            EnumEditorExt u4150;
            EnumEditor u344_zxv;
            NumericEditor u80_60000;
            int v;
            uint num;

            //----Извещения
            portID = AddEditor(new NumericEditor(2, 120));

            //----Обслуживающий интерфейс
            u4170 = new EnumEditor();
            // Port 3 gets ten choices (keys 4170–4179 mapped to values 0–9); every other port gets
            // seven (keys 4170–4176 mapped to values 0–6).
            if (numberPort != 3)
            {
                int k = 0;
                do
                {
                    u4170.AddItem(k + 4170, k);
                    k++;
                } while (k < 7);
            }
            else
            {
                int k = 0;
                do
                {
                    u4170.AddItem(k + 4170, k);
                    k++;
                } while (k < 10);
            }
            comprt0_8 = AddEditor(u4170);

            //----Время накопления
            u200 = new NumericEditor(0, 200);
            time01_30_ID = AddEditor(u200);

            //порт 
            u4150 = new EnumEditorExt();
            // Adds four items, keys 4150–4153, each with the value 1.
            int i = 0;
            do
            {
                u4150.AddItem(i + 4150, (Int64)1);
                i++;
            } while (i < 4);
            edPort_ID = AddEditor(u4150);

            EnumEditor uuu159 = new EnumEditor();
            v = 4140;
            num = 3;
            // Runs three times, mapping keys 4140, 4141 and 4142 to values 1, 2 and 3, since each
            // value is v − 4139.
            do
            {
                uuu159.AddItem(v, v - 4139);
                v = v + 1;
                num = num - 1;
            }
            while (num > 0);
            формDann_ID = AddEditor(uuu159);

            EnumEditor u0_1 = new EnumEditor();
            u0_1.AddItem(4192, (Int64)0);
            u0_1.AddItem(4193, (Int64)1);
            eSIZ_ID = AddEditor(u0_1);

            u80_60000 = new NumericEditor(80, 60000);
            timeStopPortID = AddEditor(u80_60000);

            u344_zxv = new EnumEditor();
            u344_zxv.AddItem(3321, (Int64)0);
            u344_zxv.AddItem(3322, (Int64)1);
            opokDI_ID = AddEditor(u344_zxv);

            //Формат данных обслуживающего
            EnumEditor u4170_10 = new EnumEditor();
            int j = 0;
            do
            {
                u4170_10.AddItem(j + 4170, j);
                j++;
            }
            while (j < 10);
            AddEditor(u4170_10);

            //хотябы одна группа нужна для инициализации
            AddGroup(CreatePortGroup(numberPort, 4120,
                формDann_ID, 
                portID, 
                comprt0_8, 
                time01_30_ID, 
                edPort_ID));

            // The argument order puts the 0/1 enum (keys 4192 and 4193) first and the 80–60000
            // number second on the single SIZ parameter.
            AddGroup(CreateSIZGroup(eSIZ_ID, timeStopPortID));

            AddGroup(CreateHIDDENGroup(numberPort, opokDI_ID));
        }
        //------Метод, создающий группу настроек интерфейса: CDPnn(формат)(извещения)(скорость)(накопление)(порт)------
        unsafe ConfigGroup CreatePortGroup(int index, int captionID, int eFormat_ID, int ePort_ID, int eComprt_ID, int eTime_ID, int eEdPort_ID)
        {
            // The array order fixes the mapping: editor ii goes to the parameter whose first
            // argument is 4130 + ii. So 4130 gets the format enum, 4131 the 2–120 number, 4132 the
            // service-interface enum, 4133 the 0–200 number and 4134 the port enum.
            int[] editors = { eFormat_ID, ePort_ID, eComprt_ID, eTime_ID, eEdPort_ID };
            ConfigParametr cCDP;

            ConfigGroup uuu172 = new ConfigGroup(captionID);//Группа интерфейса
            uuu172.AddValue(6002); //значение

            //-------параметр n - значение n ответа CDPnn------
            for (int ii = 0; ii < editors.Length; ii++)
            {
                // All five parameters share the name "CDP", the port number as index and the same
                // four handlers; they differ only in their first argument and their editor.
                cCDP = new ConfigParametr(ii + 4130, (byte)ParametrOption.IsWriting, -1, "CDP", index);
                cCDP.OnRead += CCDPParametr.ReadValue;
                cCDP.OnWrite += CCDPParametr.WriteValue;
                cCDP.OnGetToRead += CCDPParametr.GetToReadParam;
                cCDP.OnSetReadData += CCDPParametr.SetReadValue;
                cCDP.AddEditor(editors[ii]);
                uuu172.AddParametr(cCDP);
            }
            return uuu172;
        }

        //------Метод, создающий группу настроек для СИЗ------
        unsafe ConfigGroup CreateSIZGroup(int eSIZCheck_ID, int eSIZ_ID)
        {
            ConfigParametr cAPRMDISB;

            ConfigGroup uuu176 = new ConfigGroup(4135);//Группа СИЗ
            uuu176.AddValue(4190); //наименование интерфейса
            uuu176.AddValue(4191); //СИЗ

            // Creates one parameter named "SIZ", indexed by the port number, with its two editors
            // added in the order they are received.
            cAPRMDISB = new ConfigParametr(4136, (byte)ParametrOption.IsWriting, (int)(-1), "SIZ", this.numberPort);//СИЗ
            cAPRMDISB.OnRead += CSIZParametr.ReadValue;
            cAPRMDISB.OnWrite += v1.CSIZParametr.WriteValue;
            cAPRMDISB.OnGetToRead += CSIZParametr.GetToReadParam;
            cAPRMDISB.OnSetReadData += CSIZParametr.SetReadValue;
            cAPRMDISB.AddEditor(eSIZCheck_ID);
            cAPRMDISB.AddEditor(eSIZ_ID);
            uuu176.AddParametr(cAPRMDISB);

            return uuu176;
        }

        //--------------Метод, создающий группу скрытых интерфейсов для выбранного интерфейса----
        unsafe ConfigGroup CreateHIDDENGroup(int index, int eHID_ID)
        {
            int ii;

            ConfigGroup uuu180 = new ConfigGroup(3326);//Группа доступа по HDLC-команде
            uuu180.AddValue(3323); //наименование интерфейса

            //-------15 скрытых интерфейсов------
            ConfigParametr cAPR777;
            // Creates fifteen parameters with first arguments 3300–3314, each using the same
            // editor and the port number as index; here the third argument is 0, not −1 as in the
            // other groups.
            for (ii = 0; ii < 15; ii++)
            {
                cAPR777 = new ConfigParametr(ii + 3300, (byte)ParametrOption.IsWriting, 0, "", index);
                cAPR777.OnRead += CHIDParametr.ReadValue;

                cAPR777.OnWrite += CHIDParametr.WriteValue;
                cAPR777.OnGetToRead += CHIDParametr.GetToReadParam;
                cAPR777.OnSetReadData += CHIDParametr.SetReadValue;
                cAPR777.AddEditor(eHID_ID);

                uuu180.AddParametr(cAPR777);
            }
            return uuu180;
        }
    }

}
