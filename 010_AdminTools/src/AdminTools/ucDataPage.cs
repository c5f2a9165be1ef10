namespace AdminTools
{
    /// <summary>Страница данных: архив, настройки данных, из хранилища, в хранилище</summary>
    public class ucDataPage : ucPage
    {
        public ucDataPage() : base(6, 19, 20, 21, 22)
        {
        }
    }
}
