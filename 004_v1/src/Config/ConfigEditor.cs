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
	}
	
	/// <summary>
	/// Interruptor
	/// </summary>
	public class CheckEditor: ConfigEditor
	{
		public unsafe override void  GetEditorDesc(EDITOR_DESC* pDesc)
		{
            ((byte*)pDesc)[0] = 0;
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
        /// Poner la fecha en el buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="dt"></param>
        public unsafe static void SetDateToBuffer(DATETIME* buffer, DateTime dt)
        {
            *((Int16*)buffer) = (Int16)dt.Year;
            *((Int16*)((Byte*)buffer + 2)) = (Int16)dt.Month;
            *((Int16*)((Byte*)buffer + 4)) = (Int16)dt.Day;
            *((Int16*)((Byte*)buffer + 6)) = (Int16)dt.Hour;
            *((Int16*)((Byte*)buffer + 8)) = (Int16)dt.Minute;
            *((Int16*)((Byte*)buffer + 10)) = (Int16)dt.Second;
        }


        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            ((Byte*)pDesc)[0] = 9;
            *((int*)((Byte*)pDesc + 16)) = 0;
            SetDateToBuffer(*(DATETIME**)((Byte*)pDesc + 12), maxLimit);
            SetDateToBuffer(*(DATETIME**)((Byte*)pDesc + 8), minLimit);
            Tools.StrToWchar(format, *(Char**)((Byte*)pDesc + 4));
        }

        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            ((byte*)pDesc)[0] = 3;
            *(int*)((byte*)pDesc + 8) = 0;
            Tools.StrToWchar(format, *(Char**)((Byte*)pDesc + 4));
        }
    }
}
