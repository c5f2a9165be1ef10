namespace AdminTools
{
    /// <summary>Страница состояния: чтение, из хранилища, в хранилище</summary>
    public class ucStatePage : ucPage
    {
        public ucStatePage() : base(5, 16, 17, 18)
        {
        }
    }
}
