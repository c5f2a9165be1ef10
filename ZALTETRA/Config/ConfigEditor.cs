using System;

namespace ZALTETRA.Config
{   
    /// <summary>
    /// Базовый класс для редакторов, используемых в конфигураторе.
    /// Производные классы перегружают функции
    /// </summary>
    public abstract class ConfigEditor
    {
        /// <summary>
        /// Información sobre el redactor 
        /// </summary>
		/// <param name="pDesc">Descripción del redactor</param>
		public unsafe virtual void  GetEditorDesc( EDITOR_DESC* pDesc)
        {
        }
        /// <summary>
        /// Descripción de un artículo de la lista desplegable
        /// </summary>
        /// <param name="itemID">Número de la posición</param>
		/// <param name="pDesc">Descripción de la posición</param>
		public unsafe virtual void  GetEditorItemDesc(int itemID,  EDITOR_ITEM_DESC* pDesc)
        {
        }

        /// <summary>
        /// Descripción del artículo para la visualización de la información
        /// </summary>
		/// <param name="pDesc">Descripción</param>
		public unsafe virtual void  GetViewerDesc(VIEWER_DESC* pDesc)
        {
        }

        /// <summary>
        /// Descripción de un artículo en la vista 
        /// </summary>
        /// <param name="ItemID">Número de un elemento</param>
        /// <param name="pCaptionID">Descripción del elemento</param>
        public unsafe virtual void GetViewerItemDesc(int ItemID, int* pCaptionID)
        {
        }

        /// <summary>
        /// Описание редактора: тип, границы и формат - строками в буферы хоста
        /// </summary>
        protected unsafe static void SetEditorDesc(EDITOR_DESC* pDesc, byte editorType, String minLimit, String maxLimit, String format, int itemCount)
        {
            // Bounds and format reach the host only as text. Each caller must therefore format its
            // bounds in the form the host parses back.
            pDesc->EditorType = editorType;
            Tools.StrToWchar(minLimit, pDesc->MinLimit);
            Tools.StrToWchar(maxLimit, pDesc->MaxLimit);
            Tools.StrToWchar(format, pDesc->Format);
            pDesc->ItemCount = itemCount;
        }

        /// <summary>
        /// Описание элемента списка: заголовок и значение строкой
        /// </summary>
        protected unsafe static void SetEditorItemDesc(EDITOR_ITEM_DESC* pDesc, int captionID, String value)
        {
            pDesc->CaptionID = captionID;
            Tools.StrToWchar(value, pDesc->ValueBuffer);
        }
	}
	
	/// <summary>
	/// Interruptor
	/// </summary>
	public class CheckEditor: ConfigEditor
	{
		public unsafe override void  GetEditorDesc(EDITOR_DESC* pDesc)
		{
            // Switch editor: only the type is set. Bounds, format and item count keep whatever the
            // buffer already held.
            pDesc->EditorType = 0;
		}
	}
	    
    /// <summary>
    /// Fecha / Hora
    /// </summary>
    public class DateTimeEditor:ConfigEditor
    {
        private DateTime minLimit;
        private DateTime maxLimit;
        private String format;

        /// <summary>
        /// Without explicit bounds, any DateTime from DateTime.MinValue to DateTime.MaxValue is
        /// accepted.
        /// </summary>
        public DateTimeEditor(String format)
            : this(DateTime.MinValue, DateTime.MaxValue, format)
        {
        }

        public DateTimeEditor(DateTime minLimit, DateTime maxLimit, String format)
        {
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
            this.format = format;
        }
        
        /// <summary>
        /// Poner la fecha en el buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="dt"></param>
        public unsafe static void SetDateToBuffer(DATETIME* buffer, DateTime dt)
        {
            Tools.SetDateToBuffer(buffer, dt);
        }


        /// <summary>
        /// The fixed pattern with InvariantCulture keeps the text independent of the current
        /// culture. For example, DateTime.MinValue is sent as "01.01.0001 00:00:00".
        /// </summary>
        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            //границы - строками, как их сравнивает хост (cMain.CheckConfiguration: DateTime.Parse)
            SetEditorDesc(pDesc, 9, minLimit.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                maxLimit.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), format, 0);
        }

        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            // Viewer type 3 uses the same format string as the editor and has no list items.
            pDesc->ViewerType = 3;
            pDesc->ItemCount = 0;
            Tools.StrToWchar(format, pDesc->Format);
        }
    }
}
