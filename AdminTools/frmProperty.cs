using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Диалог свойств: наименования и значения в столбик, кнопки OK и Отмена</summary>
    public class frmProperty : Form
    {
        public TextBox[] Boxes;

        public frmProperty(string Caption, string[] Names, string[] Values)
        {
            Text = Caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // Uses one 28-pixel row per name plus 50 for the buttons, so three names give a height
            // of 134.
            ClientSize = new Size(420, Names.Length * 28 + 50);
            Boxes = new TextBox[Names.Length];
            for (int i = 0; i < Names.Length; i++)
            {
                Controls.Add(new Label { Text = Names[i], Left = 8, Top = 10 + i * 28, Width = 180 });
                // Values needs at least as many entries as Names.
                Boxes[i] = new TextBox { Text = Values[i], Left = 190, Top = 8 + i * 28, Width = 220 };
                Controls.Add(Boxes[i]);
            }
            Button Ok = new Button { Text = cConst.BTN_OK_CAP, DialogResult = DialogResult.OK, Left = 240, Top = ClientSize.Height - 34 };
            Button Cancel = new Button { Text = cConst.BTN_CANCEL_CAP, DialogResult = DialogResult.Cancel, Left = 330, Top = ClientSize.Height - 34 };
            Controls.AddRange(new Control[] { Ok, Cancel });
            AcceptButton = Ok;
            CancelButton = Cancel;
        }

        /// <summary>Изменённые значения или null, если пользователь отказался</summary>
        public static string[] Edit(string Caption, string[] Names, string[] Values)
        {
            using (frmProperty Dialog = new frmProperty(Caption, Names, Values))
            {
                // Cancel, or closing the window, returns null.
                if (Dialog.ShowDialog() != DialogResult.OK) return null;
                // Texts are returned in the order of Names.
                return System.Array.ConvertAll(Dialog.Boxes, b => b.Text);
            }
        }
    }
}
