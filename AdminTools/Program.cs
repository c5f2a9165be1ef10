using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace AdminTools
{
    public static class Program
    {
        /// <summary>Точка входа программы</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Start runs before frmMain is created, so languages, captions, module lists and the
            // network are ready when the form is built.
            Start();
            Application.Run(new frmMain());
        }

        /// <summary>Порядок запуска: платформа и папки, языки и заголовки, параметры устройства, списки модулей, сеть</summary>
        public static void Start()
        {
            // форматы файлов и значений программы - русские
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");

            cMain.GetPlatformID();

            cLanguage.LoadLanguageList();
            cLanguage.SetLanguage(cLanguage.LanguageID);
            cSetting.LoadAllStaticModuleLanguage();
            cConst.LoadMainModuleLanguage();
            cSetting.SetSettingLanguage(cMain.fGetCaptionText);

            cMain.ClearDeviceParameters();

            // Module types from 2 up to DLL_STORAGE inclusive get their lists filled.
            for (byte DllType = 2; DllType <= cConst.DLL_STORAGE; DllType++)
            {
                cSetting.FillDllList(DllType);
            }

            // A failed network load falls back to ResetNetwork, so startup still continues.
            if (!cGroup.LoadNetwork(""))
            {
                cGroup.ResetNetwork();
            }
        }

        /// <summary>Сохранения при закрытии главного окна</summary>
        public static void Finish()
        {
            cMain.SaveAllMainStruct();
            cMain.SaveDeviceParameters();
            cGroup.SaveNetwork("");
            cMain.FreeDeviceDll();
        }
    }
}
