namespace AdminTools
{
    /// <summary>Страница конфигурации: чтение, запись, из хранилища, в хранилище, печать</summary>
    public class ucConfigPage : ucPage
    {
        public ucConfigPage() : base(4, 11, 12, 13, 14, 15)
        {
        }
    }
}
