namespace AdminTools
{
    /// <summary>Страница журналов: чтение, из хранилища, в хранилище</summary>
    public class ucJournalPage : ucPage
    {
        public ucJournalPage() : base(7, 23, 24, 25)
        {
        }
    }
}
