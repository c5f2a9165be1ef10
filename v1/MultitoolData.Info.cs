/*
 * Builds the info section with one InfoItem holding two InfoValue entries, 4100 and 4101. Each
 * value gets its own structure from InfoItem.getCStruct, filled by a run of InfoItem.Set calls
 * with small integers. Both values share one CommonStringConvert instance.
 */
using System;
using System.Windows.Forms;
using ZALTETRA.Info;

namespace v1
{
    class Info_v1
    {
        public ZALTETRA.Info.InfoSection Info_section;
        public Info_v1()
        {
            Info_section = new ZALTETRA.Info.InfoSection();

            InfoItem iv = Info_section.AddItem(new InfoItem(0, 12, 4, 0));//Состояние оборудования метрологии и учета

            ZALTETRA.Config.IStrConvertible sv = new CommonStringConvert();
            // A fresh structure for each value keeps the two Set sequences apart.
            IntPtr st6 = InfoItem.getCStruct();

            uint o = InfoItem.Set(st6, 4);
            o = InfoItem.Set(st6, 5);
            o = InfoItem.Set(st6, 0);
            o = InfoItem.Set(st6, 10);
            o = InfoItem.Set(st6, 9);
            o = InfoItem.Set(st6, 6);
            o = InfoItem.Set(st6, 7);
            o = InfoItem.Set(st6, 8);
            o = InfoItem.Set(st6, 13);
            o = InfoItem.Set(st6, 14);
            o = InfoItem.Set(st6, 15);
            o = InfoItem.Set(st6, 16);
            o = InfoItem.Set(st6, 17);
            o = InfoItem.Set(st6, 18);

            // Differs from the 4101 entry below only in the ID, the fourth argument (4 here, 2
            // there) and the structure passed in.
            iv.AddValue(new InfoValue(4100, 4, 2, 4, 8, sv, null, null, null, st6));

            IntPtr st2 = InfoItem.getCStruct();

            o = InfoItem.Set(st2, 12);
            o = InfoItem.Set(st2, 13);
            o = InfoItem.Set(st2, 14);
            o = InfoItem.Set(st2, 15);
            o = InfoItem.Set(st2, 16);
            o = InfoItem.Set(st2, 17);
            o = InfoItem.Set(st2, 18);
            o = InfoItem.Set(st2, 22);
            o = InfoItem.Set(st2, 24);
            o = InfoItem.Set(st2, 26);
            o = InfoItem.Set(st2, 28);
            o = InfoItem.Set(st2, 30);
            o = InfoItem.Set(st2, 35);
            o = InfoItem.Set(st2, 36);
            o = InfoItem.Set(st2, 37);
            o = InfoItem.Set(st2, 38);
            o = InfoItem.Set(st2, 39);
            o = InfoItem.Set(st2, 40);
            o = InfoItem.Set(st2, 41);

            iv.AddValue(new InfoValue(4101, 4, 2, 2, 8, sv, null, null, null, st2));
        }
    }
}
