using System.Windows.Forms;
using System.Drawing.Imaging;

namespace AdminTools
{
    /// <summary>
    /// Constants used throughout the app
    /// </summary>
    public partial class cConst
    {
        /// <summary>
        /// Private constructor stops code outside the class from creating instances.
        /// </summary>
        private cConst()
        { 
        }
    }
}
