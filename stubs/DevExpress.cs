// Заглушка DevExpress (XtraGrid, XtraEditors; коммерческая библиотека, здесь её нет): только то, что называет
// counterChanger.UcCounterChanger - сетка счётчиков GridControl с видом GridView и выбор GridLookUpEdit,
// построенные на DataGridView и ComboBox из WinForms. Пространства имён - те, что называют using-и counterChanger.
namespace DevExpress.XtraGrid.Columns { }
namespace DevExpress.XtraGrid.Views.BandedGrid { }
namespace DevExpress.XtraPrinting { }

namespace DevExpress.XtraGrid
{
    using System.Windows.Forms;

    /// <summary>Сетка: строки - записи DataSource, столбцы - их свойства; вид сетки - MainView</summary>
    public class GridControl : DataGridView
    {
        private Views.Grid.GridView mainView;

        public Views.Grid.GridView MainView
        {
            get { return mainView; }
            set { mainView = value; if (value != null) value.GridControl = this; }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using System.ComponentModel;

    /// <summary>Вид сетки: PostEditor передаёт источнику данных значение редактируемой ячейки</summary>
    public class GridView : Component
    {
        public GridControl GridControl { get; set; }

        public void PostEditor()
        {
            if (GridControl != null && GridControl.IsCurrentCellInEditMode) GridControl.EndEdit();
        }
    }
}

namespace DevExpress.XtraEditors
{
    using System.Windows.Forms;

    /// <summary>Выбор значения из списка (выпадающая сетка DevExpress - здесь список ComboBox)</summary>
    public class GridLookUpEdit : ComboBox { }
}
