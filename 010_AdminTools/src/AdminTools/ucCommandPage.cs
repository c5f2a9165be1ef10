namespace AdminTools
{
    /// <summary>Страница команды: выполнение со значениями</summary>
    public class ucCommandPage : ucPage
    {
        public ucCommandPage() : base(3, 10)
        {
        }
    }
}
