namespace AdminTools
{
    /// <summary>Страница информации: чтение, из хранилища, в хранилище</summary>
    public class ucInfoPage : ucPage
    {
        public ucInfoPage() : base(2, 7, 8, 9)
        {
        }
    }
}
