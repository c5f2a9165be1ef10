namespace ZALTETRA
{
    /// <summary>
    /// Службы хоста для модуля: текст заголовка по его идентификатору (языковой файл модуля устройства)
    /// </summary>
    static class Service
    {
        public static string GetCaption(int captionID)
        {
            // Only captionID comes from the caller; the other two arguments are fixed.
            return AdminTools.cSetting.GetCaption(2, 0, captionID);
        }
    }
}
