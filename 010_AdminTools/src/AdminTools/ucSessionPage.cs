namespace AdminTools
{
    /// <summary>Страница сеанса связи: поиск, открытие и закрытие сеанса</summary>
    public class ucSessionPage : ucPage
    {
        public ucSessionPage() : base(0, 1, 2, 3)
        {
        }
    }
}
