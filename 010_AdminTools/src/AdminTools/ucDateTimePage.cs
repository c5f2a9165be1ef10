namespace AdminTools
{
    /// <summary>Страница даты и времени: чтение, установка от ПК, коррекция</summary>
    public class ucDateTimePage : ucPage
    {
        public ucDateTimePage() : base(1, 4, 5, 6)
        {
        }
    }
}
