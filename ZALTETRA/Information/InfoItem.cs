using System;

using System.Runtime.InteropServices;

using ZALTETRA;

namespace ZALTETRA.Information
{
    /// <summary>
    /// Base item with no caption logic: with no subscriber, ReadInfoValue does nothing, and
    /// GetReadParam leaves val unchanged. Derived classes can override the virtual members.
    /// </summary>
    public class InfoItem
    {
        /// <summary>
        /// Stays 0 when the parameterless constructor is used.
        /// </summary>
        protected int captionID;

        public InfoItem(int captionID) 
        {
            this.captionID = captionID;
        }

        /// <summary>
        /// Конструктор без параметров, что бы Info можно было использовать в потоке
        /// </summary>
        public InfoItem()
        {
        }

        /// <summary>
        /// Метод получения идентификатора элемента представленного классом InfoItem
        /// </summary>
        /// <returns>Идентификатор элемента</returns>
        public int GetCaptionID()
        {
            return captionID;
        }

        /// <summary>
        /// Делегат, служит для получения информации об элементе класса InfoItem
        /// </summary>
        /// <param name="Ident">Идентификатор информации</param>
        /// <param name="pDesc">Информация для идентификатора</param>
        public unsafe delegate void GetInfoValue(char* Ident, char* pDesc);

        /// <summary>
        /// Событие, вызывает метод, который получает информацию об элементе класса InfoItem
        /// </summary>
        public event GetInfoValue OnGetInfoValue;    

        /// <summary>
        /// Метод запуска метода-обработчика для события 
        /// </summary>
        /// <param name="value0"></param>
        /// <param name="value1"></param>
        protected unsafe void raise_OnGetInfoValue(char* value0, char* value1)
        {
            // Copying to a local keeps the handler from becoming null between the check and the
            // call.
            GetInfoValue handler = OnGetInfoValue;
            if (handler != null)
                handler(value0, value1);            
        }

        /// <summary>
        /// Делегат метода-обработчика группового параметра, ничего не возвращает
        /// </summary>
        public unsafe void ReadInfoValue(char* Ident, char* pDesc)
        {
            // The pointers are passed through untouched, and nothing happens if no handler is
            // subscribed.
            raise_OnGetInfoValue(Ident, pDesc);
        }

        public delegate void GetGroupInfoValue();

        /// <summary>
        /// Метод, для получения информации о параметре
        /// </summary>
        /// <param name="val">Информация о параметре</param>
        public virtual void GetReadParam(ref String val)
        {

        }

        /// <summary>
        /// Метод, записывает информацию в параметр (пока не реализован) 
        /// </summary>
        /// <param name="pDesc">Информация о параметре</param>
        /// <returns>Когда метод вернул False сообщается об ошибке записи параметра</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool SetReadParam(char* pDesc)
        {
            // The base always returns false, so the caller reports a write error unless a derived
            // class overrides this.
            return false;            
        }
    }
}
